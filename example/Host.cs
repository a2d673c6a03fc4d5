// The example host: does what the Unity engine does for the scripts — loads the scenes, runs the frames and feeds
// the player's presses, taps, drags and the Escape key — and shows what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The constructor calls Engine.Reset before anything else, and every other member is static and
/// works on the shared Engine, so a Host object holds no state of its own.
/// </summary>
public class Host
{
    public Host(string prefsPath)
    {
        Engine.Reset();
        // The prefs path is set before the scenes are registered and the first scene is loaded, so
        // any reading of PlayerPrefs during that first load already uses the chosen file.
        PlayerPrefs.Path = prefsPath;
        Scenes.Register();
        Engine.LoadScene(Scenes.First);
    }

    // one command a line: press NAME, tap NAME, drag DY, escape, wait SECONDS, show, quit
    public string Do(string line)
    {
        // Split with a count of 2 keeps everything after the first space as one argument, so names
        // with spaces work: "tap Stage 3" gives the command "tap" and the argument "Stage 3". A
        // blank line gives an empty first word, which the empty case handles.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // A missing target is reported, but Act still runs, so the engine steps even when
            // nothing was pressed or tapped.
            case "press": return Act(Press(arg) ? null : "nothing to press called " + arg);
            case "tap": return Act(Tap(arg) ? null : "nothing to tap called " + arg);
            // Numbers are parsed with the invariant culture, so "drag -120.5" reads the same on
            // any locale. Drag steps the engine itself, so Act is not called here.
            case "drag": if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) return "drag needs a number: drag DY"; Drag(dy); return null;
            case "escape": Input.PressKey(KeyCode.Escape); return Act(null);
            // The whole span goes to Engine.Run in one call. A number that fails to parse leaves
            // the engine untouched.
            case "wait": if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait needs a number: wait SECONDS"; Engine.Run(seconds); return null;
            case "show": return Show();
            // Only Engine.Quit is called here. The read loop in Program stops once
            // Engine.QuitRequested is true.
            case "quit": Engine.Quit(); return null;
            case "": return null;
            default: return "commands: press NAME, tap NAME, drag DY, escape, wait SECONDS, show, quit";
        }
    }

    /// <summary>
    /// Steps the engine once after an input, so the game reacts before the answer goes back. The
    /// given error, or null, is returned unchanged.
    /// </summary>
    static string Act(string error)
    {
        Engine.Step();
        return error;
    }

    /// <summary>
    /// Tries each active object with the name, in Engine.Objects order, and stops at the first one
    /// that reacts. That is a Button whose Press returns true, or else an enabled EventTrigger,
    /// whose onPress is invoked. A same-named object that does not react is skipped, so a disabled
    /// one does not hide a working one.
    /// </summary>
    static bool Press(string name)
    {
        foreach (var go in Engine.Objects.Where(g => g.name == name && g.activeInHierarchy))
        {
            if (go.GetComponent<Button>() is Button b && b.Press()) return true;
            if (go.GetComponent<EventTrigger>() is EventTrigger t && t.enabled) { t.onPress.Invoke(); return true; }
        }
        return false;
    }

    // a mouse click where the object is on the screen of the camera that shows it
    static bool Tap(string name)
    {
        // Unlike Press, only the first active object with the name is used.
        var go = Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        if (go == null) return false;
        // Objects carrying a ShopCharacter are projected through the shop's own camera; all others
        // go through the object named Main Camera.
        Camera cam = go.GetComponent<ShopCharacter>() != null ? MainShopMaster.Instance.mainCam : Engine.Find("Main Camera").GetComponent<Camera>();
        var box = go.GetComponent<BoxCollider>();
        // With a BoxCollider, the click aims at the top centre of the box: its centre raised by
        // half its height, then turned into world space. For example, centre (0,0,0) and size y 2
        // give local (0,1,0). Without a box, it aims at the object's position.
        Vector3 top = box == null ? go.transform.position : go.transform.TransformPoint(box.center + new Vector3(0, box.size.y / 2, 0));
        // Once the object exists, true is returned whether or not the click hits anything in the
        // game.
        Input.Click(cam.WorldToScreenPoint(top));
        return true;
    }

    // a finger drawn DY pixels up the screen over the map
    static void Drag(float dy)
    {
        // Only the first ScrollTouch is dragged; LINQ First throws if the sequence is empty.
        var scroll = Engine.All<ScrollTouch>().First();
        // The gesture starts at the screen centre, and one PointerEventData object is moved and
        // reused for down, every drag and up.
        var e = new PointerEventData { position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        scroll.OnPointerDown(e);
        // The distance is split into 10 equal moves, with a step after each. For example, drag 300
        // moves 30 pixels per step and ends 300 pixels above the centre.
        for (int i = 0; i < 10; i++)
        {
            e.position = new Vector2(e.position.x, e.position.y + dy / 10);
            scroll.OnDrag(e);
            Engine.Step();
        }
        // The release is sent at the final position, and one more step lets the game react to it.
        scroll.OnPointerUp(e);
        Engine.Step();
    }

    /// <summary>
    /// Removes anything between &lt; and &gt;, such as rich-text tags, and turns newlines into
    /// spaces so each text stays on one line; null becomes an empty string. For example,
    /// "&lt;b&gt;Stage&lt;/b&gt;\n3" gives "Stage 3".
    /// </summary>
    static string Plain(string text) => Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\n", " ");

    public static string Show()
    {
        // Stage and character are printed counting from 1, while keys and max are printed as
        // stored; each value is cast to int first.
        var s = new StringBuilder($"scene: {Engine.SceneName}   keys: {(int)GameManager.GoldKey}   stage: {(int)GameManager.currentRoundIndex + 1}   max: {(int)GameManager.MaxRoundIndex}   character: {(int)GameManager.CharacterIndex + 1}\n");
        var active = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        // Panels are chosen by name alone: names ending in Panel, names starting with InappPage,
        // or exactly NeedHelp.
        s.Append("panels: " + string.Join(", ", active.Where(g => g.name.EndsWith("Panel") || g.name.StartsWith("InappPage") || g.name == "NeedHelp").Select(g => g.name)) + "\n");
        // Each active object gives the text of its Text, else of its TextMesh, else the size of a
        // RawImage's Texture2D as "image WxH". Objects with none of these, with empty text, or
        // named StageMesh are left out.
        s.Append("texts: " + string.Join(" | ", active.Select(g => (g.name, g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text ?? (g.GetComponent<RawImage>()?.texture is Texture2D i ? $"image {i.width}x{i.height}" : null)))
            .Where(t => !string.IsNullOrEmpty(t.Item2) && t.Item1 != "StageMesh").Select(t => $"{t.Item1}: {Plain(t.Item2)}")) + "\n");
        // An object counts as a button when it has an enabled Button or an enabled EventTrigger,
        // the same two components that Press tries.
        s.Append("buttons: " + string.Join(", ", active.Where(g => g.GetComponent<Button>()?.enabled == true || g.GetComponent<EventTrigger>()?.enabled == true).Select(g => g.name)) + "\n");
        if (Engine.All<FPSDisplay>().Any()) s.Append("fps: " + GUI.lastLabel + "\n");
        // Each extra section needs both its manager instance and the matching scene name.
        if (MainSceneManager.Instance != null && Engine.SceneName == "Main") Map(s);
        if (StageManager.Instance != null && Engine.SceneName == "Game") Picture(s);
        return s.ToString();
    }

    // the map around the camera: # locked, c crown, @ the player
    static void Map(StringBuilder s)
    {
        var main = MainSceneManager.Instance;
        // Blocks are listed when they lie within 12 of a point 12 ahead of the camera on z. With
        // the camera at z 30, that means blocks with 30 < z < 54.
        float z = main.mainCam.transform.position.z + 12;
        s.Append($"camera z: {main.mainCam.transform.position.z:0.0}   sky: {main.currentSkyBoxMaterial.GetColor("_TopColor")}   bridges: {main.RainbowBridgeArray.Count(b => b.gameObject.activeSelf)}\nmap:");
        foreach (var b in main.blocksArray.Where(b => Math.Abs(b.transform.position.z - z) < 12))
        {
            // Stage numbers are shown from 1, with the marks placed right after the number; for
            // example, "4#@" is stage 4, locked and saved.
            s.Append($" {b.stageIndex + 1}");
            if (b.lockImage.gameObject.activeSelf) s.Append('#');
            if (b.transform.FindChild("CrownObj").gameObject.activeSelf) s.Append('c');
            if (b.stageIndex == main.savedIndex) s.Append('@');
        }
        s.Append('\n');
    }

    // the stage from above, far side first: @ player, . block, * block pumping now, E end, P save point, I ice,
    // W wall, D door, K key, > dispenser, R obstacle wing, o bullet or obstacle, C character item
    static void Picture(StringBuilder s)
    {
        var stage = StageManager.Instance.CurrentSpawnedStage;
        // Nothing is drawn until a stage has been spawned.
        if (stage == null) return;
        // Cells are keyed by rounded x and z, so each grid square holds one character. A later Put
        // overwrites an earlier one, which sets the priority: blocks, then walls, door, key,
        // dispensers, bullets, items, and the player on top.
        var cells = new Dictionary<(int, int), char>();
        void Put(Vector3 p, char c) => cells[(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.z))] = c;
        // Inactive blocks and blocks below y -1.5 are skipped. An end, save or ice type wins over
        // the pumping mark, so an end block with an enabled CheckPlayerCollider still shows E.
        foreach (var b in stage.CurrentSpawnedBlockArray.Where(b => b.gameObject.activeInHierarchy && b.transform.position.y > -1.5f))
            Put(b.transform.position, b.myType == myBlockType.endPos ? 'E' : b.myType == myBlockType.savePoint ? 'P' : b.myType == myBlockType.IceBlock ? 'I'
                : b.CheckPlayerCollider != null && b.CheckPlayerCollider.enabled ? '*' : '.');
        foreach (var t in stage.CurrentSpawnedObstableArray) Put(t.position, 'W');
        // The door is drawn only while its y is below 1.
        if (stage.currentDoor != null && stage.currentDoor.position.y < 1) Put(stage.currentDoor.position, 'D');
        if (stage.currentKeyButton != null) Put(stage.currentKeyButton.position, 'K');
        foreach (var d in stage.Dispensers) Put(d.transform.position, '>');
        // Any enabled BoxCollider on an active object in the Bullet layer is drawn. An object
        // named Wings shows R; every other one shows o.
        foreach (var w in Engine.All<BoxCollider>().Where(b => b.enabled && b.gameObject.activeInHierarchy && b.gameObject.layer == LayerMask.NameToLayer("Bullet")))
            Put(w.transform.position, w.name == "Wings" ? 'R' : 'o');
        foreach (var i in Engine.All<Item>().Where(i => i.gameObject.activeInHierarchy)) Put(i.transform.position, 'C');
        var player = PlayerController.Instance;
        // The player is left out while inactive, and shows x instead of @ when GameManager.isAlive
        // is false.
        if (player.gameObject.activeInHierarchy) Put(player.transform.position, GameManager.isAlive ? '@' : 'x');
        // The grid spans only the cells that were drawn, so its width and height follow what is on
        // the stage.
        int minX = cells.Keys.Min(k => k.Item1), maxX = cells.Keys.Max(k => k.Item1), maxZ = cells.Keys.Max(k => k.Item2), minZ = cells.Keys.Min(k => k.Item2);
        // Rows run from the largest z down, so the far side is printed first; x grows left to
        // right, and empty cells are spaces. For example, '.' at (0,1) and '@' at (1,0) print "  .
        // " and then "   @".
        for (int z = maxZ; z >= minZ; z--)
        {
            s.Append("  ");
            for (int x = minX; x <= maxX; x++) s.Append(cells.TryGetValue((x, z), out char c) ? c : ' ');
            s.Append('\n');
        }
    }
}
