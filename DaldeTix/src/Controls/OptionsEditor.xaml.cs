using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace DaldeTix.Controls;

/// <summary>
/// Carries the renames (old -> new) of a committed options list.
/// </summary>
public sealed class OptionenGeaendertEventArgs : RoutedEventArgs
{
    public OptionenGeaendertEventArgs(RoutedEvent ereignis, object quelle, IReadOnlyList<(string, string)> umbenannt)
        : base(ereignis, quelle)
    {
        Umbenannt = umbenannt;
    }

    /// <summary>
    /// Pairs are (old text, new text).
    /// </summary>
    public IReadOnlyList<(string, string)> Umbenannt { get; }
}

/// <summary>
/// Edits the Options list of a choice-type custom property — an ordered,
/// distinct list of strings with add and remove.
///
/// Bound to an IList&lt;string&gt;.
/// </summary>
public partial class OptionsEditor
{
    /// <summary>
    /// Raised on the editor itself once the list has been committed — by add
    /// (right away), remove and on leaving each field.
    /// </summary>
    public static readonly RoutedEvent GeaendertEvent =
        EventManager.RegisterRoutedEvent(nameof(Geaendert), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(OptionsEditor));

    public event RoutedEventHandler Geaendert
    {
        add => AddHandler(GeaendertEvent, value);
        remove => RemoveHandler(GeaendertEvent, value);
    }

    /// <summary>One editable row, tracked so renames (old -> new) can be reported.</summary>
    public sealed class Eintrag : INotifyPropertyChanged
    {
        private string _text;

        public Eintrag(string text, string? urtext = null)
        {
            _text = text;
            Urtext = urtext;
        }

        /// <summary>The text when last committed; null for a new row.</summary>
        public string? Urtext { get; set; }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }

    /// <summary>
    /// Null when no added row is waiting for focus.
    /// </summary>
    private Eintrag _neuer; // The one row a press of Add made; focused once it is loaded.

    public ObservableCollection<Eintrag> Eintraege { get; } = new();

    public static readonly DependencyProperty OptionsProperty =
        DependencyProperty.Register(nameof(Options), typeof(IList<string>), typeof(OptionsEditor),
            new PropertyMetadata(null, (d, _) => ((OptionsEditor)d).Einlesen()));

    public OptionsEditor() => InitializeComponent();

    public IList<string>? Options
    {
        get => (IList<string>?)GetValue(OptionsProperty);
        set => SetValue(OptionsProperty, value);
    }

    /// <summary>
    /// Each row starts with Urtext equal to its text, so an edit can later be reported as a rename.
    /// </summary>
    private void Einlesen()
    {
        Eintraege.Clear();
        foreach (var option in Options ?? Array.Empty<string>())
        {
            Eintraege.Add(new Eintrag(option, option));
        }
    }

    /// <summary>Writes the rows back trimmed and distinct, and reports what changed as renames.</summary>
    public void Uebernehmen()
    {
        if (Options == null)
        {
            return;
        }

        // Rows " A", "B", "" and "A" give ["A", "B"]: trimmed, empties dropped, and the first of
        // any duplicates kept.
        var neu = Eintraege.Select(e => (e.Text ?? string.Empty).Trim())
            .Where(t => t.Length > 0).Distinct(StringComparer.Ordinal).ToList();
        // Order counts, so reordering alone is a change.
        if (neu.SequenceEqual(Options))
        {
            return; // No change, nothing to report.
        }

        // A row whose committed text was changed counts as a rename only if its
        // new text is in the list and its old text no longer is.
        var umbenannt = Eintraege
            .Select(e => (Urtext: e.Urtext, Text: (e.Text ?? string.Empty).Trim()))
            .Where(p => !string.IsNullOrEmpty(p.Urtext) && p.Text.Length > 0
                && !string.Equals(p.Urtext, p.Text, StringComparison.Ordinal)
                && neu.Contains(p.Text) && !neu.Contains(p.Urtext!, StringComparer.Ordinal))
            .ToList();

        // Filled in place rather than replaced, so the Options change callback does not run and
        // the rows keep their Urtext.
        Options.Clear();
        foreach (var option in neu)
        {
            Options.Add(option);
        }

        foreach (var eintrag in Eintraege)
        {
            // Every row now counts as committed with its trimmed text.
            eintrag.Urtext = (eintrag.Text ?? string.Empty).Trim();
        }

        // Raised only when the list changed; the rename list may be empty.
        RaiseEvent(new OptionenGeaendertEventArgs(GeaendertEvent, this, umbenannt!));
    }

    public void Hinzufuegen(object sender, RoutedEventArgs e)
    {
        // The new row's field is only focused once it is loaded, which is why
        // that is deferred to FeldGeladen.
        string name; var n = 1;
        // Picks the lowest free number: with "Option 1" and "Option 3" present, this gives "Option
        // 2".
        do
        {
            name = $"Option {n++}";
        }
        while (Eintraege.Any(x => string.Equals(x.Text, name, StringComparison.Ordinal)));

        // No Urtext, so this row is never reported as a rename.
        _neuer = new Eintrag(name);
        Eintraege.Add(_neuer);
        Uebernehmen();
    }

    public void Entfernen(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is Eintrag eintrag)
        {
            Eintraege.Remove(eintrag);
            Uebernehmen();
        }
    }

    private void FeldVerlassen(object sender, RoutedEventArgs e)
    {
        // An emptied row is removed rather than left to commit an empty option.
        if ((sender as FrameworkElement)?.DataContext is Eintrag eintrag
            && string.IsNullOrWhiteSpace(eintrag.Text))
        {
            // Its old text drops out of the list, which counts as a removal and not as a rename.
            Eintraege.Remove(eintrag);
        }
        Uebernehmen();
    }

    private void FeldGeladen(object sender, RoutedEventArgs e)
    {
        if (sender is TextBox feld && ReferenceEquals(feld.DataContext, _neuer))
        {
            // Cleared so that a later Loaded on the same row does not take focus again.
            _neuer = null!;
            feld.Focus();
            feld.SelectAll();
        }
    }
}
