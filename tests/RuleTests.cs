/*
 * The rules that the jobs rest on: the settings' clamps, the stick's hold and wrap, the minimum
 * charge times, a note kept while held, the history's start and end times, the seek's clamps and
 * the start without a controller.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JobTests;

/// <summary>
/// These tests reuse JobTests' helpers through the using static directive, so they share the same
/// static scene.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SettingsAreClampedAtTheirOtherEnds()
    {
        // Green 120 and keycharge 5000 sit at their top ends and are kept. White -5 is raised to
        // 0, which gives the full 673-pixel lane.
        var overlay = Start(false, "click settings", "type green 120", "type white -5", "type keycharge 5000");
        Assert.Equal(("120", "0", "5000"), (Field("Green"), Field("White"), Field("KeyCharge")));
        Assert.Equal((5f, 5f), (overlay.noteLaneContainer.highSpeed, overlay.noteLaneContainer.minKeyInputtingSeconds));
        Assert.Equal(673 + 120, Screen.height);

        // Width 250 is raised to 300 and height 1200 is clamped to 1000, so the window becomes 300
        // by 1120.
        Run(overlay, "click autocalc", "type width 250", "type height 1200");
        Assert.Equal(("300", "1000"), (Field("Width"), Field("Height")));
        Assert.Equal((300, 1120), (Screen.width, Screen.height));
    }

    [Fact]
    public void StickDirectionHoldsBrieflyAndReversesPastTheAxisEnd()
    {
        var overlay = Start(true, "axis -100", "wait 0.05");
        Assert.True(Lit("SCRATCH1"));
        // With no further stick motion, SCRATCH1 goes dark within 0.15 s of the move.
        Run(overlay, "wait 0.1");
        Assert.False(Lit("SCRATCH1"));

        // The jump from 9500 to -9800 is read as passing the axis end while still rising. So
        // SCRATCH2 lights, and SCRATCH1 gets no second press.
        Run(overlay, "axis 9500", "axis -9800", "wait 0.05");
        Assert.True(Lit("SCRATCH2") && !Lit("SCRATCH1"));
        Assert.Equal(("1", "1"), (Count("SCRATCH1"), Count("SCRATCH2")));
    }

    [Fact]
    public void WithoutAControllerStartLogsItAndTheKeyboardStillWorks()
    {
        // Console.Error is swapped to capture the log. The finally block restores it so later
        // tests write to the real stream.
        var error = new StringWriter();
        var standardError = Console.Error;
        Console.SetError(error);
        try
        {
            // Without a controller, the stick and buttons count nothing, even after the controller
            // is chosen.
            var overlay = Start(false, "axis -100", "click settings", "click controller", "buttons 0", "wait 0.05");
            Assert.Contains("Can't find Joystick Guid", error.ToString());
            Assert.Equal(("0", "0"), (Count("SCRATCH1"), Count("KEY1")));

            Run(overlay, "click keyboard", "keys D", "wait 0.05");
            Assert.Equal("1", Count("KEY1"));
        }
        finally
        {
            Console.SetError(standardError);
        }
    }

    [Fact]
    public void KeysStretchAfter100MsButScratchOnlyAfter250Ms()
    {
        // D stays held while the axis steps from -100 down to -1000 across ten commands.
        var overlay = Start(true, "keys D");
        for (var x = -100; x >= -1000; x -= 100)
        {
            Run(overlay, $"axis {x}");
        }
        var key = Notes(Lanes(overlay)[1]);
        var scratch = Notes(Lanes(overlay)[0]);

        // The key's charge note has grown past twice its first note's height, but the scratch's
        // second note has not stretched at all.
        Assert.True(key[1].lossyScale.y > 2 * key[0].lossyScale.y);
        Assert.Equal(scratch[0].lossyScale.y, scratch[1].lossyScale.y);
    }

    [Fact]
    public void NotesOffViewAreDestroyedButAHeldChargeNoteIsKept()
    {
        // A 100 s minimum charge is not reached here. Even so, the held charge note stays after
        // the white note has left the view.
        var overlay = Start(false, "click settings", "type keycharge 100000", "keys D", "wait 1");
        Assert.Equal(new[] { "WhiteChargeNote" }, Notes(Lanes(overlay)[1]).Select(n => n.name));

        // Once released, the off-view charge note is destroyed too.
        Run(overlay, "keys", "wait 0.05");
        Assert.Empty(Notes(Lanes(overlay)[1]));
    }

    [Fact]
    public void HistoryGivesAPressStartAndEndFromItsFirstFrame()
    {
        Start(false);
        // The history object is bare. The frame gives it its Awake and Start before any entries
        // are added.
        var history = new GameObject("History", typeof(InputHistoryScript)).GetComponent<InputHistoryScript>();
        Engine.RunFrame(Overlay.FRAME_SECONDS);
        history.AddInputHistory(0.5f, new[] { Lane.KEY1 }.ToList());
        history.AddInputHistory(0.6f, new[] { Lane.KEY1 }.ToList());
        history.AddInputHistory(0.7f, new[] { Lane.KEY2 }.ToList());

        // Entries at 0.5 and 0.6 both hold KEY1, so the press found at 0.6 started at 0.5.
        // Searching from 0.5, the press ends at 0.6, since the 0.7 entry holds only KEY2.
        Assert.Equal(0.5f, history.GetInputStartTime(0.6f, Lane.KEY1));
        Assert.Equal(0.6f, history.GetInputEndTime(0.5f, Lane.KEY1));
    }

    [Fact]
    public void SeekStaysBetweenTheStartAndThePause()
    {
        var overlay = Start(false, "wait 1");
        var paused = overlay.timeKeeper.secondsFromStart;
        Run(overlay, "click playpause");
        var knob = Find("TimeBarKnob").GetComponent<Slider>();

        // The pointer is put over the window, where the time bar shows. A seek to 5 s is held at
        // the paused time, even though 0.5 s passed while paused.
        Run(overlay, "wait 0.5", "mouse 10 10", "slide timebar 5");
        Assert.Equal(paused, knob.value);
        // A negative seek is held at 0, and the container sits at 0 × highSpeed.
        Run(overlay, "slide timebar -1");
        Assert.Equal((0f, 0f), (knob.value, overlay.noteLaneContainer.transform.localPosition.y));
    }
}
