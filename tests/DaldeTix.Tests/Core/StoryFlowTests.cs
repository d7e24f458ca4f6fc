/*
 * Checks the RuleEngine's story flow: the prologue, starting the story, moving between chapters,
 * stopping, ending the game and resetting. The chapter order comes from State.ChapterOrder and
 * includes special names such as Prolog and Global. Recorder captures the output calls and log
 * lines, so each test can assert the exact effects and the reasons given when an action is
 * skipped.
 */
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class StoryFlowTests
{
    /// <summary>
    /// Rule names combine the chapter and the trigger kind, so every rule in a test gets its own
    /// name.
    /// </summary>
    private static Rule R(string chapter, Trigger trigger, params RuleAction[] actions) =>
        new() { Name = chapter + " " + trigger.Kind, ChapterName = chapter, Trigger = trigger, Actions = actions.ToList() };

    [Fact]
    public async Task Prolog_start_next_stop_chapter_stop_game_and_reset_with_the_reset_list()
    {
        // "Global" sits in the chapter order, but advancing from Intro goes to Hall below, so
        // Global is never a step in the story.
        var (engine, rec) = Recorder.Engine("Prolog", "Global", "Intro", "Hall", "Vault");
        var panels = new PanelSet();
        // The reset list is taken from a PanelSet and handed to the engine; it runs last during a
        // reset.
        panels.ResetList.Actions.Add(new SetOutputAction { Channel = "Door", Value = true });
        engine.ResetList = panels.ResetList;
        // Lamp has a default of true but is never switched in the game; on reset it is still
        // written with that default.
        engine.State.OutputSettings.Settings.Add(new OutputSetting { Name = "Lamp", DefaultValue = true });
        engine.Rules.AddRange(new[]
        {
            R("Prolog", new ChapterStartedTrigger(), new SetOutputAction { Channel = "PrologLight" }),
            R("Global", new GameStartedTrigger(), new StartChapterAction { ChapterName = "Intro" }),
            R("Intro", new InputTrigger { Channel = "Solved" }, new NextChapterAction()),
            R("Hall", new ChapterFinishedTrigger(), new SetOutputAction { Channel = "HallDone" }),
            R("Vault", new InputTrigger { Channel = "Quit" }, new StopChapterAction { ChapterName = "Vault" }, new StopGameAction()),
            R("Global", new GameStoppedTrigger(), new SetOutputAction { Channel = "Stray" }),
        });

        await engine.StartPrologAsync();
        Assert.True(engine.State.IsInProlog);

        // Starting the game finishes the prologue, and the Global GameStarted rule starts Intro,
        // which is then the only active chapter.
        await engine.StartGameAsync();
        Assert.True(engine.State.IsRunning);
        Assert.True(engine.State.HasChapterFinished("Prolog"));
        Assert.Equal(new[] { "Intro" }, engine.State.ActiveChapters);

        // The Intro rule's NextChapter moves to Hall; Hall's ChapterFinished rule fires later,
        // when Hall is left.
        await engine.RaiseAsync(new InputChanged("Solved", true));
        Assert.Equal("Hall", engine.State.CurrentChapter);

        Assert.True(await engine.NextChapterAsync());
        Assert.Equal("Vault", engine.State.CurrentChapter);
        // At Vault there is no later chapter, so the call returns false and writes a log line
        // instead.
        Assert.False(await engine.NextChapterAsync());
        Assert.Contains("That is already the last chapter.", rec.Log);

        // Quit first stops Vault, then stops the game; the GameStopped rule fires, the game counts
        // as ended, and no chapter stays active.
        await engine.RaiseAsync(new InputChanged("Quit", true));
        Assert.False(engine.State.IsRunning);
        Assert.True(engine.State.HasEnded);
        Assert.True(engine.State.HasChapterFinished("Vault"));
        Assert.Empty(engine.State.ActiveChapters);

        await engine.ResetAsync();
        Assert.False(engine.State.HasEnded);
        // The first three calls happen during play. On reset, the outputs switched during the game
        // go back to False, here in the order they were set; then Lamp gets its default, then the
        // reset list sets Door.
        Assert.Equal(new[]
        {
            "out PrologLight True", "out HallDone True", "out Stray True",
            "out PrologLight False", "out HallDone False", "out Stray False", "out Lamp True", "out Door True",
        }, rec.Calls);
    }

    [Fact]
    public async Task Chapter_actions_need_a_running_story_and_never_touch_the_prolog()
    {
        // The Prolog name is listed, but the game is not started before the first input.
        var (engine, rec) = Recorder.Engine("Prolog", "Intro", "Hall");
        engine.Rules.Add(new Rule
        {
            Name = "Go",
            Trigger = new InputTrigger { Channel = "Go" },
            Actions = { new StartChapterAction { ChapterName = "Intro" }, new StartChapterAction { ChapterName = "Prolog" }, new StartGameAction() },
        });

        // Before the story runs, StartChapter is skipped, starting the prologue from a rule is
        // always refused, and StartGame is accepted only from the prologue; each case leaves a log
        // line.
        await engine.RaiseAsync(new InputChanged("Go", true));
        Assert.Empty(engine.State.ActiveChapters);
        Assert.Contains("Start Chapter: skipped - the story is not running.", rec.Log);
        Assert.Contains(rec.Log, l => l.StartsWith("Start Chapter: the prologue cannot be started by a rule"));
        Assert.Contains("Start Story: skipped - it starts the story from the prologue only.", rec.Log);

        await engine.StartGameAsync();
        // With no GameStarted rule, starting the story leaves no chapter active and logs that.
        Assert.Contains(rec.Log, l => l.StartsWith("Story started - no chapter is running."));
        await engine.RaiseAsync(new InputChanged("Go", true));
        // Once running, the same input starts Intro, while the prologue is still refused and
        // StartGame only logs that the story is already running.
        Assert.Equal(new[] { "Intro" }, engine.State.ActiveChapters);
        Assert.Contains("Start Story: the story is already running.", rec.Log);
    }

    [Fact]
    public async Task Next_chapter_from_a_global_rule_advances_from_the_current_chapter()
    {
        var (engine, _) = Recorder.Engine("Global", "Intro", "Hall", "Vault");
        engine.Rules.Add(new Rule { Name = "Advance", ChapterName = "Global", Trigger = new InputTrigger { Channel = "Skip" }, Actions = { new NextChapterAction() } });
        await engine.StartGameAsync();
        await engine.GoToChapterAsync("Hall");

        // NextChapter in a Global rule advances from the current chapter Hall to Vault, not from
        // the Global entry.
        await engine.RaiseAsync(new InputChanged("Skip", true));
        Assert.Equal(new[] { "Vault" }, engine.State.ActiveChapters);
        // For a name not in the order, NextChapterAfter returns the first story chapter, Intro,
        // skipping Global.
        Assert.Equal("Intro", ChapterFlow.NextChapterAfter(engine.State, "Deleted"));
    }
}
