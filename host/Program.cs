// The start: does the Unity player's part on the stand-in engine. The build list (build index -> the
// scene's root objects and their components, ../shared/jobs.md sections 1 and 3), then it loads build
// index 0 and steps frames. Each line of standard input is keys held for one frame (e.g. `Return`,
// `DownArrow LeftShift`), `wait 2.5` to run 2.5 simulated seconds, or `wait 7 Delete` to hold keys that
// long. At the end of input it quits, saving PlayerPrefs.
using System;
using System.Linq;
using FinalFantasyMinigame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class BuildSettings
{
    public static void Register()
    {
        SceneManager.BuildList[0] = Boot;
        SceneManager.BuildList[1] = Menu;
        SceneManager.BuildList[2] = Credits;
        Type[] story = { typeof(Scene1), typeof(Scene2), typeof(Scene3), typeof(Scene4), typeof(Scene5), typeof(Scene6),
            typeof(Scene7), typeof(Scene8), typeof(Scene9), typeof(Scene10), typeof(Scene11), typeof(Scene12_prisoned) };
        for (int i = 0; i < story.Length; i++)
        {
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
        SceneStandIn.Length<_Credits>("_resultImages", 9);
        SceneStandIn.Length<_Credits>("_statics", 9);
        SceneStandIn.Length<_Credits>("_imagesForDecisions", 21);
        SceneStandIn.Length<_Credits>("arrowConsoleText", 2);
        SceneStandIn.Length<_Credits>("consoleSprites", 3);
        SceneStandIn.Length<Yugoslavia3D.Player>("healthSprite", 24);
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
        Root("Camera", typeof(Camera), typeof(GammaCorrectionEffect), typeof(VHSPostProcessEffect), typeof(VHSeffect), typeof(MainMenu));
        GameObject canvas = Root("MenuCANVAS", typeof(Canvas));
        GameObject achievements = SceneStandIn.Child(canvas, "extraPanel_Achievements");
        for (int i = 0; i < 30; i++)
            SceneStandIn.Child(achievements, "ach" + i.ToString("00"), typeof(RawImage), typeof(Achievement_Data));
        GameObject photos = Root("PhotoData");
        for (int i = 0; i < 3; i++)
            SceneStandIn.Child(photos, "photo" + i, typeof(Photo_Data));
        Root("FOOT", typeof(GUIsystem));
        Root("ImageShow", typeof(ShowcaseOperator));
        Root("Trailer", typeof(Scene_Trailer));
        Root("EventSystem", typeof(EventSystem));
    }

    static void Credits()
    {
        Root("Main Camera", typeof(Camera), typeof(VHSPostProcessEffect));
        Root("Credits", typeof(_Credits));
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
        Root("PauseMenu", typeof(PauseMenu));
        Root("EventSystem", typeof(EventSystem));
        if (new[] { typeof(Scene2), typeof(Scene3), typeof(Scene8), typeof(Scene11) }.Contains(scene))
        {
            Root("InteractiveScene", typeof(InteractiveScene), typeof(Interactable_Mouse));
            GameObject cursorCanvas = Root("CursorCanvas", typeof(Canvas));
            SceneStandIn.Child(cursorCanvas, "Cursor", typeof(CursorTest));
        }
        Root(scene.Name, scene);
    }

    static void FinalFantasy()
    {
        Root("Main Camera", typeof(Camera), typeof(Assets.Pixelation.Scripts.Chunky), typeof(JetFistGames.RetroTVFX.CRTEffect));
        GameObject battle = Root("FF", typeof(FF_Game), typeof(FF_BattleSystem), typeof(CanvasGroup));
        // the battle screen shows when a battle starts (FF_BattleSystem.cs:173)
        battle.GetComponent<CanvasGroup>().alpha = 0;
        // a party row's texts, by index: name, HP, "/", max HP, MP (FF_BattleSystem.cs:132-133)
        for (int i = 0; i < 3; i++)
        {
            GameObject row = SceneStandIn.Child(battle.transform.Find("_Windows/_PARTYWindow").gameObject, "Char" + i);
            foreach (string text in new[] { "name", "HP", "slash", "HPMax", "MP" })
                SceneStandIn.Child(row, text, typeof(Text));
        }
        // the item window's six entries, each with its amount as a child (FF_BattleSystem.cs:469)
        for (int i = 0; i < 6; i++)
            SceneStandIn.Child(SceneStandIn.Child(battle.transform.Find("_Windows/_ITEMWindow").gameObject, "selectableItems" + i, typeof(Text)), "amount", typeof(Text));
        GameObject menu = Root("FF_MenuCanvas", typeof(Canvas), typeof(FF_MainMenu));
        // each hero's three job pictures, shown while picking a job (FF_MainMenu.cs:233-243)
        for (int i = 0; i < 3; i++)
        {
            GameObject jobs = SceneStandIn.Child(SceneStandIn.Child(menu, "_Character" + i), "AvailableJobs", typeof(CanvasGroup));
            jobs.GetComponent<CanvasGroup>().alpha = 0;
            for (int j = 0; j < 3; j++)
                SceneStandIn.Child(jobs, "job" + j, typeof(RawImage));
        }
        Root("EventSystem", typeof(EventSystem));
    }

    static void Yugoslavia()
    {
        Root("Main Camera", typeof(Camera));
        Root("Player", typeof(CharacterController), typeof(Yugoslavia3D.Player));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        BuildSettings.Register();
        SceneManager.Load(0);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Step(line);
        PlayerPrefs.Save();
    }

    // one line of input: keys held for a frame, or `wait N [keys]`
    public static void Step(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        bool wait = words[0] == "wait";
        KeyCode[] keys = words.Skip(wait ? 2 : 0).Select(w => (KeyCode)Enum.Parse(typeof(KeyCode), w, true)).ToArray();
        Input.Hold(keys);
        if (wait)
            Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
        else
            Engine.Tick();
        Input.Hold();
        Engine.Tick();
    }
}
