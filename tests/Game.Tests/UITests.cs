/*
 * Drives the UI through UIManager as a game would: UIWorld builds groups and controls in front of
 * a UI camera, feeds mouse state through Input and steps frames, collecting at most one UIEvent
 * per frame in m_events. UIGroupTests covers registration, hiding, name clashes, hit testing,
 * factories and setup errors. UIControlTests covers how each control turns presses and drags into
 * events and textures, and what it draws through GUI.drawn. Positions assume the centre at (400,
 * 300) on an 800 x 600 screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI driven as a game drives it: a UI camera, groups and controls in front of it, the mouse
// read through DeviceManager's LocalPCInterface, and getEvent called once a frame.
public abstract class UIWorld : World
{
    protected UIManager m_ui { get { return Game.GetUIManager(); } }
    /// <summary>
    /// Only Step fills this; tests read it through Last or clear it between phases.
    /// </summary>
    protected readonly List<UIEvent> m_events = new List<UIEvent>();
    /// <summary>
    /// A control placed with p_x 0 covers this screen point.
    /// </summary>
    protected static readonly Vector2 Centre = new Vector2(400, 300);

    protected static GameObject Group(string p_name)
    {
        // The camera is created once per world, because a control registered without a UI camera
        // throws.
        if (Game.GetUIManager().camera == null) UIManager.CreateCamera();
        GameObject group = UIManager.CreateGroup();
        group.name = p_name;
        return group;
    }

    /// Puts a control in its group, p_x pixels right of the screen's centre.
    protected static GameObject Place(GameObject p_control, GameObject p_group, string p_name, float p_x = 0)
    {
        p_control.name = p_name;
        p_control.transform.parent = p_group.transform;
        p_control.transform.localPosition = new Vector3(p_x, 0, 0);
        return p_control;
    }

    /// A 100 x 100 pixel quad made from the ui/plane placeholder, as a scene holds one.
    protected static GameObject Quad()
    {
        // Instantiate clones the loaded placeholder, so each call gets its own quad.
        GameObject quad = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/plane", typeof(GameObject)));
        quad.transform.localScale = new Vector3(100, 100, 100);
        return quad;
    }

    protected void Step(int p_frames = 1)
    {
        for (int i = 0; i < p_frames; i++)
        {
            Player.Frame(1f / 30);
            // getEvent is read once per frame, so when several events are queued in one frame, the
            // rest wait for later frames.
            UIEvent e = m_ui.getEvent();
            if (e != null) m_events.Add(e);
        }
    }

    /// Presses at the first point, drags through the others, lifts at the last, then idles.
    protected void Drive(params Vector2[] p_path)
    {
        Input.mouseButtonHeld = true;
        foreach (Vector2 point in p_path)
        {
            Input.mousePosition = point;
            Step(2);
        }
        Input.mouseButtonHeld = false;
        // Click and swipe events are collected during the idle frames after the release.
        Step(3);
    }

    /// <summary>
    /// Returns the latest matching event, or null if none was collected since the last clear.
    /// </summary>
    protected UIEvent Last(string p_eventId) { return m_events.FindLast(e => e.eventId == p_eventId); }
}

public class UIGroupTests : UIWorld
{
    [Fact]
    public void GroupsRegisterAndAreHiddenAndShownWithTheirLabels()
    {
        GameObject menu = Group("menu"), hud = Group("hud");
        GameObject label = Place(UIManager.CreateLabel(), menu, "lbl");
        // Registration is checked only after a frame has run.
        Step();
        Assert.Same(menu.GetComponent<UIGroup>(), m_ui.groups["menu"]);

        m_ui.enableGroup("menu", false);
        Assert.Equal(-1000, menu.transform.localPosition.y);
        // Hiding deactivates the group and its labels as well as moving it.
        Assert.False(menu.active || label.active);
        m_ui.enableGroup("menu", true);
        Assert.Equal(-9000, menu.transform.localPosition.y);
        Assert.True(menu.active && label.active);

        m_ui.enableAllGroups(false);
        // enableAllGroups reaches every registered group, here both menu and hud.
        Assert.False(menu.active || hud.active);
    }

    [Fact]
    public void ALevelChangeClearsTheUI()
    {
        Place(UIManager.CreateButton(), Group("menu"), "btn");
        Step();
        Input.mouseButtonHeld = true;
        Input.mousePosition = Centre;
        Step(2);
        Input.mouseButtonHeld = false;
        UIEvent click = null;
        // getEvent is polled directly for up to five frames instead of through Step, so the click
        // is held here and not in m_events.
        for (int i = 0; i < 5 && (click = m_ui.getEvent()) == null; i++) Player.Frame(1f / 30);
        Assert.Equal("click", click.eventId);
        // Events queued in one frame are read in turn, and a level change drops those not read.
        UIEvent swipe = new UIEvent("swipe", null, 0, null);
        // Three events queued at once come back one per getEvent call, in queue order; the second
        // swipe is left unread for the level change to drop.
        foreach (UIEvent e in new[] { swipe, click, swipe }) m_ui.QueueEvent(e);
        Player.Frame(1f / 30);
        Assert.Same(swipe, m_ui.getEvent());
        Assert.Same(click, m_ui.getEvent());
        Application.LoadLevel("Other");
        Assert.Empty(m_ui.groups);
        Assert.Empty(m_ui.controls);
        Assert.Null(m_ui.getEvent());
    }

    [Fact]
    public void ANameTakenTwiceKeepsTheFirstGroupAndControl()
    {
        // Both groups share one name, and only the first is registered; the second button, also
        // named btn, replaces the first in neither map.
        GameObject first = Group("UI Group"), second = Group("UI Group");
        UIControl button = Place(UIManager.CreateButton(), first, "btn", -200).GetComponent<UIControl>();
        Place(UIManager.CreateButton(), first, "btn", 200);
        Step(2);
        Assert.Same(first.GetComponent<UIGroup>(), m_ui.groups["UI Group"]);
        Assert.Same(button, first.GetComponent<UIGroup>().controls["btn"]);
        // UIManager's controls map keys each control by its group's name and its own name, joined
        // with a slash.
        Assert.Same(button, m_ui.controls["UI Group/btn"]);
        // Toggling the unregistered group still applies the showing position.
        second.GetComponent<UIGroup>().enabled = false;
        second.GetComponent<UIGroup>().enabled = true;
        Assert.Equal(-9000, second.transform.localPosition.y);
    }

    [Fact]
    public void HitControlsAreThoseWhoseExtentsHoldThePoint()
    {
        GameObject menu = Group("menu");
        GameObject left = Place(UIManager.CreateButton(), menu, "left", -200);
        Place(UIManager.CreateButton(), menu, "right", 200);
        Step();
        // The left button sits at x 400 - 200 = 200, so (200, 300) hits it alone; the centre falls
        // between the two buttons and hits neither.
        Assert.Equal(new UIControl[] { left.GetComponent<UIControl>() }, m_ui.getHitControls(new Vector2(200, 300)));
        Assert.Empty(m_ui.getHitControls(Centre));
    }

    [Fact]
    public void FactoriesBuildOnTheirPlaceholders()
    {
        Assert.NotNull(UIManager.CreateLabel().GetComponent<UILabel>());
        Assert.NotNull(UIManager.CreateImage().GetComponent<UIImage>());
        GameObject button = UIManager.CreateButton();
        Assert.Equal("UI Button", button.name);
        Assert.Equal("plane", button.GetComponent<MeshFilter>().mesh.name);
        Assert.Equal(180, button.transform.localEulerAngles.y);
        Assert.Equal("rotating_menus", UIManager.CreateRotatingMenu().GetComponent<MeshFilter>().mesh.name);
        UIManager.CreateSplashScreen();
        Assert.Equal("SplashScreen", GameObject.Find("UI SplashScreen").GetComponent<MeshFilter>().mesh.name);
    }

    [Fact]
    public void AControlOutsideAGroupOrWithoutACameraThrows()
    {
        // A control that isn't parented to any group throws on the first frame.
        UIManager.CreateButton();
        Exception e = Assert.Throws<Exception>(() => Player.Frame(1f / 30));
        Assert.Equal("UIControl UI Button must be parented to a uigroup.", e.Message);

        // Reset starts a fresh world for the second case.
        Player.Reset();
        // The group is built by hand instead of through Group, so no UI camera exists.
        GameObject group = new GameObject("menu", typeof(UIGroup));
        Place(UIManager.CreateButton(), group, "btn");
        e = Assert.Throws<Exception>(() => Player.Frame(1f / 30));
        Assert.Equal("No UI Camera set.", e.Message);
    }
}

public class UIControlTests : UIWorld
{
    [Fact]
    public void AButtonClicksWhenPressedAndLiftedOnIt()
    {
        UIButton button = Place(UIManager.CreateButton(), Group("menu"), "btn").GetComponent<UIButton>();
        button.normalState = new Texture2D(1, 1);
        button.hitState = new Texture2D(1, 1);
        Step();
        // Value is 0 while the button is up and 1 while it is pressed, and Display switches
        // between normalState and hitState to match.
        Assert.Equal(0, button.Value);
        Input.mouseButtonHeld = true;
        Input.mousePosition = Centre;
        Step(3);
        Assert.Same(button.hitState, button.Display);
        Assert.Equal(1, button.Value);
        Input.mouseButtonHeld = false;
        Step(3);
        Assert.Same(button.normalState, button.Display);
        // The click carries the control's name and 0.
        Assert.Equal(new object[] { "btn", 0 }, Last("click").param);

        m_events.Clear();
        // Neither a press away from the button nor a press on the disabled button may produce a
        // click.
        Drive(new Vector2(10, 10));
        button.enabled = false;
        Drive(Centre);
        Assert.Null(Last("click"));
    }

    [Fact]
    public void ACheckboxTogglesOnClick()
    {
        UICheckbox box = Place(Quad(), Group("menu"), "box").AddComponent<UICheckbox>();
        box.positiveActiveState = new Texture2D(1, 1);
        box.negativeActiveState = new Texture2D(1, 1);
        Step();
        // Each full press and release on the box flips isChecked, and the texture with it.
        Drive(Centre);
        Assert.True(box.isChecked);
        Assert.Same(box.positiveActiveState, box.renderer.material.mainTexture);
        Assert.Equal(new object[] { "box", 0 }, Last("click").param);
        Drive(Centre);
        Assert.False(box.isChecked);
        Assert.Same(box.negativeActiveState, box.renderer.material.mainTexture);
    }

    [Fact]
    public void ASliderTellsATapFromADrag()
    {
        Place(Quad(), Group("menu"), "slider").AddComponent<UISlider>();
        Step();
        Drive(Centre);
        // A press and release without moving is a tap, reported as a click that carries the press
        // position.
        Assert.Equal(new object[] { "slider", Centre }, Last("click").param);

        m_events.Clear();
        // Moving from 400,300 to 420,310 to 430,310 gives drag deltas of (20, 10) then (10, 0);
        // each drag event's second parameter is the change since the previous point.
        Drive(Centre, new Vector2(420, 310), new Vector2(430, 310));
        List<object> drags = m_events.FindAll(e => e.eventId == "drag").ConvertAll(e => ((object[])e.param)[1]);
        Assert.Contains(new Vector2(20, 10), drags);
        Assert.Contains(new Vector2(10, 0), drags);
    }

    static Animation Clips(GameObject p_go, params string[] p_names)
    {
        Animation animation = p_go.AddComponent<Animation>();
        // The clips last half a second, so 20 frames of 1/30 s, about 0.67 s, outlast one.
        foreach (string name in p_names) animation.AddClip(new AnimationClip { length = 0.5f }, name);
        return animation;
    }

    [Fact]
    public void ASlidingMenuPagesOnSwipes()
    {
        GameObject menu = Place(Quad(), Group("menu"), "pages");
        Animation animation = Clips(menu, "menu_slide_left", "menu_slide_right");
        GameObject items = new GameObject("items");
        items.transform.parent = menu.transform;
        menu.AddComponent<UISlidingMenu>();
        Step();

        // A 60 px leftward drag plays the slide clip and hides the items until the clip ends.
        Drive(new Vector2(430, 300), new Vector2(370, 300));
        Assert.True(animation.isPlaying);
        Assert.False(items.active);
        Step(20);
        Assert.True(items.active);
        // A left swipe raises the page index from 0 to 1.
        Assert.Equal(new object[] { "pages", 1 }, Last("swipeleft").param);

        Drive(new Vector2(370, 300), new Vector2(430, 300));
        Step(20);
        Assert.Equal(new object[] { "pages", 0 }, Last("swiperight").param);
        m_events.Clear();
        Drive(new Vector2(370, 300), new Vector2(430, 300));
        // A further right swipe at page 0 leaves the index at 0.
        Assert.Equal(new object[] { "pages", 0 }, Last("swiperight").param);
    }

    /// A carousel of four side panels and a front one (the last of the list) holding p_items items.
    List<GameObject> Carousel(int p_items, out UIRotatingMenu p_menu)
    {
        GameObject root = Place(new GameObject(), Group("menu"), "carousel");
        Clips(root, "menu_rotate");
        List<GameObject> panels = new List<GameObject>();
        foreach (string name in new[] { "p0", "p1", "p2", "p3", "front" })
        {
            GameObject panel = Quad();
            panel.name = name;
            panel.transform.parent = root.transform;
            panels.Add(panel);
        }
        p_menu = root.AddComponent<UIRotatingMenu>();
        Step();
        for (int i = 0; i < p_items; i++)
            p_menu.items.Add(new UIRotatingMenu.UIRotatingMenuItem(new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1)));
        Step();
        return panels;
    }

    [Fact]
    public void ARotatingMenuStepsThroughItsItems()
    {
        UIRotatingMenu menu;
        List<GameObject> panels = Carousel(3, out menu);

        // Dragging right raises swipe_left and moves the index down with wrap-around: 0 to 2 to 1
        // for three items. Dragging left raises swipe_right and moves the index up: 1 to 2 to 0.
        Drive(new Vector2(370, 300), new Vector2(430, 300));
        Assert.Equal(new object[] { "carousel", 2 }, Last("swipe_left").param);
        Step(20);
        Drive(new Vector2(370, 300), new Vector2(430, 300));
        Assert.Equal(new object[] { "carousel", 1 }, Last("swipe_left").param);
        Step(20);
        Assert.Same(menu.items[2].m_dim, panels[0].renderer.material.mainTexture);
        Assert.Same(menu.items[2].m_normal, panels[4].renderer.material.mainTexture);

        Drive(new Vector2(430, 300), new Vector2(370, 300));
        Assert.Equal(new object[] { "carousel", 2 }, Last("swipe_right").param);
        Drive(new Vector2(430, 300), new Vector2(370, 300));
        Assert.Equal(new object[] { "carousel", 0 }, Last("swipe_right").param);
        menu.Refresh();
        // A 10 px drag counts as a click and carries the current index, 0.
        Drive(new Vector2(370, 300), new Vector2(380, 300));
        Assert.Equal(new object[] { "carousel", 0 }, Last("click").param);
    }

    [Fact]
    public void ARotatingMenuOfMoreThanFourItemsStillStepsItsTexturesOneAtATime()
    {
        UIRotatingMenu menu;
        List<GameObject> panels = Carousel(5, out menu);
        // Only four items supply textures: two swipes left wrap back to the fourth.
        for (int i = 0; i < 2; i++) Drive(new Vector2(370, 300), new Vector2(430, 300));
        Step(20);
        Assert.Same(menu.items[3].m_dim, panels[0].renderer.material.mainTexture);
        // Four swipes right turn back, then step on past the fourth to the third.
        for (int i = 0; i < 4; i++) Drive(new Vector2(430, 300), new Vector2(370, 300));
        Step(20);
        Assert.Same(menu.items[2].m_dim, panels[0].renderer.material.mainTexture);
        Assert.Same(menu.items[3].m_normal, panels[4].renderer.material.mainTexture);
    }

    [Fact]
    public void AScrollviewIsLaidOverItsExtents()
    {
        Place(Quad(), Group("menu"), "scroll").AddComponent<UIScrollview>();
        Step(2);
        // x 350 is the centre, 400, less half of the 100 px quad; the area and the scroll view
        // share its size.
        Assert.Contains(GUI.drawn, r => r.kind == "BeginArea" && r.rect.Equals(new Rect(350, 248, 100, 102)));
        Assert.Contains(GUI.drawn, r => r.kind == "BeginScrollView" && r.rect.width == 100 && r.rect.height == 102);
    }

    [Fact]
    public void ALabelDrawsItsTextUnlessItsGroupIsHidden()
    {
        GameObject label = Place(UIManager.CreateLabel(), Group("menu"), "lbl");
        Step();
        label.GetComponent<UILabel>().Value = "Hello";
        Step();
        // The label draws over the same extents as the scrollview's quad.
        Assert.Contains(GUI.drawn, r => r.kind == "Label" && r.text == "Hello" && r.rect.Equals(new Rect(350, 248, 100, 102)));
        m_ui.enableGroup("menu", false);
        Step();
        // The earlier frame's label is gone after this Step, so GUI.drawn holds only the last
        // frame's drawing.
        Assert.DoesNotContain(GUI.drawn, r => r.kind == "Label");
    }

    [Fact]
    public void TheSplashScreenMovesItsSmokeSheetAScreenEveryTenthOfASecond()
    {
        UISplashScreen splash = Place(Quad(), Group("menu"), "splash").AddComponent<UISplashScreen>();
        splash.m_img = new Texture2D(1, 1);
        splash.m_imgSmokeglow = new Texture2D(1, 1);
        // Takes the last draw of the smoke texture, which is its position in the latest frame.
        Func<Rect> smoke = () => GUI.drawn.FindLast(r => r.texture == splash.m_imgSmokeglow).rect;
        Player.Frame(0.1f);
        Assert.Contains(GUI.drawn, r => r.texture == splash.m_img && r.rect.Equals(new Rect(0, 0, 800, 600)));
        // The sheet is 8 x 8 screens of 800 x 600, and the first 0.1 s frame shifts it one screen
        // left, to x -800.
        Assert.Equal(new Rect(-800, 0, 6400, 4800), smoke());
        for (int i = 1; i < 8; i++) Player.Frame(0.1f);
        // By the eighth frame, the column has wrapped back to 0 and the sheet has stepped one row
        // down, to y -600.
        Assert.Equal(new Rect(0, -600, 6400, 4800), smoke());
        for (int i = 8; i < 64; i++) Player.Frame(0.1f);
        // After 64 frames, one for each of the 8 x 8 screens, the sheet is back at the origin.
        Assert.Equal(new Rect(0, 0, 6400, 4800), smoke());
    }
}
