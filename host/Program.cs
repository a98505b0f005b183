// The start: does the Unity player's part on the stand-in engine. The build list (build index -> the
// scene's root objects and their components, ../shared/jobs.md sections 1 and 3), then it loads build
// index 0 and steps frames. Each line of standard input is keys held for one frame (e.g. `Return`,
// `DownArrow LeftShift`), `wait 2.5` to run 2.5 simulated seconds, `wait 7 Delete` to hold keys that
// long, `click Name` to click an on-screen button, or `focus off` / `focus on`. At the end of input it quits, saving PlayerPrefs.
using System;
using System.Linq;
using System.Reflection;
using FinalFantasyMinigame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class BuildSettings
{
    public static void Register()
    {
        // Build indexes are 0 boot, 1 menu, 2 credits, 3 to 14 the twelve story scenes, and 15 and
        // 16 the minigames.
        SceneManager.BuildList[0] = Boot;
        SceneManager.BuildList[1] = Menu;
        SceneManager.BuildList[2] = Credits;
        Type[] story = { typeof(Scene1), typeof(Scene2), typeof(Scene3), typeof(Scene4), typeof(Scene5), typeof(Scene6),
            typeof(Scene7), typeof(Scene8), typeof(Scene9), typeof(Scene10), typeof(Scene11), typeof(Scene12_prisoned) };
        for (int i = 0; i < story.Length; i++)
        {
            // Copied to a local so each lambda captures its own scene. Capturing i would leave
            // every entry reading i as it is after the loop, 12, which is past the array's end.
            Type scene = story[i];
            SceneManager.BuildList[3 + i] = () => Story(scene);
        }
        SceneManager.BuildList[15] = FinalFantasy;
        SceneManager.BuildList[16] = Yugoslavia;
        SceneStandIn.Length<MainMenu>("selectableMenu", 5);
        SceneStandIn.Length<MainMenu>("selectableOptions", 6);
        SceneStandIn.Length<MainMenu>("selectableExtras", 7);
        SceneStandIn.Length<MainMenu>("selectableMovies", 8);
        SceneStandIn.Length<MainMenu>("selectableSoundtrack", 3);
        SceneStandIn.Length<MainMenu>("soundtracks", 3);
        SceneStandIn.Length<MainMenu>("selectableEndingList", 10);
        SceneStandIn.Length<MainMenu>("selectableSaveSlot", 3);
        SceneStandIn.Length<MainMenu>("selectableMinigames", 2);
        SceneStandIn.Length<MainMenu>("achievementDisplay", 2);
        SceneStandIn.Length<MainMenu>("_saveImages", 56);
        SceneStandIn.Length<MainMenu>("_staticSave", 3);
        SceneStandIn.Length<MainMenu>("_lanridor_logo", 2);
        SceneStandIn.Length<MainMenu>("_warningText", 2);
        foreach (string field in new[] { "title", "choices", "choices_polish", "values", "wedgeColors" })
            SceneStandIn.Length<PieChart_Data>(field, 2);
        // Field names are matched as strings and spelled exactly as declared, "selecatable"
        // included.
        SceneStandIn.Length<PauseMenu>("selecatable", 3);
        SceneStandIn.Length<_Credits>("_resultImages", 9);
        SceneStandIn.Length<_Credits>("_statics", 9);
        SceneStandIn.Length<_Credits>("_imagesForDecisions", 21);
        SceneStandIn.Length<_Credits>("arrowConsoleText", 2);
        SceneStandIn.Length<_Credits>("consoleSprites", 3);
        SceneStandIn.Length<Yugoslavia3D.Player>("healthSprite", 24);
        SceneStandIn.Length<Yugoslavia3D.Enemy>("mySprites", 8);
        // a test hook left None: a battle against it replaces the stage's (FF_BattleSystem.cs:215, 1492)
        SceneStandIn.Empty<FF_BattleSystem>("ENEMYGROUP_I_WANT_TO_TEST");
    }

    static GameObject Root(string name, params Type[] components)
    {
        return SceneStandIn.Root(name, components);
    }

    static void Boot()
    {
        Root("Main Camera", typeof(Camera), typeof(VHSPostProcessEffect), typeof(VHSeffect));
        Root("SteamManager", typeof(SteamManager));
        GameObject tutorial = Root("Tutorial", typeof(Tutorial));
        // the language panel, shown once the tape has started (Tutorial.cs:113)
        GameObject language = SceneStandIn.Child(tutorial, "_langObj", typeof(CanvasGroup));
        language.GetComponent<CanvasGroup>().alpha = 0;
        SceneStandIn.Child(language, "messageLanguage", typeof(Text)).GetComponent<Text>().text = "Pick your language\nWybierz swój język";
    }

    static void Menu()
    {
        GameObject camera = Root("Camera", typeof(Camera), typeof(GammaCorrectionEffect), typeof(VHSPostProcessEffect), typeof(VHSeffect), typeof(MainMenu));
        // the stage navigator: a stage at the first checkpoint of each scene in the menu's own mapping (MainMenu.cs:1088-1111)
        Stages(camera.GetComponent<MainMenu>(), 1, 5, 10, 12, 17, 20, 23, 27, 30, 31, 32, 40);
        // the movie list's entries, each holding its movie (MainMenu.cs:1025)
        GameObject movies = SceneStandIn.Child(camera, "selectableMovies (parent)");
        for (int i = 0; i < 8; i++)
            SceneStandIn.Child(movies, "selectableMovies" + i, typeof(Text), typeof(Movie_Data));
        GameObject canvas = Root("MenuCANVAS", typeof(Canvas));
        SceneStandIn.Child(canvas, "extraPanel_Statistics", typeof(PieChart_Data));
        GameObject achievements = SceneStandIn.Child(canvas, "extraPanel_Achievements");
        // i.ToString("00") pads to two digits, giving ach00 to ach29.
        for (int i = 0; i < 30; i++)
            SceneStandIn.Child(achievements, "ach" + i.ToString("00"), typeof(RawImage), typeof(Achievement_Data));
        GameObject photos = Root("PhotoData");
        for (int i = 0; i < 3; i++)
            SceneStandIn.Child(photos, "photo" + i, typeof(Photo_Data));
        Root("FOOT", typeof(GUIsystem));
        Root("ImageShow", typeof(ShowcaseOperator));
        GameObject trailer = Root("Trailer", typeof(Scene_Trailer));
        // the trailer's two choices, not to be picked until it offers them (Scene_Trailer.cs:97)
        foreach (string choice in new[] { "_choiceImg1", "_choiceImg2" })
            SceneStandIn.Child(trailer, choice, typeof(Image), typeof(Button)).GetComponent<Button>().interactable = false;
        Root("EventSystem", typeof(EventSystem));
    }

    static void Stages(MainMenu menu, params int[] checkpoints)
    {
        // stages is private, so it is set by reflection. Its element type comes from the field, so
        // the array matches whatever type the menu declares.
        FieldInfo field = typeof(MainMenu).GetField("stages", BindingFlags.NonPublic | BindingFlags.Instance);
        Type stage = field.FieldType.GetElementType();
        Array stages = Array.CreateInstance(stage, checkpoints.Length);
        for (int i = 0; i < checkpoints.Length; i++)
        {
            object s = Activator.CreateInstance(stage);
            // checkpointToLoad is set before the stage is stored, since storing copies it if the
            // element type is a struct.
            stage.GetField("checkpointToLoad").SetValue(s, checkpoints[i]);
            stages.SetValue(s, i);
        }
        field.SetValue(menu, stages);
    }

    static void Credits()
    {
        Root("Main Camera", typeof(Camera), typeof(VHSPostProcessEffect));
        GameObject credits = Root("Credits", typeof(_Credits));
        // what _Credits fades in, turns on or makes clickable later starts hidden (Start, FadeoutCredits_IE, Showcase)
        foreach (string group in new[] { "creditsGroup", "resultsGroup" })
            SceneStandIn.Child(credits, group, typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
        foreach (string text in new[] { "_buttonTextTest", "_buttonTextTestEnd" })
            SceneStandIn.Child(credits, text, typeof(Text)).GetComponent<Text>().color = Color.clear;
        foreach (string button in new[] { "_buttonTest", "_buttonTest2" })
            SceneStandIn.Child(credits, button, typeof(Button)).GetComponent<Button>().interactable = false;
        foreach (string arrow in new[] { "ArrowLeft", "ArrowRight" })
            SceneStandIn.Child(credits, arrow, typeof(Button)).SetActive(false);
        Root("EventSystem", typeof(EventSystem));
    }

    // the objects every VHS scene shares, then the scene's own script
    static void Story(Type scene)
    {
        Root("Main Camera", typeof(Camera), typeof(VHSeffect), typeof(VHSPostProcessEffect), typeof(GammaCorrectionEffect));
        GameObject gui = Root("GUI", typeof(GUIsystem));
        SceneStandIn.Child(gui, "_movieOverlay", typeof(UnityEngine.Video.VideoPlayer), typeof(RawImage));
        // the QTE prefab: one image a direction, each off until its QTE turns it on (QTE.cs:103)
        GameObject prefab = SceneStandIn.Child(Root("QTE", typeof(QTE)), "_qtePrefab", typeof(Canvas));
        foreach (string direction in new[] { "QTE_Up", "QTE_Down", "QTE_Left", "QTE_Right" })
            SceneStandIn.Child(prefab, direction, typeof(Image)).GetComponent<Image>().enabled = false;
        Root("Canvas", typeof(Canvas), typeof(DecisionManager));
        // the two options' texts, clear until the pointer is over their button (DecisionManager.cs:233)
        GameObject decision = Root("DECISION_OBJ");
        foreach (string text in new[] { "Text0", "Text1" })
            SceneStandIn.Child(decision, text, typeof(Text)).GetComponent<Text>().color = Color.clear;
        // the pause menu's words, off until it opens (PauseMenu.cs:58-75)
        GameObject blueScreen = SceneStandIn.Child(Root("PauseMenu", typeof(PauseMenu)), "_blueScreen", typeof(RawImage));
        string[] words = { "_text", "PAUSE MENU", "selecatable0", "continue", "selecatable1", "main menu", "selecatable2", "exit" };
        for (int i = 0; i < words.Length; i += 2)
        {
            Text text = SceneStandIn.Child(blueScreen, words[i], typeof(Text)).GetComponent<Text>();
            text.enabled = false;
            text.text = words[i + 1];
        }
        Root("EventSystem", typeof(EventSystem));
        // A scene has the hidden button only if its type declares a public field
        // _achievementButton; GetField without flags looks only at public members.
        bool hiddenButton = scene.GetField("_achievementButton") != null;
        // These four must match the cases PointAndClick handles. Places looks up the
        // InteractiveScene object made here.
        bool interactive = new[] { typeof(Scene2), typeof(Scene3), typeof(Scene8), typeof(Scene11) }.Contains(scene);
        if (interactive)
            Root("InteractiveScene", typeof(InteractiveScene), typeof(Interactable_Mouse));
        // Both the hidden button and the point-and-click hotspots are found with the cursor, so
        // either one needs the cursor canvas.
        if (hiddenButton || interactive)
        {
            GameObject cursorCanvas = Root("CursorCanvas", typeof(Canvas));
            SceneStandIn.Child(cursorCanvas, "Cursor", typeof(CursorTest));
            // the cursor moves in screen pixels over the view the places pan in, 16 x 9 world units
            // (Interactable_Mouse.cs: a place pans 4 each way across and, on a 16:9 screen, 0.75 up and down)
            cursorCanvas.transform.localScale = Vector3.one * 16f / Screen.width;
        }
        // The root is named after the scene type, and PointAndClick switches on that name.
        GameObject story = Root(scene.Name, scene);
        // the achievement button hidden in the frame, found with the cursor while paused at its moment
        if (hiddenButton)
            SceneStandIn.Child(SceneStandIn.Child(story, "Frame", typeof(CanvasGroup)), "_achievementButton",
                typeof(Button), typeof(Interaction_AchievementForGamepad)).GetComponent<Button>().interactable = false;
        PointAndClick(story);
    }

    // the point-and-click scenes' places and hotspots, as their scripts use them
    static void PointAndClick(GameObject story)
    {
        GameObject[] places;
        switch (story.name)
        {
            case "Scene2":
                // the camera search: the camera is a place away (Scene2.cs:126, Interactable_Pickup)
                places = Places(-1, 0);
                Hotspot<Interactable_Examine>(places[0], "examine", 0);
                Hotspot<Interactable_GoTo>(places[0], "goTo1", 1).goTo = 1;
                Hotspot<Interactable_Pickup>(places[1], "camera", 2, true);
                Aliens(places[0], 6, 7);
                Aliens(places[1], 7);
                break;
            case "Scene3":
                // the gun check's two panels (Scene3.cs:145-161), then the places that the go-tos' goTo
                // 1 (2 the second time) and 3 lead to (Interactable_GoToScene3.cs)
                GameObject first = Panel(story, "_interactionFirst"), second = Panel(story, "_interactionSecond");
                Hotspot<Interactable_Scene3Event>(first, "safety", 0, false, 1)._eventTo = Interactable_Scene3Event.Event.SAFETY_TOGGLE;
                Hotspot<Interactable_Scene3Event>(first, "flip", 1, false, 1)._eventTo = Interactable_Scene3Event.Event.FLIP;
                Hotspot<Interactable_Scene3Event>(second, "magazine", 0, false, 1)._eventTo = Interactable_Scene3Event.Event.MAGAZINE;
                Hotspot<Interactable_Scene3Event>(second, "test", 1, false, 1)._eventTo = Interactable_Scene3Event.Event.TEST;
                // Places 1 to 3 back out to place 0.
                places = Places(-1, 0, 0, 0);
                Hotspot<Interactable_Pickup2>(places[0], "binoculars", 0, true);
                Hotspot<Interactable_GoToScene3>(places[0], "mansion", 1).goTo = 1;
                Hotspot<Interactable_GoToScene3>(places[0], "camp", 2).goTo = 3;
                Hotspot<Interactable_ExamineHelicopter>(places[2], "helicopter", 0);
                Hotspot<Interactable_End>(places[2], "escape", 1, true);
                foreach (GameObject place in places)
                    Aliens(place, 7);
                break;
            case "Scene8":
                places = Places(-1);
                Hotspot<Interactable_End2>(places[0], "hide", 0, true);
                Aliens(places[0], 6, 7);
                break;
            case "Scene11":
                // the items turn up at _scene[0] (bullets) or _scene[3] (supplies) (Scene11.cs:132-173)
                places = Places(-1, -1, -1, -1);
                Scene11 scene11 = story.GetComponent<Scene11>();
                // Slots within a place must not overlap. On place 3 the cans take 0 to 2, the
                // bottles 3 and 4, the bandage 5 and the alien 7.
                scene11._ammo = Items(places[0], "ammo", 4, 0);
                scene11._cans = Items(places[3], "can", 3, 0);
                scene11._bottles = Items(places[3], "bottle", 2, 3);
                scene11._bandages = Items(places[3], "bandage", 1, 5);
                Aliens(places[0], 7);
                Aliens(places[3], 7);
                break;
        }
    }

    // InteractiveScene._scene: images faded out until the scene shows one; backout leads to returnScene.
    // Interactable_Mouse is off until the first place shows (Scene2.cs:172)
    static GameObject[] Places(params int[] returnScene)
    {
        // Find sees only active objects. This runs only for the four interactive scenes, after
        // Story has made the InteractiveScene root.
        GameObject root = GameObject.Find("InteractiveScene");
        root.GetComponent<Interactable_Mouse>().enabled = false;
        var places = new GameObject[returnScene.Length];
        var scenes = new InteractiveScene.Scene[returnScene.Length];
        for (int i = 0; i < places.Length; i++)
        {
            places[i] = Panel(root, "place" + i);
            scenes[i] = new InteractiveScene.Scene { _img = places[i].GetComponent<Image>(), returnScene = returnScene[i] };
        }
        root.GetComponent<InteractiveScene>()._scene = scenes;
        return places;
    }

    static GameObject Panel(GameObject parent, string name)
    {
        GameObject panel = SceneStandIn.Child(parent, name, typeof(Image), typeof(CanvasGroup));
        panel.GetComponent<CanvasGroup>().alpha = 0;
        return panel;
    }

    // a hotspot: Button, Image, its script, and the label `_image/_textStuff` (InteractiveEvent.cs:31) worded
    // with its name; an item sits in a parent of its own, which its script fades and drops. Slots: 2 rows of
    // 4 over the view, as far apart as Interaction_ForGamepad's reach (sizeDelta x 0.025 each way) needs
    static T Hotspot<T>(GameObject parent, string name, int slot, bool item = false, float zoom = 1.5f) where T : InteractiveEvent
    {
        // An item gets its own parent, and the slot position goes on that parent; otherwise it
        // goes on the button.
        GameObject spot = item ? SceneStandIn.Child(parent, name + "_item", typeof(Image)) : null;
        GameObject button = SceneStandIn.Child(spot ?? parent, name, typeof(Image), typeof(Button), typeof(T));
        (spot ?? button).transform.localPosition = new Vector3(-2.7f + 1.8f * (slot % 4), 0.9f - 1.8f * (slot / 4), 0) / zoom;
        ((RectTransform)button.transform).sizeDelta = new Vector2(30, 30);
        GameObject label = SceneStandIn.Child(button, "_image", typeof(Image));
        SceneStandIn.Child(label, "_textStuff", typeof(Text), typeof(Outline)).GetComponent<Text>().text = name;
        // an examine hotspot's two lines a language, shown in turn (Interactable_Examine.cs), worded with its name
        if (button.GetComponent<T>() is Interactable_Examine examine)
        {
            examine.Text = new[] { "The " + name + ".", "Just the " + name + ", nothing more." };
            examine.Text_polish = new[] { "To " + name + ".", "Tylko " + name + ", nic więcej." };
        }
        return button.GetComponent<T>();
    }

    // the aliens of INVASION (12 with Scene7's), each counted when clicked, then gone (Interactable_Alien.cs)
    static void Aliens(GameObject place, params int[] slots)
    {
        foreach (int slot in slots)
            Hotspot<Interactable_Alien>(place, "alien", slot);
    }

    // items that the scene turns up when it calls for them, each under an inactive parent (Scene11.cs:138)
    static Interactable_Pickup3[] Items(GameObject place, string name, int count, int slot)
    {
        var items = new Interactable_Pickup3[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Hotspot<Interactable_Pickup3>(place, name + i, slot + i, true);
            // transform.parent is the item's own parent because item is true, so the place itself
            // stays active.
            items[i].transform.parent.gameObject.SetActive(false);
        }
        return items;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        BuildSettings.Register();
        // Index 0 is the boot scene.
        SceneManager.Load(0);
        string line;
        // Stops at the end of input or when the game asks to quit. Either way, PlayerPrefs are
        // saved afterwards.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Step(line);
        PlayerPrefs.Save();
    }

    // one line of input: keys held for a frame, `wait N [keys]`, or `click Name`
    public static void Step(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing and take no frame.
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        if (words[0] == "click")
        {
            // the mouse clicks the on-screen button of that name, if it is shown and takes clicks: the first such one
            foreach (Button button in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
                if (button.name == words[1] && button.interactable && (button.targetGraphic == null || button.targetGraphic.isActiveAndEnabled)
                    && (button.GetComponentInParent<CanvasGroup>() == null || button.GetComponentInParent<CanvasGroup>().interactable))
                {
                    button.onClick.Invoke();
                    break;
                }
            // The rest of the line is dropped. The click then also holds Mouse0 for a frame, so
            // scripts reading the mouse button see it too.
            words = new[] { "Mouse0" };
        }
        if (words[0] == "focus")
        {
            // the window loses or gets back the focus
            Engine.SetFocus(words[1] == "on");
            Engine.Tick();
            return;
        }
        bool wait = words[0] == "wait";
        // For wait, the first two words are "wait" and the time. Key names parse ignoring case,
        // and an unknown name throws.
        KeyCode[] keys = words.Skip(wait ? 2 : 0).Select(w => (KeyCode)Enum.Parse(typeof(KeyCode), w, true)).ToArray();
        Input.Hold(keys);
        if (wait)
            Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
        else
            Engine.Tick();
        // Releasing and ticking once more ends every step with a frame of no keys held, so the
        // same key on the next line is a fresh press.
        Input.Hold();
        Engine.Tick();
    }
}
