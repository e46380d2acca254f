/*
 * Exercises the game's core pieces without a device: typed player preferences, the event queue,
 * the state machine, sprite sheet animation, editor and device input, localization and UI event
 * parameters. Time moves on only through Player.Frame, so the animation and input tests call it
 * once per step and then read the result. The localization test writes files into the Resources
 * folder beside the program and removes them afterwards. SupportPopupTests builds a popup out of
 * UI controls, enters SupportPopupsState through a StateMachine and clicks it frame by frame. The
 * clicks come from both the mouse and a finger, so the same click works whichever input the
 * platform reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : World
{
    [Fact]
    public void PlayerPrefsComeBackTyped()
    {
        Game game = Game.GetInstance();
        game.SetPlayerPref("lives", 3);
        game.SetPlayerPref("volume", 0.5f);
        game.SetPlayerPref("name", "alice");
        game.SetPlayerPref("sound", true);
        Assert.Equal(3, game.GetPlayerPref<int>("lives"));
        Assert.Equal(0.5f, game.GetPlayerPref<float>("volume"));
        Assert.Equal("alice", game.GetPlayerPref<string>("name"));
        Assert.True(game.GetPlayerPref<bool>("sound"));
        // A pref stored as a string is expected to throw FormatException when it is read back as a
        // bool.
        Assert.Throws<FormatException>(() => game.GetPlayerPref<bool>("name"));
    }

    [Fact]
    public void GameEventsPopInOrder()
    {
        Game game = Game.GetInstance();
        game.AddEvent("first", new object[] { 1 });
        game.AddEvent("second", null);
        // Events come out first in, first out, and PopEvent gives null once the queue is empty.
        Assert.Equal(new object[] { 1 }, game.PopEvent().eventParam);
        Assert.Equal("second", game.PopEvent().eventId);
        Assert.Null(game.PopEvent());
    }

    /// <summary>
    /// Records the order of Init and Run calls so the test can check when a state is entered.
    /// </summary>
    class Recorder : StateMachine.State
    {
        public List<string> calls = new List<string>();
        public override void Init(StateMachine p_machine) { base.Init(p_machine); calls.Add("Init"); }
        public override void Run(int p_depth) { calls.Add("Run"); }
    }

    [Fact]
    public void TheStateMachineInitialisesEachStateOnEntry()
    {
        StateMachine machine = new StateMachine();
        Recorder a = new Recorder(), b = new Recorder();
        machine.Add("a", a);
        machine.Add("b", b);
        // A new machine already has a "none" state and is in it, so Run does not touch "a" until
        // GoToState is called.
        Assert.True(machine.ContainsKey("none"));
        machine.Run(0);
        Assert.Empty(a.calls);

        machine.GoToState("a");
        machine.Run(0);
        machine.Run(0);
        machine.GoToState("b");
        // Init is expected on every entry, including a return to "a" after passing through "b",
        // and it also sets stateController.
        machine.GoToState("a");
        machine.Run(0);
        Assert.Equal(new[] { "Init", "Run", "Run", "Init", "Run" }, a.calls);
        Assert.Same(machine, a.stateController);
        Assert.Equal("a", machine.GetCurrentState());
        // Going to a state that was never added throws.
        Assert.Throws<Exception>(() => machine.GoToState("c"));
    }

    /// <summary>
    /// A 4 by 2 sheet of 8 cells, numbered row by row from 0 at the top left, at 10 cells per
    /// second.
    /// </summary>
    static SpriteSheet Sheet(WrapMode p_mode)
    {
        GameObject go = new GameObject("sprite");
        SpriteSheet sheet = go.AddComponent<SpriteSheet>();
        sheet.m_spritesPerRow = 4;
        sheet.m_spritesPerCol = 2;
        sheet.m_framesPerSecond = 10;
        sheet.m_wrapMode = p_mode;
        go.renderer.material.mainTexture = new Texture2D(64, 32);
        return sheet;
    }

    /// The cells shown over p_frames frames, read from the quad's top-left uv.
    static List<int> Cells(SpriteSheet p_sheet, int p_frames)
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < p_frames; i++)
        {
            Player.Frame(0.11f);
            Vector2 topLeft = p_sheet.GetComponent<MeshFilter>().sharedMesh.uv[1];
            // The cell is worked out from the top-left uv as row = round((1 - y) * 2) and column =
            // round(x * 4). For example (0.75, 0.5) gives row 1, column 3, so cell 1 * 4 + 3 = 7.
            cells.Add((int)Math.Round((1 - topLeft.y) * 2) * 4 + (int)Math.Round(topLeft.x * 4));
        }
        return cells;
    }

    [Fact]
    public void ASpriteSheetShowsItsCellsAndWraps()
    {
        SpriteSheet once = Sheet(WrapMode.Once);
        once.Play();
        // At 0.11 s per frame and 10 frames per second, the sheet moves 1.1 cells per frame, so
        // the expected cells climb by one each frame. Once stops at the last cell, 7.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 7, 7 }, Cells(once, 9));
        Vector2[] uv = once.GetComponent<MeshFilter>().sharedMesh.uv;
        Assert.Equal(new[] { new Vector2(0.75f, 0), new Vector2(0.75f, 0.5f), new Vector2(1, 0.5f), new Vector2(1, 0) }, uv);

        SpriteSheet loop = Sheet(WrapMode.Loop);
        loop.Play(2);
        // The expected values fit a loop over cells 2 to 7: by the sixth frame the count has
        // reached 2 + 6 = 8, which comes back round to 2. Play(-3, 99) is expected to run over the
        // full range 0 to 7.
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 2, 3 }, Cells(loop, 7));
        loop.Play(-3, 99);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 0 }, Cells(loop, 8));
        once.Play(9, 2);
        Assert.Equal(new[] { 7, 7 }, Cells(once, 2));
    }

    /// <summary>
    /// Runs one frame and reads one event. The parameter is taken to be an object array holding the
    /// finger id and the position.
    /// </summary>
    static object[] Next(ControllerInterface p_controller)
    {
        Player.Frame(1f / 30);
        DeviceEvent e = p_controller.GetEvent();
        object[] param = (object[])e.m_param;
        return new object[] { e.m_type, param[0], param[1] };
    }

    [Fact]
    public void TheEditorReadsTheMouseAndTypedKeys()
    {
        ControllerInterface pc = Game.GetDeviceManager().GetController();
        Assert.IsType<LocalPCInterface>(pc);
        Assert.Same(pc, Game.GetDeviceManager().GetController());
        Input.mousePosition = new Vector3(5, 6, 0);
        Input.mouseButtonHeld = true;
        // The mouse counts as finger 0: the first held frame gives PRESSED, later held frames give
        // DRAGGED, and the first frame after release gives RELEASED.
        Assert.Equal(new object[] { ControllerInterface.EVENT_PRESSED, 0, new Vector2(5, 6) }, Next(pc));
        Assert.Equal(new object[] { ControllerInterface.EVENT_DRAGGED, 0, new Vector2(5, 6) }, Next(pc));
        Input.mouseButtonHeld = false;
        Assert.Equal(new object[] { ControllerInterface.EVENT_RELEASED, 0, new Vector2(5, 6) }, Next(pc));

        pc.ShowKeyboard(true);
        // A backspace removes the character before it and the newline ends the input, so "ab\bc\n"
        // is expected to leave "ac".
        Input.inputString = "ab\bc\n";
        Player.Frame(1f / 30);
        Assert.Equal("ac", pc.getKeyboardText());

        NetworkInterface net = Game.GetDeviceManager().GetNetworkInterface();
        Assert.IsType<NetworkHTTPInterface>(net);
        Assert.Same(net, Game.GetDeviceManager().GetNetworkInterface());
    }

    [Fact]
    public void TheDeviceReadsTouchesAndTheOnScreenKeyboard()
    {
        Application.platform = RuntimePlatform.Android;
        Application.isEditor = false;
        ControllerInterface device = Game.GetDeviceManager().GetController();
        Assert.IsType<LocalAndroidInterface>(device);
        Vector2 at = new Vector2(7, 8);
        // Touches keep their own fingerId, and the Began, Moved and Ended phases give PRESSED,
        // DRAGGED and RELEASED.
        Input.touches = new[] { new Touch { fingerId = 3, position = at, phase = TouchPhase.Began } };
        Assert.Equal(new object[] { ControllerInterface.EVENT_PRESSED, 3, at }, Next(device));
        Input.touches[0].phase = TouchPhase.Moved;
        Assert.Equal(new object[] { ControllerInterface.EVENT_DRAGGED, 3, at }, Next(device));
        Input.touches[0].phase = TouchPhase.Ended;
        Assert.Equal(new object[] { ControllerInterface.EVENT_RELEASED, 3, at }, Next(device));

        device.ShowKeyboard(true);
        // On the device the keyboard text is read from the on-screen keyboard that was opened
        // last.
        TouchScreenKeyboard.last.text = "hello";
        Assert.Equal("hello", device.getKeyboardText());
    }

    [Fact]
    public void LocalizationFollowsTheMachinesCulture()
    {
        ILocalizedResource strings = Game.GetLocalizationManager();
        string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
        Directory.CreateDirectory(Path.Combine(resources, "fr"));
        File.WriteAllText(Path.Combine(resources, "strings.txt"), "Hello\nBye");
        File.WriteAllText(Path.Combine(resources, "fr", "strings.txt"), "Bonjour\r\nAu revoir");
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            Assert.Equal("fr", strings.GetLanguage());
            Assert.Equal("Au revoir", strings.GetString(1));
            CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
            // zh-TW is expected to be reported as zh_TW. It has no folder of its own, so the
            // string comes from the base file.
            Assert.Equal("zh_TW", strings.GetLanguage());
            Assert.Equal("Hello", strings.GetString(0));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            // Removing the files keeps them away from other tests that read Resources.
            File.Delete(Path.Combine(resources, "strings.txt"));
            Directory.Delete(Path.Combine(resources, "fr"), true);
        }
        // The keys file starts with a byte-order mark. Resources.Load decodes it with
        // Encoding.GetString, which keeps the mark as U+FEFF.
        Assert.StartsWith("\ufeff<?xml", strings.LoadResource<TextAsset>("Common/Plugins/keys").text);
        Assert.Equal("plane", strings.getFont("ui/plane").name);
        // WebUtility.UrlEncode turns a space into "+" and "|" into "%7C".
        Assert.Equal("a+b%7Cc", strings.encode("a b|c"));
    }

    [Fact]
    public void UIEventParamsReadAsText()
    {
        // Array parameters are joined with nothing between them, and a single value is turned into
        // text on its own.
        Assert.Equal("a1", new UIEvent("click", null, 0, new object[] { "a", 1 }).paramAsString);
        Assert.Equal("5", new UIEvent("click", null, 0, 5).paramAsString);
    }
}

public class SupportPopupTests : UIWorld
{
    StateMachine Popup(int p_type)
    {
        GameObject group = Group("popup_support");
        Place(UIManager.CreateLabel(), group, "lbl_title", -300);
        Place(UIManager.CreateLabel(), group, "lbl_message", 300);
        Place(UIManager.CreateButton(), group, "btn_ok", -100);
        Place(UIManager.CreateButton(), group, "btn_cancel", 100);
        // Step runs once after the controls are placed, so they exist before the state enters.
        Step();
        StateMachine machine = new StateMachine();
        machine.Add("popup", new SupportPopupsState("Update", "A new version is out", p_type));
        machine.GoToState("popup");
        return machine;
    }

    // With the mouse in the editor, a finger on the device.
    static void Click(StateMachine p_machine, float p_x)
    {
        Input.mousePosition = new Vector3(p_x, 300, 0);
        // Over eight frames the mouse is held for two, and the finger begins, moves and ends over
        // three. The frames after that give the state machine time to react to the release.
        TouchPhase[] finger = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended };
        for (int i = 0; i < 8; i++)
        {
            Input.mouseButtonHeld = i < 2;
            Input.touches = i < 3 ? new[] { new Touch { position = Input.mousePosition, phase = finger[i] } } : new Touch[0];
            Player.Frame(1f / 30);
            p_machine.Run(0);
        }
    }

    [Fact]
    public void ThePopupShowsItsTextAndCancelHidesIt()
    {
        StateMachine machine = Popup(UIManager.POP_DOWNLOAD);
        m_ui.enableGroup("popup_support", false);
        machine.Run(0);
        Assert.True(m_ui.groups["popup_support"].enabled);
        Assert.Equal("Update", m_ui.controls["popup_support/lbl_title"].Value);
        Assert.Equal("A new version is out", m_ui.controls["popup_support/lbl_message"].Value);
        // At x 500 the click is expected to hit btn_cancel (offset 100 from the centre of the
        // 800-pixel screen). It should hide the popup without opening a URL.
        Click(machine, 500);
        Assert.False(m_ui.groups["popup_support"].enabled);
        Assert.Null(Application.lastOpenedURL);
    }

    [Theory]
    [InlineData(false, UIManager.POP_DOWNLOAD, "http://play.google.com/store/apps/details?id=com.example.games.puzzle.matchstickpuzzles")]
    [InlineData(true, UIManager.POP_DOWNLOAD, "http://publisher.example/pogi/ako2.php?pname=com.example.puzzle")]
    [InlineData(true, UIManager.POP_RATE, "http://play.google.com/store/apps/details?id=com.example.puzzle")]
    [InlineData(false, UIManager.POP_RATE, null)]
    public void OkOpensTheStorePageForThePopupAndPlatform(bool p_onDevice, int p_type, string p_url)
    {
        if (p_onDevice)
        {
            Application.platform = RuntimePlatform.Android;
            Application.isEditor = false;
        }
        AndroidJavaObject.packageName = "com.example.puzzle";
        StateMachine machine = Popup(p_type);
        // At x 300 the click is expected to hit btn_ok (offset -100 from the centre).
        Click(machine, 300);
        Assert.Equal(p_url, Application.lastOpenedURL);
    }
}
