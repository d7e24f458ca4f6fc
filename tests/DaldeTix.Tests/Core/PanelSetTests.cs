/*
 * Checks how a PanelSet builds each chapter's panel from button rules and stored items, and how it
 * keeps a chosen order through Settle, Move, Reorder and RemoveButton. It also checks how BlockEnd
 * finds where a label's block ends, and how chapter and channel renames reach indicators, their
 * colour rules and the reset list.
 */
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class PanelSetTests
{
    /// <summary>
    /// Only rules whose trigger is a PanelButtonTrigger become panel buttons, so the "NoButton"
    /// rule below never shows up in any entry list.
    /// </summary>
    private static Rule Button(string name, string chapter) => new() { Name = name, ChapterName = chapter, Trigger = new PanelButtonTrigger() };

    private static PanelItem Label(bool inside = false) => new() { Kind = PanelItemKind.Label, Inside = inside };

    [Fact]
    public void Each_chapter_panel_shows_its_buttons_and_items_and_keeps_a_chosen_order()
    {
        var panels = new PanelSet();
        var a = Button("A", "Intro");
        // Chapter "intro" still lands on the "Intro" panel, which shows that chapter names are
        // matched without regard to case.
        var b = Button("B", "intro");
        // "Elsewhere" belongs to another chapter and "NoButton" has no button trigger, so neither
        // appears in the Intro entries.
        var rules = new[] { a, b, Button("Elsewhere", "Hall"), new Rule { Name = "NoButton", ChapterName = "Intro" } };
        var label = new PanelItem { Kind = PanelItemKind.Label, Label = "Doors" };
        // The stored items are a button for a rule that no longer exists, the label, and B twice.
        // The entries drop the dead button, show B once, and add A (stored nowhere) at the end,
        // giving label, B, A.
        panels.For("Intro").Items.AddRange(new[]
        {
            new PanelItem { Kind = PanelItemKind.Button, RuleId = "deleted-rule" },
            label,
            new PanelItem { Kind = PanelItemKind.Button, RuleId = b.Id },
            new PanelItem { Kind = PanelItemKind.Button, RuleId = b.Id },
        });

        Assert.Equal(new[] { null, "B", "A" }, panels.Entries("Intro", rules).Select(e => e.Rule?.Name));

        // Settle returns the panel whose Items hold the settled order; the Reorder call below
        // takes its item references from this list.
        var settled = panels.Settle("Intro", rules).Items;
        // The moved item is a new PanelItem that only carries A's rule id. With after: false it
        // goes before the label, giving A, label, B.
        panels.Move("Intro", rules, new PanelItem { Kind = PanelItemKind.Button, RuleId = a.Id }, label, after: false);
        Assert.Equal(new[] { "A", null, "B" }, panels.Entries("Intro", rules).Select(e => e.Rule?.Name));

        // After this Reorder the panel reads B, the label, then A.
        panels.Reorder("Intro", rules, new[] { settled[1], label });
        Assert.Equal(new[] { "B", null, "A" }, panels.Entries("Intro", rules).Select(e => e.Rule?.Name));

        // Removing B's stored item does not remove the rule itself; B still has a button trigger,
        // so it comes back as an unplaced button after A.
        panels.RemoveButton(b.Id);
        Assert.Equal(new[] { null, "A", "B" }, panels.Entries("Intro", rules).Select(e => e.Rule?.Name));
        // The "global" panel counts as open before the game starts, while a chapter panel such as
        // Intro does not.
        Assert.True(panels.IsOpenBeforeStart("global"));
        Assert.False(panels.IsOpenBeforeStart("Intro"));
    }

    [Fact]
    public void A_label_block_ends_at_the_next_label_of_its_level()
    {
        var button = new PanelItem();
        // Indexes: 0 is an outer label, 1 an inner label, 2 a button, 3 an inner label, 4 an outer
        // label.
        var items = new[] { Label(), Label(inside: true), button, Label(inside: true), Label() };

        // An outer label's block skips the inner labels and ends at the next outer label, index 4.
        Assert.Equal(4, PanelSet.BlockEnd(items, 0));
        // An inner label's block ends at the next inner label, index 3; a start on the button at 2
        // also ends there.
        Assert.Equal(3, PanelSet.BlockEnd(items, 1));
        Assert.Equal(3, PanelSet.BlockEnd(items, 2));
        // The last label has no later label of its level, so its block runs to the end of the
        // array, 5.
        Assert.Equal(5, PanelSet.BlockEnd(items, 4));
    }

    [Fact]
    public void Renaming_a_chapter_or_channel_follows_into_panels_colour_rules_and_the_reset_list()
    {
        var panels = new PanelSet();
        // The indicator names the "Lamp" output, and its colour rule refers to both the Intro
        // chapter and the Lamp output, so both renames must reach it.
        var indicator = new PanelItem
        {
            Kind = PanelItemKind.Indicator,
            Source = IndicatorSource.Output,
            Name = "Lamp",
            ColorRules = { new ColorRule { Color = "Red", Conditions = { new ChapterCondition { ChapterName = "Intro" }, new OutputCondition { Channel = "Lamp" } } } },
        };
        panels.For("Intro").Items.Add(indicator);
        // The reset-list action spells the channel "lamp" in lower case and is still renamed
        // below.
        panels.ResetList.Actions.Add(new SetOutputAction { Channel = "lamp" });

        Assert.True(panels.RenameChapter("Intro", "Opening"));
        // Three references change: the indicator Name, the OutputCondition inside its colour rule,
        // and the reset-list SetOutputAction.
        Assert.Equal(3, panels.RenameChannel("Lamp", "Light"));

        Assert.Equal("Opening", panels.Panels[0].ChapterName);
        Assert.Equal("Light", indicator.Name);
        Assert.Equal("Light", ((SetOutputAction)panels.ResetList.Actions[0]).Channel);

        var state = new GameState();
        state.SetActiveChapters("Opening");
        state.SetOutput("Light", true);
        // Red is picked only because both renamed conditions now match the renamed chapter and
        // output in the state.
        Assert.Equal("Red", ColorRule.Evaluate(indicator.ColorRules, state));
        Assert.True(indicator.IsLit(state));
    }
}
