/*
 * One short test a job of the overlay (../shared/JOBS.md; 18 calls Win32 and has none), run
 * through the scene that the start (example/) builds and the commands that it takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds a fresh overlay and then looks up scene objects by name. The stub's scene,
/// Screen, Time and Input are static, so every test shares them, which is why the assembly
/// attribute above runs the tests one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The flag goes to the Overlay constructor. Tests that use the stick or buttons pass true. The
    /// commands then run in order before the overlay is returned.
    /// </summary>
    internal static Overlay Start(bool controller, params string[] commands)
    {
        var overlay = new Overlay(controller);
        Run(overlay, commands);
        return overlay;
    }

    /// <summary>
    /// All commands write to one StringWriter, so the returned string holds every reply in command
    /// order. The lane-size test reads an error reply from it.
    /// </summary>
    internal static string Run(Overlay overlay, params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands)
        {
            overlay.Execute(command, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// GameObject.Find searches only active, undestroyed objects in hierarchy order. A hidden or
    /// destroyed object therefore reads as null, and the helpers below would throw on it.
    /// </summary>
    internal static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Returns the first Text in the lane's active subtree, depth first, starting with the lane
    /// itself.
    /// </summary>
    internal static string Count(string lane) => Find(lane).GetComponentInChildren<Text>().text;

    /// <summary>
    /// This is an exact float comparison, so a lane counts as lit only while its image alpha is
    /// exactly 0.9f.
    /// </summary>
    internal static bool Lit(string lane) => Find(lane).GetComponent<Image>().color.a == 0.9f;

    internal static string Field(string name) => Find(name).GetComponent<InputField>().text;

    internal static float Alpha(string name) => Find(name).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// The lanes in the order they were made (1P order): the scratch lane, then KEY1..KEY7.
    /// </summary>
    internal static List<Transform> Lanes(Overlay overlay) => overlay.noteLaneContainer.transform.Cast<Transform>().ToList();

    /// <summary>
    /// Lists the lane's notes in sibling order, which is the order they were added. Destroyed notes
    /// have been detached, so they are gone from this list.
    /// </summary>
    internal static List<Transform> Notes(Transform lane) => lane.Cast<Transform>().ToList();

    [Fact]
    public void KeyboardKeysLightCountRecordAndDrawTheirLanes()
    {
        // The assertions tie D to KEY1 and J to KEY5. The wait lets frames run so the pressed keys
        // are picked up.
        var overlay = Start(false, "keys D J", "wait 0.05");

        Assert.Equal(("1", "1", "0"), (Count("KEY1"), Count("KEY5"), Count("KEY2")));
        Assert.True(Lit("KEY1") && Lit("KEY5") && !Lit("KEY2"));
        Assert.Contains(overlay.inputHistory.GetHistoryList(0, 1), h => h.lanes.SequenceEqual(new[] { Lane.KEY1, Lane.KEY5 }));
        // By the order in Lanes, index 1 is KEY1 and index 5 is KEY5. A press on KEY1 gives a
        // WhiteNote followed by a WhiteChargeNote.
        Assert.Equal(new[] { "WhiteNote", "WhiteChargeNote" }, Notes(Lanes(overlay)[1]).Select(n => n.name));
        Assert.Equal(2, Notes(Lanes(overlay)[5]).Count);

        // The empty keys command releases both keys, so pressing D again counts as a second press
        // on KEY1.
        Run(overlay, "keys", "keys D", "wait 0.05");
        Assert.Equal("2", Count("KEY1"));
    }

    [Fact]
    public void ControllerButtonsDriveTheKeyLanesOnceChosen()
    {
        // With the controller chosen, buttons 0 and 6 count on KEY1 and KEY7. The keyboard F,
        // which counts on KEY2 in keyboard mode, is not counted here.
        Start(true, "click settings", "click controller", "buttons 0 6", "keys F", "wait 0.05");

        Assert.Equal(("1", "1", "0"), (Count("KEY1"), Count("KEY7"), Count("KEY2")));
    }

    [Fact]
    public void StickFallingIsScratch1AndRisingIsScratch2()
    {
        var overlay = Start(true, "axis -100", "wait 0.05");
        Assert.True(Lit("SCRATCH1") && !Lit("SCRATCH2"));

        // Swinging the stick the other way switches the lit lane. Each direction has counted
        // exactly one press.
        Run(overlay, "axis 100", "wait 0.05");
        Assert.True(Lit("SCRATCH2") && !Lit("SCRATCH1"));
        Assert.Equal(("1", "1"), (Count("SCRATCH1"), Count("SCRATCH2")));
    }

    [Fact]
    public void NotesScrollLeaveTheViewAndHeldNotesStretch()
    {
        var overlay = Start(false, "keys D", "keys");
        // Takes the first note of the KEY1 lane and records its height before any scrolling.
        var note = Notes(Lanes(overlay)[1])[0];
        var top = note.position.y;

        // F presses KEY2 and holds it for 0.3 s. Meanwhile the earlier D note scrolls down.
        Run(overlay, "keys F", "wait 0.3");
        Assert.True(note.position.y < top);
        var charge = Notes(Lanes(overlay)[2])[1];
        // The second child of the KEY2 lane is its charge note. It must be over ten times as tall
        // as the lane's first note.
        Assert.True(charge.lossyScale.y > 10 * Notes(Lanes(overlay)[2])[0].lossyScale.y);
        var outline = charge.GetComponent<ChargeNoteScript>().outline.GetComponent<RectTransform>();
        // The outline is a UI object placed in screen pixels. Its x must match the charge note's
        // screen x to three decimals.
        Assert.Equal(Camera.main.WorldToScreenPoint(charge.position).x, outline.anchoredPosition.x, 3);

        // After another 0.3 s the KEY1 note has left the view and been destroyed at the end of its
        // frame. Only one outline remains.
        Run(overlay, "wait 0.3");
        Assert.Empty(Notes(Lanes(overlay)[1]));
        Assert.Equal(new[] { "BlackChargeNote" }, Notes(Lanes(overlay)[2]).Select(n => n.name));
        Assert.Single(Find("NoteOutlinePanel").transform.Cast<Transform>());
    }

    [Fact]
    public void ChargeTimesBecomeSecondsAndNegativesZero()
    {
        // Charge fields are entered in milliseconds, so 300 becomes 0.3 s and -5 becomes 0. The
        // field itself keeps the typed text.
        var overlay = Start(false, "click settings", "type keycharge -5", "type scratchcharge 300");

        Assert.Equal((0f, 0.3f), (overlay.noteLaneContainer.minKeyInputtingSeconds, overlay.noteLaneContainer.minScratchInputtingSeconds));
        Assert.Equal("-5", Field("KeyCharge"));
    }

    [Fact]
    public void GreenNumberBelow100IsRaisedAndSetsTheSpeed()
    {
        // A green number of 100 gives a highSpeed of 6, while 120 (in RuleTests) gives 5.
        var overlay = Start(false, "click settings", "type green 50");

        Assert.Equal("100", Field("Green"));
        Assert.Equal(6f, overlay.noteLaneContainer.highSpeed);
    }

    [Fact]
    public void WhiteNumberShortensTheLaneAndResizesTheWindow()
    {
        // White 300 gives a lane height of 471. The window is the lane height plus 120, so 591.
        // The width stays at the 400 set by Engine.Reset.
        Start(false, "click settings", "type white 300");
        Assert.Equal((400, 471 + 120), (Screen.width, Screen.height));
        Assert.Equal("471", Field("Height"));

        // White 900 is clamped to 800, which gives a lane height of 134.
        Start(false, "click settings", "type white 900");
        Assert.Equal("800", Field("White"));
        Assert.Equal(134 + 120, Screen.height);
    }

    [Fact]
    public void WindowSizeIsClampedAndTheLanesLaidOutAgain()
    {
        // Autocalc switches to width-and-height mode. Width 1200 is clamped to 1000 and height 250
        // is raised to 300, so the window becomes 1000 by 420.
        var overlay = Start(false, "click settings", "click autocalc", "type width 1200", "type height 250", "wait 0.05");

        Assert.Equal(("1000", "300"), (Field("Width"), Field("Height")));
        Assert.Equal((1000, 420), (Screen.width, Screen.height));
        var last = Lanes(overlay).Last();
        // The point one unit right of the last lane's origin is its right edge, which must land on
        // screen x 1000.
        Assert.Equal(1000, Camera.main.WorldToScreenPoint(last.TransformPoint(Vector3.right)).x, 2);
        // WorldToScreenPoint adds half the window height, 210. Subtracting it leaves the
        // background's height in pixels, which must equal the 300-pixel lane height.
        Assert.Equal(300, Camera.main.WorldToScreenPoint(Find("LaneBackground").transform.lossyScale).y - 420 / 2f, 2);
    }

    [Fact]
    public void LaneSizeModeEditsEitherWhiteOrWidthAndHeight()
    {
        var overlay = Start(false, "click settings");
        Assert.Equal((true, false, false), (Editable("White"), Editable("Width"), Editable("Height")));

        Run(overlay, "click autocalc");
        Assert.Equal((false, true, true), (Editable("White"), Editable("Width"), Editable("Height")));
        // Typing into a field that is not interactable is refused with a reply rather than
        // applied.
        Assert.StartsWith("type: white is not editable", Run(overlay, "type white 100"));
    }

    private static bool Editable(string name) => Find(name).GetComponent<InputField>().interactable;

    [Fact]
    public void PlaySideOrdersTheLanesAndMovesTheScratchPanel()
    {
        // On the 2P side, the scratch lane (index 0) lies right of every key lane and ScratchPanel
        // becomes the last child. The 1P side reverses both.
        var overlay = Start(false, "click settings", "click 2P");
        var lanes = Lanes(overlay);

        Assert.True(lanes[0].position.x > lanes.Skip(1).Max(l => l.position.x));
        Assert.Equal("ScratchPanel", Find("InputStatePanel").transform.Cast<Transform>().Last().name);

        Run(overlay, "click 1P");
        Assert.True(lanes[0].position.x < lanes.Skip(1).Min(l => l.position.x));
        Assert.Equal("ScratchPanel", Find("InputStatePanel").transform.Cast<Transform>().First().name);
    }

    [Fact]
    public void TransparentModeClearsTheLanesAndShowsButtonsOnlyWithFocus()
    {
        // D supplies a note whose colour can be checked. Focus off hides the footer and the button
        // bar through their alpha.
        var overlay = Start(false, "click settings", "click transparent", "keys D", "focus off");

        Assert.Equal((0f, 1f), (Alpha("LaneSeparatorPanel"), Alpha("NoteOutlinePanel")));
        Assert.Equal(0f, Find("LaneBackground").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0f, Notes(Lanes(overlay)[1])[0].GetComponent<SpriteRenderer>().color.a);
        Assert.Equal((0f, 0f), (Alpha("Footer"), Alpha("ButtonBar")));
        Run(overlay, "focus on");
        Assert.Equal((1f, 1f), (Alpha("Footer"), Alpha("ButtonBar")));

        // Clicking transparent again restores the separators and the background. The note outlines
        // hide, and the button bar still follows focus.
        Run(overlay, "click transparent", "focus off");
        Assert.Equal((1f, 0f, 1f), (Alpha("LaneSeparatorPanel"), Alpha("NoteOutlinePanel"), Alpha("ButtonBar")));
        Assert.Equal(1f, Find("LaneBackground").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void GuideLineIsShownOrHidden()
    {
        // GuideLine is hidden through alpha, not deactivated. Alpha finds it through Find, which
        // skips inactive objects, so it must stay active.
        var overlay = Start(false, "click settings", "click guideline");
        Assert.Equal(0f, Alpha("GuideLine"));

        Run(overlay, "click guideline");
        Assert.Equal(1f, Alpha("GuideLine"));
    }

    [Fact]
    public void UpdateIntervalIsShownAndBecomesTheFixedStep()
    {
        // The slider value is in milliseconds. 10 shows as "10ms" and sets the fixed step to 0.01
        // s, above the stub's 0.0001 s floor.
        Start(false, "click settings", "slide interval 10");

        Assert.Equal("10ms", Find("IntervalText").GetComponent<Text>().text);
        Assert.Equal(0.01f, Time.fixedDeltaTime);
    }

    [Fact]
    public void SettingsPanelStartsClosedAndOpensAndCloses()
    {
        // Null here means the object is either absent or inactive, since Find skips both.
        var overlay = Start(false);
        Assert.Null(Find("SettingsPanel"));
        Assert.Null(Find("Tooltip"));

        Run(overlay, "click settings");
        Assert.NotNull(Find("SettingsPanel"));
        Run(overlay, "click settings");
        Assert.Null(Find("SettingsPanel"));
    }

    [Fact]
    public void PauseStopsTheScrollSeekRedrawsAndPlayResumes()
    {
        // The released note scrolls out of view during the 1 s wait. While paused, the button
        // offers "Play".
        var overlay = Start(false, "keys D", "keys", "wait 1", "click playpause");
        var container = overlay.noteLaneContainer.transform;
        var y = container.localPosition.y;
        Assert.Equal("Play", Find("PlayPause").GetComponentInChildren<Text>().text);
        Assert.Empty(Notes(Lanes(overlay)[1]));

        // Seeking to 0.1 s redraws the note and its charge note. The container then sits at -0.1 ×
        // highSpeed, which is seconds scaled by speed.
        Run(overlay, "wait 0.5", "slide timebar 0.1");
        Assert.Equal(2, Notes(Lanes(overlay)[1]).Count);
        Assert.Equal(-0.1f * overlay.noteLaneContainer.highSpeed, container.localPosition.y, 4);
        Assert.NotEqual(y, container.localPosition.y);

        // Resuming returns the container to the live time, and the redrawn notes go again.
        Run(overlay, "click playpause", "wait 0.1");
        Assert.Equal("Pause", Find("PlayPause").GetComponentInChildren<Text>().text);
        Assert.Empty(Notes(Lanes(overlay)[1]));
        Assert.Equal(-overlay.timeKeeper.secondsFromStart * overlay.noteLaneContainer.highSpeed, container.localPosition.y, 4);
    }

    [Fact]
    public void TimeBarShowsOnlyWhileThePointerIsOverTheWindow()
    {
        // (100, 100) lies inside the 400 by 600 window. "mouse out" moves the pointer outside the
        // screen, so the time bar hides.
        var overlay = Start(false, "mouse 100 100");
        Assert.Equal(1f, Alpha("TimeBar"));

        Run(overlay, "mouse out");
        Assert.Equal(0f, Alpha("TimeBar"));
    }

    [Fact]
    public void HoveringANoteShowsItsStartAndHoldTime()
    {
        // D is held for 0.15 s, then playback is paused so the note stays still under the pointer.
        var overlay = Start(false, "keys D", "wait 0.15", "keys", "click playpause");
        var note = Notes(Lanes(overlay)[1])[0];
        // The pointer is aimed half the note's height above its position. The point must fall
        // within its renderer's bounds for Hover to pick the note.
        var point = Camera.main.WorldToScreenPoint(note.position + new Vector3(0, note.lossyScale.y / 2));

        Run(overlay, $"mouse {(int)point.x} {(int)point.y}");
        // The first line is the press start and the second is the hold length, matching the 0.15 s
        // wait.
        Assert.Equal("00:00:00.02\n0.150s", overlay.tooltip.GetComponentInChildren<Text>().text);

        Run(overlay, "mouse out");
        Assert.False(overlay.tooltip.activeSelf);
    }

    [Fact]
    public void SizeFieldsFollowAWindowSize()
    {
        // A 700-pixel window leaves 580 for the lane once the 120 pixels outside it are taken off.
        Start(false, "click settings", "resize 500 700");

        Assert.Equal(("500", "580"), (Field("Width"), Field("Height")));
    }
}
