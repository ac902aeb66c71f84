/*
 * The overlay's scene, as the Unity scene file would hold it: builds the objects, wires the
 * scripts' fields, lays the window out as the canvas does, and runs the engine stand-in's frames.
 * Execute does what a user does to the overlay, one typed command at a time, calling the handler
 * that the scene wires to that control. Every command but show and wait takes one frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Kirurobo;
using SharpDX.DirectInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Overlay
{
    public const float FRAME_SECONDS = 1 / 60f;
    /// <summary>
    /// The footer and the button bar are each 60 units tall and stack at the bottom of the window,
    /// so together they take 120 units that the content panel leaves free.
    /// </summary>
    private const int FOOTER_HEIGHT = 60;
    private const int BUTTONS_HEIGHT = 60;

    /// <summary>
    /// Kept public so a host can read the scene's scripts directly; Show prints timeKeeper's
    /// secondsFromStart in its header line.
    /// </summary>
    public readonly TimeKeeperScript timeKeeper;
    public readonly InputHistoryScript inputHistory;
    public readonly NoteLaneContainerScript noteLaneContainer;
    public readonly GameObject tooltip;

    private readonly RectTransform contentPanel;
    private readonly WindowSizeScript windowSize;
    /// <summary>
    /// Keyed by the lower-cased field name, e.g. "width" or "scratchcharge", and the type command
    /// looks the name up exactly as given, so it must be typed in lower case.
    /// </summary>
    private readonly Dictionary<string, (InputField field, Action onEndEdit)> fields = new Dictionary<string, (InputField, Action)>();
    /// <summary>
    /// Keyed by lower-case names; the click command lower-cases its argument, so "click Settings"
    /// and "click settings" reach the same entry.
    /// </summary>
    private readonly Dictionary<string, (GameObject control, Action onClick)> clicks = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// Holds "timebar" and "interval"; the slide command looks names up as typed, so they must be
    /// written in lower case.
    /// </summary>
    private readonly Dictionary<string, (Slider slider, Action onChange)> slides = new Dictionary<string, (Slider, Action)>();

    /// <summary>
    /// With controller, a gamepad is plugged in before the first frame. The first frame is run.
    /// </summary>
    public Overlay(bool controller)
    {
        // Engine and DeviceFeed are static and outlive any one Overlay, so they are cleared before
        // the scene is built, and a new Overlay does not see keys, buttons or a stick position
        // left by an earlier one.
        Engine.Reset();
        DeviceFeed.keys.Clear();
        DeviceFeed.buttons.Clear();
        DeviceFeed.stickX = 0;
        // Set before the constructor's closing RunFrame, so the gamepad is already plugged in on
        // the first frame.
        DeviceFeed.gamepadPlugged = controller;

        // Created before the lane background, which reads Camera.main's orthographic size to place
        // itself at the top of the view.
        New("Main Camera", null, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
        var eventObject = New("EventSystem", null, typeof(EventSystem));
        // The system scripts share one object, and scripts elsewhere, such as TimeBarKnobScript in
        // Start, reach them through FindObjectOfType.
        var system = New("System", null, typeof(TimeKeeperScript), typeof(InputHistoryScript), typeof(KeyInputScript),
            typeof(DirectInputControllerScript), typeof(UniWindowController), typeof(WindowSizeScript),
            typeof(GreenWhiteNumScript), typeof(UpdateIntervalScript), typeof(MinChargeTimeScript));
        timeKeeper = system.GetComponent<TimeKeeperScript>();
        inputHistory = system.GetComponent<InputHistoryScript>();

        // The lane background hangs from the top of the view; ContentPanelScript scales it to the
        // content panel, and the lanes fall from its top edge.
        var laneBackground = New("LaneBackground", null, typeof(SpriteRenderer));
        laneBackground.transform.localPosition = new Vector3(0, Camera.main.orthographicSize, 0);
        laneBackground.GetComponent<SpriteRenderer>().pivot = new Vector2(0.5f, 1);
        noteLaneContainer = New("NoteLaneContainer", laneBackground, typeof(NoteLaneContainerScript)).GetComponent<NoteLaneContainerScript>();

        var canvas = New("Canvas", null, typeof(RectTransform));
        contentPanel = New("ContentPanel", canvas, typeof(RectTransform), typeof(ContentPanelScript)).GetComponent<RectTransform>();
        // Lifted by 60 + 60 = 120 units so it sits on top of the footer and the button bar; Layout
        // sets its height to match.
        contentPanel.anchoredPosition = new Vector2(0, FOOTER_HEIGHT + BUTTONS_HEIGHT);
        contentPanel.GetComponent<ContentPanelScript>().noteLaneContainerParent = laneBackground;
        var separatorPanel = New("LaneSeparatorPanel", contentPanel.gameObject, typeof(RectTransform), typeof(CanvasGroup));
        var outlinePanel = New("NoteOutlinePanel", contentPanel.gameObject, typeof(RectTransform), typeof(CanvasGroup));
        var guideLine = New("GuideLine", contentPanel.gameObject, typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
        var inputStatePanel = New("InputStatePanel", contentPanel.gameObject, typeof(RectTransform));
        var scratchPanel = New("ScratchPanel", inputStatePanel, typeof(RectTransform));
        var keyPanel = New("KeyPanel", inputStatePanel, typeof(RectTransform));
        foreach (var lane in AvailableLane.LANES)
        {
            // Each lane's input state object is named after its Lane value and goes under the
            // scratch panel or the key panel according to AvailableLane.IsScratch.
            var state = New(lane.ToString(), AvailableLane.IsScratch(lane) ? scratchPanel : keyPanel, typeof(RectTransform), typeof(Image), typeof(InputStateScript));
            New("Count", state, typeof(RectTransform), typeof(Text));
        }

        var footer = New("Footer", canvas, typeof(RectTransform), typeof(CanvasGroup));
        // The footer sits 60 units up, directly above the button bar, and is 60 units tall.
        footer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, BUTTONS_HEIGHT);
        footer.GetComponent<RectTransform>().sizeDelta = new Vector2(0, FOOTER_HEIGHT);
        var timeBar = New("TimeBar", footer, typeof(RectTransform), typeof(CanvasGroup), typeof(ShowOnlyMoueOverScript));
        timeBar.GetComponent<ShowOnlyMoueOverScript>().timeBarCanvas = timeBar.GetComponent<CanvasGroup>();
        var knob = New("TimeBarKnob", timeBar, typeof(RectTransform), typeof(Slider), typeof(TimeBarKnobScript));
        // The slide command sets this slider's value and then calls OnChange, which only scrolls
        // the lanes while the knob is paused.
        slides["timebar"] = (knob.GetComponent<Slider>(), knob.GetComponent<TimeBarKnobScript>().OnChange);

        // The settings panel comes before the button bar, so its scripts start before ConfigScript
        // closes it.
        var settings = New("SettingsPanel", canvas, typeof(RectTransform));
        // Creates an input field under the settings panel with its starting text, lets the caller
        // hand it to its script through wire, and registers it for the type command under its
        // lower-cased name together with the handler that runs when editing ends.
        InputField Field(string name, string text, Action<InputField> wire, Action onEndEdit)
        {
            var field = New(name, settings, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
            field.text = text;
            wire(field);
            fields[name.ToLowerInvariant()] = (field, onEndEdit);
            return field;
        }
        windowSize = system.GetComponent<WindowSizeScript>();
        var greenWhite = system.GetComponent<GreenWhiteNumScript>();
        var minCharge = system.GetComponent<MinChargeTimeScript>();
        // The width, height and white fields are also passed to the auto-calculation toggle below.
        var width = Field("Width", "400", f => windowSize.widthInputField = f, windowSize.OnChange);
        var height = Field("Height", "673", f => windowSize.heightInputField = f, windowSize.OnChange);
        var white = Field("White", "0", f => greenWhite.whiteNumInput = f, greenWhite.OnChangeWhiteNum);
        Field("Green", "250", f => greenWhite.greenNumInput = f, greenWhite.OnChangeGreenNum);
        Field("KeyCharge", "100", f => minCharge.keyChargeTimeInput = f, minCharge.OnKeyTimeChange);
        Field("ScratchCharge", "250", f => minCharge.scratchChargeTimeInput = f, minCharge.OnScratchTimeChange);

        var updateInterval = system.GetComponent<UpdateIntervalScript>();
        // The interval slider starts at 5, and the slide command registers it under "interval".
        updateInterval.updateIntervalSlider = New("Interval", settings, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        updateInterval.updateIntervalSlider.value = 5;
        updateInterval.updateIntervalText = New("IntervalText", settings, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        slides["interval"] = (updateInterval.updateIntervalSlider, updateInterval.OnChange);

        // Passing no group keeps this toggle independent; Flip inverts its state and then calls
        // the handler, so TransparentScript.OnChange sees the new value.
        var transparent = Toggle("Transparent", settings, false, null).AddComponent<TransparentScript>();
        transparent.noteOutlinePanel = outlinePanel.GetComponent<CanvasGroup>();
        transparent.laneSeparatorPanel = separatorPanel.GetComponent<CanvasGroup>();
        transparent.footerPanel = footer.GetComponent<CanvasGroup>();
        transparent.eventObject = eventObject;
        transparent.noteLaneContainerParent = laneBackground;
        Flip("transparent", transparent.gameObject, transparent.OnChange);
        var guide = Toggle("GuideLineToggle", settings, true, null).AddComponent<GuideLineScript>();
        guide.guideLine = guideLine.GetComponent<CanvasGroup>();
        Flip("guideline", guide.gameObject, guide.OnChange);
        var autoCalc = Toggle("AutoCalc", settings, true, null).AddComponent<LaneSizeAutoCalcScript>();
        (autoCalc.whiteNumInput, autoCalc.heightInput, autoCalc.widthInput) = (white, height, width);
        Flip("autocalc", autoCalc.gameObject, autoCalc.OnChange);

        // A toggle group holds the 1P and 2P toggles; Choose turns one on, and the group then
        // turns the other off.
        var playSide = New("PlaySide", settings, typeof(RectTransform), typeof(ToggleGroup), typeof(PlaySideScript)).GetComponent<PlaySideScript>();
        playSide.toggleGroup = playSide.GetComponent<ToggleGroup>();
        Choose("1P", Toggle("1P", playSide.gameObject, true, playSide.toggleGroup), playSide.onClick);
        Choose("2P", Toggle("2P", playSide.gameObject, false, playSide.toggleGroup), playSide.onClick);
        var inputType = New("InputType", settings, typeof(RectTransform), typeof(ToggleGroup), typeof(InputTypeScript)).GetComponent<InputTypeScript>();
        inputType.toggleGroup = inputType.GetComponent<ToggleGroup>();
        // Starts as KEYBOARD to agree with the Keyboard toggle, which is created on while
        // Controller is created off.
        inputType.inputType = InputTypeScript.InputType.KEYBOARD;
        Choose("keyboard", Toggle("Keyboard", inputType.gameObject, true, inputType.toggleGroup), inputType.onClick);
        Choose("controller", Toggle("Controller", inputType.gameObject, false, inputType.toggleGroup), inputType.onClick);

        var buttons = New("ButtonBar", canvas, typeof(RectTransform), typeof(CanvasGroup));
        buttons.GetComponent<RectTransform>().sizeDelta = new Vector2(0, BUTTONS_HEIGHT);
        // Assigned here rather than with the transparency toggle's other panels because the button
        // bar is only created at this point.
        transparent.buttonGroupPanel = buttons.GetComponent<CanvasGroup>();
        var playPause = New("PlayPause", buttons, typeof(RectTransform), typeof(PlayPauseButtonScript));
        New("Text", playPause, typeof(RectTransform), typeof(Text));
        clicks["playpause"] = (playPause, playPause.GetComponent<PlayPauseButtonScript>().OnClick);
        var config = New("Settings", buttons, typeof(RectTransform), typeof(ConfigScript)).GetComponent<ConfigScript>();
        (config.configPanel, config.buttonsPanel) = (settings, buttons.GetComponent<CanvasGroup>());
        clicks["settings"] = (config.gameObject, config.OnButtonClick);
        tooltip = New("Tooltip", canvas, typeof(RectTransform));
        New("Text", tooltip, typeof(RectTransform), typeof(Text));

        (windowSize.footerRect, windowSize.buttonsRect) = (footer.GetComponent<RectTransform>(), buttons.GetComponent<RectTransform>());

        // Templates that the note lane container clones; the root is made inactive, so Show skips
        // it and everything under it.
        var prefabs = New("Prefabs", null);
        prefabs.SetActive(false);
        noteLaneContainer.noteLane = New("Lane", prefabs);
        noteLaneContainer.laneSeparator = New("Separator", prefabs, typeof(RectTransform), typeof(Image));
        // A separator template is 2 units wide, and its height is left at 0.
        noteLaneContainer.laneSeparator.GetComponent<RectTransform>().sizeDelta = new Vector2(2, 0);
        noteLaneContainer.noteOutline = New("Outline", prefabs, typeof(RectTransform), typeof(Image));
        noteLaneContainer.noteOutline2 = New("Outline2", prefabs, typeof(RectTransform), typeof(Image));
        (noteLaneContainer.laneSeparatorPanel, noteLaneContainer.noteOutlinePanel) = (separatorPanel, outlinePanel);
        // Note sprites pivot at their bottom centre, whereas the lane background pivots at its
        // top.
        GameObject Note(string name, Type script)
        {
            var note = New(name, prefabs, typeof(SpriteRenderer), script);
            note.GetComponent<SpriteRenderer>().pivot = new Vector2(0.5f, 0);
            return note;
        }
        noteLaneContainer.whiteNote = Note("WhiteNote", typeof(NoteScript));
        noteLaneContainer.whiteChargeNote = Note("WhiteChargeNote", typeof(ChargeNoteScript));
        noteLaneContainer.blackNote = Note("BlackNote", typeof(NoteScript));
        noteLaneContainer.blackChargeNote = Note("BlackChargeNote", typeof(ChargeNoteScript));
        noteLaneContainer.scratch1Note = Note("Scratch1Note", typeof(NoteScript));
        noteLaneContainer.scratch1ChargeNote = Note("Scratch1ChargeNote", typeof(ChargeNoteScript));
        noteLaneContainer.scratch2Note = Note("Scratch2Note", typeof(NoteScript));
        noteLaneContainer.scratch2ChargeNote = Note("Scratch2ChargeNote", typeof(ChargeNoteScript));

        // Hooked to willRenderCanvases so the content panel follows the current Screen size after
        // every resize; it is attached before the first frame so the first frame already lays the
        // panel out.
        Canvas.willRenderCanvases += Layout;
        // The first frame runs here, so the scripts have started and the window has a layout
        // before the first command is read.
        Engine.RunFrame(FRAME_SECONDS);
    }

    /// <summary>
    /// A null parent makes the object a root, which Show then prints at depth 0.
    /// </summary>
    private static GameObject New(string name, GameObject parent, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    /// <summary>
    /// The group is set before isOn, so switching a toggle on in a group clears the group's other
    /// toggles; the label shows the toggle's name.
    /// </summary>
    private static GameObject Toggle(string name, GameObject parent, bool isOn, ToggleGroup group)
    {
        var toggle = New(name, parent, typeof(RectTransform), typeof(Toggle));
        toggle.GetComponent<Toggle>().group = group;
        toggle.GetComponent<Toggle>().isOn = isOn;
        New("Label", toggle, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = name;
        return toggle;
    }

    /// <summary>
    /// Registers a click that inverts the toggle and then calls the handler. The names passed in
    /// are already lower case, because Flip does not lower-case them.
    /// </summary>
    private void Flip(string name, GameObject toggle, Action onChange)
    {
        clicks[name] = (toggle, () =>
        {
            toggle.GetComponent<Toggle>().isOn = !toggle.GetComponent<Toggle>().isOn;
            onChange();
        });
    }

    /// <summary>
    /// Registers a click that only turns the toggle on, so clicking an option that is already
    /// chosen still calls onClick.
    /// </summary>
    private void Choose(string name, GameObject toggle, Action onClick)
    {
        clicks[name.ToLowerInvariant()] = (toggle, () =>
        {
            toggle.GetComponent<Toggle>().isOn = true;
            onClick();
        });
    }

    /// <summary>
    /// The content panel fills the window above the footer and the button bar.
    /// </summary>
    private void Layout()
    {
        // For example, at a height of 673 the panel is Screen.width wide and 673 − 120 = 553 tall.
        contentPanel.sizeDelta = new Vector2(Screen.width, Screen.height - FOOTER_HEIGHT - BUTTONS_HEIGHT);
    }

    /// <summary>
    /// Runs one command line and writes what it shows, or one line saying what is wrong with it.
    /// </summary>
    public void Execute(string line, TextWriter output)
    {
        // Splits only on spaces and drops empty pieces, so extra spaces are harmless; a blank line
        // does nothing and runs no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        var args = words.Skip(1).ToArray();
        try
        {
            // A returned string is a usage error, and no frame has run in that case.
            var error = Command(words[0], args, output);
            if (error != null)
            {
                output.WriteLine(error);
            }
        }
        catch (Exception e)
        {
            // A parse or handler exception is reported as the command name followed by the
            // exception's message. It is thrown before Command runs its frame, so no frame runs.
            output.WriteLine($"{words[0]}: {e.Message}");
        }
    }

    private string Command(string name, string[] args, TextWriter output)
    {
        switch (name)
        {
            case "keys":
                // Names are matched without regard to case, and IsDefined rejects numeric text
                // that TryParse would accept, so "keys d 99" gives the usage line.
                var keys = args.Select(a => Enum.TryParse<Key>(a, true, out var key) && Enum.IsDefined(key) ? key : (Key?)null).ToList();
                // Any bad name rejects the whole command and leaves the held keys unchanged;
                // "keys" with no names is valid and releases every key.
                if (keys.Contains(null))
                {
                    return "keys: the lane keys are D F G H J K L";
                }
                // Replaces the held set rather than adding to it, and a key named twice is held
                // once.
                DeviceFeed.keys.Clear();
                DeviceFeed.keys.UnionWith(keys.Select(k => k.Value));
                break;
            case "buttons":
                // ToList parses every argument before Clear, so a bad number throws and leaves the
                // held buttons unchanged; "buttons" with no numbers releases them all.
                var buttons = args.Select(int.Parse).ToList();
                DeviceFeed.buttons.Clear();
                DeviceFeed.buttons.UnionWith(buttons);
                break;
            case "axis" when args.Length == 1:
                DeviceFeed.stickX = int.Parse(args[0]);
                break;
            case "wait" when args.Length == 1:
                // Wait runs its own frames and returns early, so no extra frame follows it.
                Wait(float.Parse(args[0], CultureInfo.InvariantCulture));
                return null;
            case "type" when args.Length == 2 && fields.TryGetValue(args[0], out var input):
                // An inactive field or a locked field is refused; otherwise the text is set and
                // onEndEdit runs, as when a user finishes typing.
                if (!input.field.gameObject.activeInHierarchy || !input.field.interactable)
                {
                    return $"type: {args[0]} is not editable now";
                }
                input.field.text = args[1];
                input.onEndEdit();
                break;
            case "click" when args.Length == 1 && clicks.TryGetValue(args[0].ToLowerInvariant(), out var click):
                // The click is refused while the control or any of its parents is inactive.
                if (!click.control.activeInHierarchy)
                {
                    return $"click: {args[0]} is hidden";
                }
                click.onClick();
                break;
            case "slide" when args.Length == 2 && slides.TryGetValue(args[0], out var slide):
                if (!slide.slider.gameObject.activeInHierarchy)
                {
                    return $"slide: {args[0]} is hidden";
                }
                // Parsed with the invariant culture, so decimals are written with a point, e.g.
                // "slide timebar 1.5".
                slide.slider.value = float.Parse(args[1], CultureInfo.InvariantCulture);
                slide.onChange();
                break;
            case "resize" when args.Length == 2:
                // The user drags the window's border: the window takes the size, and the scene
                // hands it to the size fields.
                Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), false);
                windowSize.SetWindowSizeWithFixedHeightText(Screen.width, Screen.height);
                break;
            case "mouse" when args.Length == 1 && args[0] == "out":
                // (-1, -1) lies outside the window, so EventSystem's pointer check reports the
                // pointer as not over the window.
                Input.mousePosition = new Vector3(-1, -1);
                break;
            // A mouse command with two numbers places the pointer at those window coordinates.
            case "mouse" when args.Length == 2:
                Input.mousePosition = new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "focus" when args.Length == 1 && (args[0] == "on" || args[0] == "off"):
                Application.isFocused = args[0] == "on";
                break;
            // Show only reports the scene, so it returns without running a frame.
            case "show" when args.Length == 0:
                Show(output);
                return null;
            default:
                // Also reached when a known command has the wrong number of arguments or names an
                // unregistered control, because the when guards then fail.
                return $"unknown command or bad argument: {string.Join(' ', new[] { name }.Concat(args))}";
        }
        // Each command that reaches this point changes the input or the UI and is then followed by
        // exactly one frame.
        Engine.RunFrame(FRAME_SECONDS);
        return null;
    }

    private void Wait(float seconds)
    {
        // The seconds are rounded to whole frames: 0.5 gives 30 frames, 0.01 gives 0.6 → 1 frame,
        // and 0.008 gives 0.48 → 0 frames, so no frame runs; negative times also run none.
        for (var i = 0; i < (int)Math.Round(seconds / FRAME_SECONDS); i++)
        {
            Engine.RunFrame(FRAME_SECONDS);
        }
    }

    /// <summary>
    /// The scene as a person sees it: every active object with what it shows.
    /// </summary>
    private void Show(TextWriter output)
    {
        // Time is printed to three decimals, e.g. "window 400x673, time 0.017 s" after the first
        // frame.
        output.WriteLine($"window {Screen.width}x{Screen.height}, time {timeKeeper.secondsFromStart:0.000} s");
        foreach (var root in Engine.Roots())
        {
            Show(root, 0, output);
        }
    }

    /// <summary>
    /// Prints one line for each active object, indented two spaces per depth, then recurses into
    /// the children; an inactive object hides its whole subtree.
    /// </summary>
    private static void Show(Transform transform, int depth, TextWriter output)
    {
        var gameObject = transform.gameObject;
        if (!gameObject.activeSelf)
        {
            return;
        }
        var parts = new List<string> { new string(' ', depth * 2) + gameObject.name };
        if (gameObject.GetComponent<Text>() is Text text)
        {
            // Line breaks become " / " so that every object stays on one output line.
            parts.Add($"\"{text.text.Replace("\n", " / ")}\"");
        }
        if (gameObject.GetComponent<InputField>() is InputField field)
        {
            parts.Add($"[{field.text}]" + (field.interactable ? "" : " locked"));
        }
        if (gameObject.GetComponent<Toggle>() is Toggle toggle)
        {
            parts.Add(toggle.isOn ? "(on)" : "(off)");
        }
        if (gameObject.GetComponent<Slider>() is Slider slider)
        {
            parts.Add($"value {slider.value:0.###}");
        }
        if (gameObject.GetComponent<CanvasGroup>() is CanvasGroup group)
        {
            parts.Add($"alpha {group.alpha:0.##}");
        }
        // Takes a UI Graphic's colour first and falls back to a SpriteRenderer's colour, so notes
        // and the lane background also report their alpha.
        var color = gameObject.GetComponent<Graphic>()?.color ?? gameObject.GetComponent<SpriteRenderer>()?.color;
        if (color != null)
        {
            parts.Add($"colour alpha {color.Value.a:0.##}");
        }
        // A RectTransform with an Image reports its anchored position and size; a plain Transform
        // with a parent reports its world position and lossy scale; roots and RectTransforms
        // without an Image report no geometry.
        if (transform is RectTransform rect && gameObject.GetComponent<Image>() != null)
        {
            parts.Add($"at {rect.anchoredPosition} size {rect.sizeDelta}");
        }
        else if (!(transform is RectTransform) && transform.parent != null)
        {
            parts.Add($"at {transform.position} size {transform.lossyScale}");
        }
        output.WriteLine(string.Join(' ', parts));
        foreach (Transform child in transform)
        {
            Show(child, depth + 1, output);
        }
    }
}
