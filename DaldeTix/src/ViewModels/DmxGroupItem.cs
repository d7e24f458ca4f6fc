/*
 * Presents one DMX group in the tree view. It mirrors the group's fixture names into Members and
 * builds two kinds of add choices: a flat list of names not yet in the group, and blocks per
 * device plus a block of single fixtures. Each add or remove passes a description to the page's
 * Merken before Model.Fixtures changes. It then rebuilds rows and choices with MitgliederEinlesen
 * and calls Geaendert(true) on the page. Fixture names are compared case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DaldeTix.Dmx;

namespace DaldeTix.ViewModels
{
    /// <summary>Eine Gruppe in der Baumansicht: ihre Lampen aufklappbar, ein Add-Feld darunter.</summary>
    public sealed class DmxGroupItem : DmxZeile
    {
        /// <summary>
        /// The owning page, which supplies Settings for the choices and receives renames, Merken
        /// descriptions and change notices.
        /// </summary>
        private readonly DmxViewModel _seite;

        public DmxGroupItem(DmxViewModel seite, DmxGroup model)
        {
            _seite = seite;
            Model = model;
            MitgliederEinlesen();
        }

        public DmxGroup Model { get; }
        public ObservableCollection<DmxMemberItem> Members { get; } = new();
        public ObservableCollection<string> AddChoices { get; } = new();

        /// <summary>
        /// Alles, was zur Gruppe hinzugefügt werden kann, geordnet in Blöcke —
        /// Devices mit ihren Lamps, zuletzt die einzelnen Lampen.
        /// </summary>
        public ObservableCollection<DmxWahlBlock> Choices { get; } = new();

        public string Name
        {
            get => Model.Name;
            // The rename itself is left to the page; Melde afterwards tells bindings to reread
            // Name from the model.
            set { _seite.RenameGroup(this, value); Melde(nameof(Name)); }
        }

        /// <summary>
        /// The count picks singular or plural, for example 1 gives "1 fixture" and 0 or 3 give "0
        /// fixtures" or "3 fixtures".
        /// </summary>
        public string Summary => Model.Fixtures.Count == 1
            ? "1 fixture"
            : $"{Model.Fixtures.Count} fixtures";

        internal void NameGeaendert()
        {
            Melde(nameof(Name));
            Melde(nameof(Summary));
        }

        /// <summary>Einen ganzen Block Lampen auf einmal in die Gruppe holen oder aus ihr nehmen.</summary>
        internal void Setzen(List<string> namen, bool rein)
        {
            var drin = Model.Fixtures.ToHashSet(StringComparer.OrdinalIgnoreCase);
            // Keeps only names whose membership differs from the wanted state: adding ["A","b"] to
            // a group holding "B" leaves ["A"], while removing them leaves ["b"].
            var satz = namen.Where(n => drin.Contains(n) != rein).ToList();
            if (satz.Count == 0)
            {
                return;
            }

            // Builds the description before the model changes, e.g. Added "A" to "Hall" for one
            // name or Removed 3 lamps from "Hall" for three.
            _seite.Merken(
                (rein ? "Added " : "Removed ")
                + (satz.Count == 1 ? $"\"{satz[0]}\"" : $"{satz.Count} lamps")
                + (rein ? $" to \"{Name}\"" : $" from \"{Name}\""));

            if (rein)
            {
                Model.Fixtures.AddRange(satz);
            }
            else
            {
                // Removes through a case-insensitive set, so "b" also takes out a stored "B" and
                // every duplicate of it.
                var weg = satz.ToHashSet(StringComparer.OrdinalIgnoreCase);
                Model.Fixtures.RemoveAll(weg.Contains);
            }

            MitgliederEinlesen();
            _seite.Geaendert(true);
        }

        internal void MitgliederEinlesen()
        {
            // Rows are rebuilt from scratch from the model list, then the choices are refreshed so
            // they match the new membership.
            Members.Clear();
            foreach (var name in Model.Fixtures)
            {
                Members.Add(new DmxMemberItem(name));
            }

            AuswahlAuffrischen();
            Melde(nameof(Summary));
        }

        /// <summary>Die Liste dessen, was hinzugefügt werden kann — ohne die Lampen, die schon drin sind.</summary>
        internal void AuswahlAuffrischen()
        {
            AddChoices.Clear();
            foreach (var fixture in _seite.Settings.Fixtures)
            {
                if (!Model.Fixtures.Contains(fixture.Name, StringComparer.OrdinalIgnoreCase))
                {
                    AddChoices.Add(fixture.Name);
                }
            }

            var s = _seite.Settings;
            // One block per device name, holding the names of that device's lamps.
            var blöcke = s.DeviceNames.Select(d => (
                Kopf: d, Device: true,
                Namen: s.LampsOf(d).Select(f => f.Name).ToList())).ToList();
            // Single fixtures exclude decoder lamps and blank names.
            var lose = s.Fixtures.Where(f => !f.IsDecoderLamp && !string.IsNullOrWhiteSpace(f.Name))
                .Select(f => f.Name).ToList();
            if (lose.Count > 0)
            {
                blöcke.Add(("Single fixtures", false, lose));
            }

            // The blocks are replaced only when a title or name sequence has changed. A plain
            // membership change keeps the existing block objects, which then only refresh their
            // state below.
            if (blöcke.Count != Choices.Count
                || !blöcke.Zip(Choices).All(p => p.First.Kopf == p.Second.Title
                    && p.First.Namen.SequenceEqual(p.Second.Namen)))
            {
                Choices.Clear();
                foreach (var (kopf, device, namen) in blöcke)
                {
                    Choices.Add(new DmxWahlBlock(this, kopf, device, namen));
                }
            }

            var inGruppe = Model.Fixtures.ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var block in Choices)
            {
                block.Auffrischen(inGruppe);
            }
        }

        internal void AddMember(string name)
        {
            // Blank names and names already present in any letter case are ignored without
            // recording anything.
            if (string.IsNullOrWhiteSpace(name)
                || Model.Fixtures.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                return;
            }

            _seite.Merken($"Added \"{name}\" to \"{Name}\"");
            Model.Fixtures.Add(name);
            MitgliederEinlesen();
            _seite.Geaendert(true);
        }

        /// <summary>Alle Vorschläge auf einmal in die Gruppe holen — der schnelle Weg, eine Gruppe zu füllen.</summary>
        internal void AddAll()
        {
            // Copies the suggestions first, because MitgliederEinlesen clears and refills
            // AddChoices while the names are being used. Blank names and names that differ only in
            // case are left out, as AddMember would refuse them.
            var namen = AddChoices.Where(n => !string.IsNullOrWhiteSpace(n))
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (namen.Count == 0)
            {
                return;
            }

            _seite.Merken($"Added all fixtures to \"{Name}\"");
            Model.Fixtures.AddRange(namen);
            MitgliederEinlesen();
            _seite.Geaendert(true);
        }

        /// <summary>Eine Lampe aus der Gruppe nehmen.</summary>
        internal void RemoveMember(DmxMemberItem? mitglied)
        {
            // A null row does nothing.
            if (mitglied is null)
            {
                return;
            }

            _seite.Merken($"Removed \"{mitglied.Name}\" from \"{Name}\"");
            // Removes every entry that matches the row's name in any letter case.
            Model.Fixtures.RemoveAll(n => string.Equals(n, mitglied.Name, StringComparison.OrdinalIgnoreCase));
            MitgliederEinlesen();
            _seite.Geaendert(true);
        }
        /// <summary>
        /// Reordering goes to the page's static Verschieben, which is given both the displayed rows
        /// and the model list and matches items by name.
        /// </summary>
        public void MoveMember(DmxMemberItem a, DmxMemberItem b, bool danach)
            => DmxViewModel.Verschieben(Members, Model.Fixtures, a, b, danach, m => m.Name);

        /// <summary>Live-Werte in die Lampen-Reihen.</summary>
        internal void LiveAuffrischen(DmxEngine maschine)
        {
            // Only updates each row's live intensity from the engine by name. The member list
            // itself is not rebuilt.
            foreach (var m in Members)
            {
                m.Live = maschine.IntensityOf(m.Name);
            }
        }
    }
}
