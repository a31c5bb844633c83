// The start (the host's part): makes what the start scene holds, runs the engine stand-in's frame loop at about 60 frames a second,
// and reads typed commands between frames:
//   tap PATH | drag PATH DX DY | type PATH TEXT (an input field; a slider: its value) | key NAME | show [PATH] | wait SECONDS | quit
// Usage: dotnet Player.dll [DATA_DIR]   (DATA_DIR, else $PLAYER_DATA, else <output>/PersistentData: Application.persistentDataPath)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Player
{
    const double FrameSeconds = 1.0 / 60;
    // the start scene's manager components whose Instance the code reads: on Main beside __Game__, and each on its own object
    static readonly string[] MainComponents = { "AudioManager" };
    static readonly string[] Managers = { "_Scheduler", "_TouchBlockLayer", "_NetworkLoading", "_JDSocketManager", "_JDHttp", "_LoadingProfiler", "_LoginBg", "ActBottomLayer", "_StartAnimationIntroVideo", "CityController" };

    static void Main(string[] args)
    {
        var output = AppContext.BaseDirectory;
        Application.streamingAssetsPath = Path.Combine(output, "StreamingAssets");
        Application.persistentDataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(output, "PersistentData");
        Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "Cache");
        Directory.CreateDirectory(Application.temporaryCachePath);
        SceneManager.hostBuildScene = name => { if (name == "Login") BuildStartScene(); else BuildGameScene(name); };
        BuildStartScene();

        var commands = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.CompleteAdding(); }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        long framesLeft = 0; // wait: counted in frames, so a slow frame loop (a loaded machine) still gives the game its frames
        while (!EngineLoop.QuitRequested)
        {
            Frame(ref next, clock);
            if (framesLeft-- > 0) continue;
            if (!commands.TryTake(out var command)) { if (commands.IsCompleted) break; continue; }
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            var path = command.Trim().Substring(parts[0].Length).Trim(); // tap and show: the rest of the line (a name may hold a space)
            var drag = System.Text.RegularExpressions.Regex.Match(path, @"^(.+) (\S+) (\S+)$"); // drag: the path, then dx and dy
            // a player taps, drags or types into what the screen shows: the game gets up to 10 s of frames to show it
            var target = parts[0] == "tap" ? path : parts[0] == "drag" ? drag.Groups[1].Value : parts[0] == "type" && parts.Length > 1 ? parts[1] : null;
            var seconds = double.TryParse(path, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var given) ? given : -1;
            if (parts[0] == "wait" && seconds < 0) target = path; // wait PATH: until that object shows (a short-lived hint)
            for (var frames = 0; target != null && !Shown(target) && frames < 10 / FrameSeconds && !EngineLoop.QuitRequested; frames++)
                Frame(ref next, clock);
            try
            {
                switch (parts[0])
                {
                    case "tap": var pressed = Press(Find(path)); Frame(ref next, clock); Release(pressed); break; // a finger stays down for a frame
                    case "drag": // the finger pressed where the object is shown, moved by dx,dy screen pixels over 5 frames, lifted
                        var held = Press(Find(target));
                        var step = new Vector3(float.Parse(drag.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(drag.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture)) / 5;
                        for (int i = 0; i < 5; i++) { Frame(ref next, clock); Input.mousePosition += step; }
                        Frame(ref next, clock); Input.ReleaseMouse(); ExecuteEvents.ExecuteHierarchy(held, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler); break;
                    case "type": Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                    case "key": Input.PressKey(parts[1]); break;
                    case "show": Show(path.Length > 0 ? Find(path).transform : null); break;
                    case "wait": if (seconds < 0) continue; framesLeft = (long)(seconds / FrameSeconds); break; // wait PATH: the next command in the frame it showed
                    case "quit": Application.Quit(); break;
                    default: Console.WriteLine($"unknown command: {parts[0]}"); break;
                }
            }
            catch (Exception e) { Console.WriteLine($"{parts[0]} failed: {e.Message}"); }
            for (int i = 0; i < 3 && !EngineLoop.QuitRequested; i++) Frame(ref next, clock);
        }
        Application.Quit();
    }

    static void Frame(ref double next, Stopwatch clock)
    {
        var wait = next - clock.Elapsed.TotalSeconds;
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        next = Math.Max(next + FrameSeconds, clock.Elapsed.TotalSeconds);
        EngineLoop.Frame();
    }

    /// <summary>The start scene: a root Main with __Game__ (its serialized fields set as the scene sets them) and the managers.
    /// The scene is art that is not shipped, so its objects are blank placeholders.</summary>
    static void BuildStartScene()
    {
        var app = typeof(__Game__).Assembly;
        GameObject.CreatePlaceholder("EventSystem").AddComponent<EventSystem>();
        foreach (var name in Managers)
        {
            var type = app.GetType(name);
            if (type == null) continue;
            var go = GameObject.CreatePlaceholder(name);
            go.SetActive(false);
            go.AddComponent(type);
            go.SetActive(true);
        }
        var main = GameObject.CreatePlaceholder("Main");
        main.SetActive(false);
        foreach (var name in MainComponents) if (app.GetType(name) is Type type) main.AddComponent(type);
        var game = main.AddComponent<__Game__>();
        var appMode = typeof(__Game__).GetField("_appmode", BindingFlags.Instance | BindingFlags.NonPublic);
        appMode.SetValue(game, Enum.Parse(appMode.FieldType, "HybridHotFix"));
        main.SetActive(true);
    }

    /// <summary>A game scene: its root; the city, the dead star and the world map also hold their main camera (tagged so); the city and the dead star a slot per building place, named with the place's
    /// last three digits (the building managers read the place from the name), each a blank placeholder.</summary>
    static void BuildGameScene(string name)
    {
        var root = GameObject.CreatePlaceholder(name).transform;
        if (name != "City" && name != "World" && name != "DeadStar") return;
        // the scene's main camera (Camera.main): the city's (and the dead star's), that the buildings' menus sit by; the world map's, that _World hands WorldConfig and a tap's ray starts from
        var camera = root.Find(name != "World" ? "CameraRoot/MainCamera" : "CameraRoot/CameraAnchor/Camera_main").gameObject;
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        if (name == "World")
        {
            // the world's rig: the map lies 100 back on z (WorldTouchHandler reads a ray's hit at z + 100), the camera 150 over the anchor
            // that _World moves to the map's place, looking down on the map's plane (y 0)
            root.position = new Vector3(0, 0, -100);
            camera.transform.localPosition = new Vector3(0, 150, 0);
            camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
        if (name == "DeadStar") foreach (var place in DeadStarSlots) GameObject.CreatePlaceholder($"Building_{place:D3}", root.Find("Scene/MainBuildings"));
        if (name != "City") return;
        foreach (var (group, places) in CitySlots)
            foreach (var place in places) GameObject.CreatePlaceholder($"Building_{place:D3}", root.Find(group));
    }

    static readonly int[] DeadStarSlots = { 6, 8, 40 }; // the dead star's places (3006, ...): its building manager adds the base's thousands
    static readonly (string, int[])[] CitySlots = {
        ("Scene/MainBuildings", new[] { 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 20, 21, 26, 28, 30, 45, 46, 50, 51 }),
        ("Scene/MetalFields", new[] { 101, 102 }), ("Scene/CrystalFields", new[] { 201 }), ("Scene/EnergyFields", new[] { 301 }) };

    static Transform[] Roots() => Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.parent == null);

    /// <summary>The active object at a path from a root ("Main/a/b", "List/Item[2]" for the third of that name); unlike Transform.Find it makes no placeholder.</summary>
    static GameObject Find(string path)
    {
        var names = path.Trim('/').Split('/');
        var t = Array.Find(Roots(), r => r.name == names[0]);
        for (int i = 1; t != null && i < names.Length; i++)
        {
            Transform next = null;
            var m = System.Text.RegularExpressions.Regex.Match(names[i], @"^(.+)\[(\d+)\]$"); // name[K]: the K-th (from 0) shown one of that name
            var (name, index) = m.Success ? (m.Groups[1].Value, int.Parse(m.Groups[2].Value)) : (names[i], 0);
            foreach (Transform c in t) if (c.name == name && c.gameObject.activeInHierarchy && index-- == 0) { next = c; break; }
            t = next;
        }
        return t != null ? t.gameObject : throw new ArgumentException($"no active object {path}");
    }

    static bool Shown(string path)
    {
        try { return Find(path) != null; }
        catch (ArgumentException) { return false; }
    }

    static GameObject Press(GameObject go)
    {
        Input.PressMouse(go); // the engine's mouse: the left button down on the next frame
        ExecuteEvents.ExecuteHierarchy(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        return go;
    }

    static void Release(GameObject go)
    {
        Input.ReleaseMouse();
        var data = new PointerEventData(EventSystem.current);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver); // a model in the scene: the engine's mouse messages
        go.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
    }

    static void Type(GameObject go, string text)
    {
        if (go.GetComponents<Slider>() is [var slider]) // a slider: dragged to that value
        {
            slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            return;
        }
        var field = go.GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(field.text);
    }

    static void Show(Transform root)
    {
        if (root != null) Print(root, 0);
        else foreach (var r in Roots()) Print(r, 0);
    }

    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var texts = t.GetComponents<Text>();
        Console.WriteLine(new string(' ', depth * 2) + t.name + (texts.Length > 0 ? $": \"{texts[0].text}\"" : ""));
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }
}
