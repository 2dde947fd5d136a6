// The start: a console host that plays Unity's part for the game. It builds the objects of the two
// scenes and wires their fields the way the editor would, turns each command into one tap on a
// button, runs the frames that follow and prints the screen's texts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the current scene's root objects in roots and drives the stub engine. The constructor
/// resets the scripts' static state and loads Splash, which reaches Load through
/// SceneManager.sceneLoader. Do then turns one command into a tap plus the frames after it, and
/// Screen reads the result back from the same roots.
/// </summary>
public class Host
{
    /// <summary>
    /// Holds only the roots that Root made for the scene being built. Load clears it on every scene
    /// load, so Find, Get and Screen never see the scene before.
    /// </summary>
    public List<GameObject> roots = new List<GameObject>();

    public Host(string folder, bool android = false)
    {
        // A new run of the app: the scripts' static fields start empty.
        foreach (FieldInfo f in typeof(GameManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        // A relative folder is resolved against the current directory, and CreateDirectory does
        // nothing when the folder already exists.
        folder = Path.GetFullPath(folder);
        Directory.CreateDirectory(folder);
        // For a folder run under /tmp, these become /tmp/run/Assets and /tmp/run/files.
        Application.dataPath = folder + "/Assets";
        Application.persistentDataPath = folder + "/files";
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        // quitCalled is static, so without this reset a Host made after one that quit would end at
        // once.
        Application.quitCalled = false;
        // The loader must be in place before LoadScene, which calls it straight away.
        SceneManager.sceneLoader = Load;
        SceneManager.LoadScene("Splash");
    }

    /// <summary>
    /// "Splash" gets only the splash script, and every other name builds the game scene.
    /// </summary>
    void Load(string scene)
    {
        // Engine.Unload has already marked the old scene's script objects destroyed, and clearing
        // roots puts them out of Find's reach.
        roots.Clear();
        if (scene == "Splash")
        {
            GameObject splash = Root("Splash");
            splash.AddComponent<Splash>();
            // The splash script gets no wiring, so it goes on at once and its Awake and OnEnable
            // run here.
            splash.SetActive(true);
            return;
        }
        // GameManager, XMLtoBinary, SaveDataToBinary, Sound and UnityAdsHelper share one object,
        // which is why the sound and ad commands fetch their scripts by the path "GameManager".
        GameObject gmObj = Root("GameManager");
        var gm = gmObj.AddComponent<GameManager>();
        gm.XB = gmObj.AddComponent<XMLtoBinary>();
        gm.SDB = gmObj.AddComponent<SaveDataToBinary>();
        var sound = gmObj.AddComponent<Sound>();
        var ads = gmObj.AddComponent<UnityAdsHelper>();
        // The XML comes from the Data folder beside the built program, not from the run folder,
        // and a missing file throws here.
        string data = Path.Combine(AppContext.BaseDirectory, "Data");
        gm.XB.GameData = new TextAsset(File.ReadAllText(Path.Combine(data, "GameData.xml")));
        gm.SDB.XB = gm.XB;
        gm.SDB.xmlSaveData = new TextAsset(File.ReadAllText(Path.Combine(data, "SaveData.xml")));
        gm.QuitMsgPopup = Child(gmObj, "QuitMsgPopup", false);
        gm.QuitMsgText = Child(gm.QuitMsgPopup, "QuitMsgText", true).AddComponent<Text>();

        var start = Root("StartPage").AddComponent<StartPage>();
        start.SD = sound;
        Root("Notice").AddComponent<Notice>();

        GameObject selectObj = Root("SelectPage");
        var select = selectObj.AddComponent<SelectPage>();
        select.ScrollViewport = Child(selectObj, "ScrollViewport", true);
        select.ScrollViewport.AddComponent<HorizontalLayoutGroup>().spacing = 40;
        ((RectTransform)select.ScrollViewport.transform).sizeDelta = new Vector2(1480, 1000);
        // The templates are children of the page, not of ScrollViewport, so the level command
        // never counts them. Only the locked and coming-soon templates get a button that can't be
        // tapped.
        select.CompleteLevelSlot = Slot(selectObj, "CompleteLevelSlot", true);
        select.CurrentLevelSlot = Slot(selectObj, "CurrentLevelSlot", true);
        select.LockedLevelSlot = Slot(selectObj, "LockedLevelSlot", false);
        select.CommingSoonLevelSlot = Slot(selectObj, "CommingSoonLevelSlot", false);

        GameObject inGameObj = Root("InGamePage");
        var inGame = inGameObj.AddComponent<InGamePage>();
        inGame.ResultPage = Child(inGameObj, "ResultPage", false);
        var result = inGame.ResultPage.AddComponent<ResultPage>();
        result.IGP = inGame;
        result.ShareOnSNSName = "Facebook";
        inGame.ADSsam = Child(inGameObj, "ADSsam", false);
        inGame.ADSsam.AddComponent<Image>().sprite = Resources.Load<Sprite>("ADSsam");

        GameObject solutionObj = Root("SolutionPage");
        var solution = solutionObj.AddComponent<SolutionPage>();
        inGame.SolutionPage = solutionObj;
        solution.InGamePage = inGameObj;

        inGame.ChargeDiaPage = Root("ChargeDiaPage");
        var shop = inGame.ChargeDiaPage.AddComponent<InAppPurchaser>();
        // Each of the three pages gets its own Topmenu child, and all of them share the one Sound.
        shop.SelectTm = Menu(selectObj, sound);
        shop.InGameTm = Menu(inGameObj, sound);
        shop.SolutionTm = Menu(solutionObj, sound);

        ads.ADBonusView = Root("ADBonusView");
        ads.ADBonusView.AddComponent<Image>().sprite = Resources.Load<Sprite>("ADBonusView");
        // The result and solution pages hold the same LoadingPage, select page and
        // AllStageClearObj, so a change made through either page shows through the other.
        result.LoadingPage = solution.LoadingPage = Root("LoadingPage");
        result.SelectPage = solution.SelectPage = selectObj;
        result.AllStageClerObj = solution.AllStageClerObj = Root("AllStageClearObj");

        // The list is taken before wiring because Wire adds children and components to the trees
        // being walked. Components that Wire adds are not in the list, so their own fields stay
        // unwired. Wiring runs after the assignments above, so the fields set there are kept.
        foreach (MonoBehaviour b in roots.SelectMany(Tree).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
            Wire(b, gm);
        // Only these three go on, the game manager first, so its Awake and OnEnable run before the
        // others'. Each Start waits for the next frame. The other pages stay off until a command
        // switches them on.
        gmObj.SetActive(true);
        start.gameObject.SetActive(true);
        Find("Notice").SetActive(true);
    }

    // A root of the scene, off until every field is wired.
    GameObject Root(string name)
    {
        // Roots start inactive, so the later SetActive(true), after wiring, is what runs Awake and
        // OnEnable.
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        // The child is not added to roots; Find and Screen reach it through its parent's
        // transform.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A slot template, off, as the level select's prefab: a locked slot's button can't be tapped.
    static GameObject Slot(GameObject page, string name, bool tappable)
    {
        GameObject slot = Child(page, name, false);
        slot.AddComponent<LevelSlot>();
        // A new Button is interactable, so this is what locks the templates that must not be
        // tapped.
        slot.AddComponent<Button>().interactable = tappable;
        return slot;
    }

    static Topmenu Menu(GameObject page, Sound sound)
    {
        var menu = Child(page, "Topmenu", true).AddComponent<Topmenu>();
        menu.SD = sound;
        return menu;
    }

    // As the editor holds them: the game manager in every GM field, and each field still unset a child
    // object of its type named after the field (a button with an animator).
    static void Wire(MonoBehaviour b, GameManager gm)
    {
        // GetFields returns the type's own private fields and the public fields of its bases, but
        // not the private fields of base classes, so those stay unset.
        foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // As in the editor, a private field counts only with SerializeField. A field that
            // already holds a value is left alone.
            if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(b) != null) continue;
            if (f.FieldType == typeof(GameManager)) f.SetValue(b, gm);
            else if (f.FieldType == typeof(GameObject)) f.SetValue(b, Child(b.gameObject, f.Name, false));
            else if (f.FieldType == typeof(Sprite)) f.SetValue(b, Resources.Load<Sprite>(f.Name));
            else if (f.FieldType == typeof(AudioMixer)) f.SetValue(b, new AudioMixer());
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
            {
                // Any other component field gets an active child holding a new component of the
                // field's exact type. Fields of other types, such as strings, stay null.
                GameObject child = Child(b.gameObject, f.Name, true);
                f.SetValue(b, child.AddComponent(f.FieldType));
                if (f.FieldType == typeof(Button)) child.AddComponent<Animator>();
            }
        }
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        // Walks in pre-order, lazily: the object first, then each child's subtree in child order,
        // read from the transforms when enumerated.
        return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
    }

    // The object at a path of names, each found anywhere below the one before.
    public GameObject Find(string path)
    {
        // With "InGamePage/ResultPage", InGamePage is the first match in pre-order under all
        // roots, and ResultPage is then sought only below it. With duplicate names the first in
        // roots order wins, so "Topmenu" gives the select page's menu.
        IEnumerable<GameObject> found = roots.SelectMany(Tree);
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            go = found.FirstOrDefault(o => o.name == name);
            // A step with no match gives null, never a partial result.
            if (go == null) return null;
            // Skip(1) leaves out the object itself, so a path that repeats a name must find a
            // second, deeper object.
            found = Tree(go).Skip(1);
        }
        return go;
    }

    /// <summary>
    /// Gives null when the path finds nothing or the object has no T, and otherwise the first T on
    /// it.
    /// </summary>
    public T Get<T>(string path) { GameObject go = Find(path); return go == null ? default(T) : go.GetComponent<T>(); }

    // A tap reaches a script only on a page that shows, and through a button only while it is interactable.
    bool Tap(Component target, Action action, Button button = null)
    {
        // Returns true here too, so a wrong tap keeps the session going.
        if (target == null || !target.gameObject.activeInHierarchy || (button != null && !button.interactable))
        {
            Console.WriteLine("(nothing to tap)");
            return true;
        }
        // The action runs outside any frame, and Engine.Run logs any exception it throws. Settle
        // still runs the frames after.
        Engine.Run(() => { action(); return true; });
        return Settle();
    }

    // Runs frames until no coroutine waits for the next one; false once the game has quit.
    bool Settle()
    {
        // The loop always runs at least one frame, so newly activated objects get their Start. The
        // cap of 1000 frames, about 16.7 seconds at 60 a second, stops a coroutine that yields
        // null forever from hanging the host. A coroutine waiting on WaitForSeconds doesn't keep
        // the loop going; the wait command covers that.
        int frames = 0;
        do Engine.Frame(); while (Engine.waitingForNextFrame && ++frames < 1000);
        return !Application.quitCalled;
    }

    static void Switch(GameObject off, GameObject on)
    {
        // The page switched on gets OnEnable only if it wasn't already active in the hierarchy.
        off.SetActive(false);
        on.SetActive(true);
    }

    /// <summary>
    /// Only these names can be closed; any other name taps nothing.
    /// </summary>
    static readonly string[] Closable = { "Notice", "ResultPage", "ChargeDiaPage", "ADBonusView", "AllStageClearObj", "LoadingPage" };

    // Does what the command's button does; false when the session ends.
    public bool Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        string arg = w.Length > 1 ? w[1] : "";
        // These are looked up anew for each command because a scene load replaces every object; in
        // the Splash scene all of them are null.
        var inGame = Get<InGamePage>("InGamePage");
        var solution = Get<SolutionPage>("SolutionPage");
        var result = Get<ResultPage>("ResultPage");
        var select = Get<SelectPage>("SelectPage");
        var shop = Get<InAppPurchaser>("ChargeDiaPage");
        // Before the game scene exists, only start, wait, escape and quit do anything.
        if (inGame == null && w[0] != "start" && w[0] != "wait" && w[0] != "escape" && w[0] != "quit") return Tap(null, null);
        switch (w[0])
        {
            case "start": return Tap(Get<Splash>("Splash"), () => Get<Splash>("Splash").LoadSceneGame());
            case "play": return Tap(Get<StartPage>("StartPage"), () => Switch(Find("StartPage"), select.gameObject));
            case "sound": return Tap(Get<Sound>("GameManager"), () => Get<Sound>("GameManager").SoundSwap());
            // "close Notice" turns the notice off if it is showing, while "close SelectPage" taps
            // nothing because the name isn't in the list.
            case "close": return Tap(Array.IndexOf(Closable, arg) < 0 ? null : Get<Transform>(arg), () => Find(arg).SetActive(false));
            case "page":
                // Any argument but "next", an empty one included, goes back a page.
                return arg == "next" ? Tap(select, select.NextPage, select.nextPageButton) : Tap(select, select.PrevPage, select.prevPageButton);
            case "level":
                // Slots are counted in pre-order below ScrollViewport, starting from 1, so "level
                // 2" picks the second LevelSlot there. "level 0" or a non-number gives index -1,
                // and ElementAtOrDefault then gives null.
                LevelSlot slot = Tree(select.ScrollViewport).Select(o => o.GetComponent<LevelSlot>()).Where(s => s != null).ElementAtOrDefault(int.TryParse(arg, out int n) ? n - 1 : -1);
                if (slot == null) return Tap(null, null);
                // The slot's own Button decides whether the tap lands. If LevelStart throws, the
                // switch is skipped, since both run in one action.
                return Tap(slot, () => { slot.LevelStart(); Switch(select.gameObject, inGame.gameObject); }, slot.GetComponent<Button>());
            case "menu":
                // The tap lands on the game page when it shows and on the solution page otherwise.
                // Either way both pages turn off and the select page comes on.
                return Tap(inGame.gameObject.activeInHierarchy ? (Component)inGame : solution, () => { inGame.gameObject.SetActive(false); Switch(solution.gameObject, select.gameObject); });
            case "panel":
                return arg == "next" ? Tap(inGame, inGame.SetMainPageNext, inGame.NextButtn) : Tap(inGame, inGame.SetMainPagePrev, inGame.PrevButtn);
            case "key": return Tap(inGame, () => inGame.InputPassword(arg));
            case "erase": return Tap(inGame, inGame.EraserPassword);
            case "open": return Tap(inGame, inGame.ConfirmResult, inGame.OpenButtn);
            case "solution": return Tap(inGame, inGame.GoSolution, inGame.SolutionBttn);
            case "result": return Tap(result, () => { result.GoNextLevel(); result.gameObject.SetActive(false); });
            case "share": return Tap(result, result.ShareOnSNS, result.ShareOn);
            case "hint":
                if (arg == "level") return Tap(solution, () => { solution.OnNextLevel(); solution.gameObject.SetActive(false); });
                return arg == "next" ? Tap(solution, solution.NextPage, solution.NextPageButton) : Tap(solution, solution.PrePage, solution.PrePageButton);
            // The game manager's object stays on through the whole game scene, so the shop opens
            // from any page.
            case "shop": return Tap(Get<GameManager>("GameManager"), () => Find("ChargeDiaPage").SetActive(true));
            case "buy":
                // small, medium and large name the three product ids; any other argument is passed
                // on as the id itself.
                string id = arg == "small" ? InAppPurchaser.productId1 : arg == "medium" ? InAppPurchaser.productId2 : arg == "large" ? InAppPurchaser.productId3 : arg;
                return Tap(shop, () => shop.BuyProductID(id));
            case "restore": return Tap(shop, shop.RestorePurchase);
            case "ad": return Tap(Get<UnityAdsHelper>("GameManager"), () => Get<UnityAdsHelper>("GameManager").ShowRewardedAd());
            case "escape":
                // A press of the back key lasts a few frames.
                for (int frame = 0; frame < 6; frame++) { Input.Hold(KeyCode.Escape); Engine.Frame(); }
                // Each frame's end moves held into heldBefore, so the key is held again before
                // every frame and GetKeyDown is true only in the first of the six. Settle then
                // runs the frames that follow.
                return Settle();
            case "wait":
                // An argument that isn't a number gives 0 seconds, so the loop runs no frame and
                // only Settle's run.
                double.TryParse(arg, out double seconds);
                // "wait 1" runs about 60 frames of 1/60 second each; the 1e-6 margin keeps
                // rounding in the summed time from adding one more frame.
                for (double end = Engine.time + seconds; Engine.time < end - 1e-6;) Engine.Frame();
                return Settle();
            case "quit": return false;
            default:
                Console.WriteLine("unknown command: " + line);
                return true;
        }
    }

    // Each active Text as `path: text`, each active Image's sprite, each Button that is not interactable.
    public string Screen()
    {
        var sb = new StringBuilder();
        // Roots are shown in the order they were built, and each path joins names with slashes, as
        // in "InGamePage/ResultPage".
        foreach (GameObject root in roots) Show(root, root.name, sb);
        return sb.ToString();
    }

    static void Show(GameObject go, string path, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, children included.
        if (!go.activeInHierarchy) return;
        var text = go.GetComponent<Text>();
        if (text != null && text.text != "") sb.AppendLine(path + ": " + text.text);
        var image = go.GetComponent<Image>();
        // The sprite's name is the path Resources.Load was given, which Wire makes the field's
        // name.
        if (image != null && image.sprite != null) sb.AppendLine(path + ": [" + image.sprite.name + "]");
        var button = go.GetComponent<Button>();
        if (button != null && !button.interactable) sb.AppendLine(path + ": (not interactable)");
        foreach (Transform child in go.transform) Show(child.gameObject, path + "/" + child.gameObject.name, sb);
    }
}
