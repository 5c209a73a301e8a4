// The start: does the engine's part and no more. It builds the main menu (build index 0), the level
// (build index 1) and the TextMeshPro sample as the editor would have set them up, with blank art,
// and plays them from typed lines, one frame a line, printing what the player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

/// <summary>
/// Stands in for the editor and the player: Open registers and builds a scene, Play turns one typed
/// line into input and frames, and Status reads the result back. The scene builders wire each
/// script's inspector fields through reflection, by the exact field names the scripts declare.
/// </summary>
public static class Program
{
    /// <summary>
    /// Both the item triggers and the rope trigger go on this layer, and
    /// Interaction.collectableMask is set to 1 &lt;&lt; 6 = 64, so that mask matches exactly those
    /// objects.
    /// </summary>
    private const int collectableLayer = 6;
    /// <summary>
    /// Only Sample fills this map, keyed by object name, and it is static, so it outlives scene
    /// changes. A "type:" action for a name that has no entry throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, TMP_InputValidator> validators = new Dictionary<string, TMP_InputValidator>();

    public static void Main(string[] args)
    {
        // The scene is Sample only when the first argument is exactly "sample"; any other
        // argument, or none, opens the menu.
        Open(args.Length > 0 && args[0] == "sample" ? Sample : Menu);
        // The empty line runs one frame with no keys, so each script's Start and first updates run
        // before the first status is printed.
        Console.WriteLine(Play(""));
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Play(line));
    }

    /// <summary>Registers the scenes under their build indices and opens one.</summary>
    public static void Open(Action scene)
    {
        // These are registered again on every Open, so SceneManager.LoadScene(0) or LoadScene(1)
        // from a script always finds Menu or Level. Sample has no build index and cannot be
        // reached by loading.
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Level;
        // This clears a quit left by an earlier run, which would otherwise stop Play at once.
        Engine.quit = false;
        Engine.Open(scene);
    }

    /// <summary>
    /// One line: the keys held (KeyCode names), mouse:DX,DY, click:NAME, slider:NAME=V, pick:NAME=V,
    /// type:NAME=TEXT, and xN to run it N times. Only what shows on screen can be clicked or set.
    /// </summary>
    public static string Play(string line)
    {
        // A line with no xN runs a single frame.
        int times = 1;
        var keys = new List<KeyCode>();
        var mouse = Vector2.zero;
        var actions = new List<string>();
        // Empty entries are dropped, so repeated spaces are harmless. For example, "W LeftShift
        // mouse:3,0 x10" holds W and LeftShift and moves the mouse by (3, 0) on each of 10 frames.
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // "x10" sets the count. A bare "x" fails the parse and falls through to the key check,
            // where it is reported unknown. "x0" or a negative count runs no frame and only prints
            // the status.
            if (word[0] == 'x' && int.TryParse(word.Substring(1), out int n)) times = n;
            else if (word.StartsWith("mouse:"))
            {
                // Both numbers must be present and use "." as the decimal point; "mouse:3" throws
                // on the missing second part.
                var d = word.Substring(6).Split(',');
                mouse = new Vector2(Number(d[0]), Number(d[1]));
            }
            else if (word.Contains(':')) actions.Add(word);
            else if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key)) keys.Add(key);
            else Console.Error.WriteLine("unknown: " + word);
        }
        // The same keys are held on every repeat. Because Input compares each frame with the one
        // before, GetKeyDown fires only on the first repeat.
        for (int i = 0; i < times && !Engine.quit; i++)
        {
            // Actions are applied again before each repeated frame, so "click:Go x3" clicks three
            // times, each ahead of that frame's scripts.
            foreach (var action in actions) Act(action);
            Engine.Frame(keys, mouse);
        }
        // After a quit the scene may be half torn down, so the status is not read.
        return Engine.quit ? "quit" : Status();
    }

    private static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

    private static void Act(string action)
    {
        // The verb is everything before the first ':'. For "slider:Volume=0.25", verb is "slider"
        // and rest is "Volume=0.25".
        string verb = action.Substring(0, action.IndexOf(':')), rest = action.Substring(verb.Length + 1);
        // The name ends at the first '='; the value is what follows, with leading '=' removed.
        // This gives "Volume" and "0.25" above, and an empty value for "click:Go".
        string name = rest.Split('=')[0], value = rest.Substring(name.Length).TrimStart('=');
        // Find sees only objects active in the hierarchy, so controls on a hidden panel are
        // refused here.
        var target = GameObject.Find(name);
        if (target == null)
        {
            Console.Error.WriteLine(name + " is not on screen");
            return;
        }
        switch (verb)
        {
            // The named object must carry the matching component; otherwise GetComponent gives
            // null and the call throws.
            case "click": target.GetComponent<Button>().onClick.Invoke(); break;
            case "slider": target.GetComponent<Slider>().value = Number(value); break;
            case "pick": target.GetComponent<TMP_Dropdown>().value = int.Parse(value); break;
            case "type":
                var field = target.GetComponent<TMP_Text>();
                string text = field.text;
                // Typing always appends. The caret starts after the existing text, and each
                // character passes through the field's validator, which may change both text and
                // caret before the text is written back.
                int pos = text.Length;
                foreach (char ch in value) validators[name].Validate(ref text, ref pos, ch);
                field.text = text;
                break;
            default: Console.Error.WriteLine("unknown: " + action); break;
        }
    }

    /// <summary>Reads a field of a script, public or not, as the inspector shows it.</summary>
    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// A misspelled name makes GetField return null, and the call throws. Private fields declared
    /// on a base class are not found by this lookup.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The scene is told apart by which root object is on screen: Menu first, then Sample, and
    /// otherwise the level.
    /// </summary>
    private static string Status()
    {
        if (GameObject.Find("Menu") is GameObject menu)
        {
            var m = menu.GetComponent<StatsMenu>();
            // The indices follow the order in which Menu built the array: theme, wind, sfx.
            var sounds = Get<AudioSource[]>(m, "sounds");
            return Invariant($"menu | settings {(Get<GameObject>(m, "settingsP").activeSelf ? "shown" : "hidden")} | sens {Get<Slider>(m, "sensS").value:0.00} volume {Get<Slider>(m, "volumeS").value:0.00} | theme {sounds[0].volume:0.00} wind {sounds[1].volume:0.00} sfx {sounds[2].volume:0.00}");
        }
        if (GameObject.Find("Sample") is GameObject sample)
        {
            // Newlines in the shown text are escaped so that the status stays on one line.
            return $"sample | text \"{Get<TextMeshProUGUI>(sample.GetComponent<DropdownSample>(), "text").text.Replace("\n", "\\n")}\" | digits \"{Text("DigitField")}\" | phone \"{Text("PhoneField")}\"";
        }
        var stats = GameObject.Find("Stats").GetComponent<StatsMain>();
        var player = GameObject.Find("Player").GetComponent<Player>();
        var p = player.transform.position;
        // The HUD texts are shown in a fixed order: stick, root, flint, rope, warm, hunger.
        var hud = new[] { player.stickT, player.rootT, player.flintT, player.ropeT, player.warmT, player.hungerT }.Select(t => t.text);
        var groups = GameObject.Find("ItemsContainer").transform;
        // For each group under ItemsContainer, this counts the items that can be taken right now,
        // for example "roots 12" at the start.
        var items = Enumerable.Range(0, groups.childCount).Select(i => groups.GetChild(i))
            .Select(g => Invariant($"{g.name.ToLowerInvariant()} {Enumerable.Range(0, g.childCount).Count(i => Takeable(g.GetChild(i)))}"));
        // The script's field names become labels by dropping the trailing P, so "questP" shows as
        // "quest".
        var panels = new[] { "pauseP", "settingsP", "endP", "winP", "questP" }.Where(f => Get<GameObject>(stats, f).activeSelf).Select(f => f.TrimEnd('P'));
        return Invariant($"level {stats.gameState} | pos ({p.x:0.0}, {p.y:0.0}, {p.z:0.0}) yaw {GameObject.Find("Camera").transform.eulerAngles.y:0}{(player.GetComponent<VarInputMove>().isCrouching ? " crouched" : "")}")
            + $" | {string.Join(" ", hud)} | torch {Invariant($"{player.torch:0.0}")} {(player.torchOn ? "burning" : "out")} | {string.Join(" ", items)}"
            + $" | panels {(panels.Any() ? string.Join(" ", panels) : "none")} | cursor {(Cursor.lockState == CursorLockMode.Locked ? "locked" : "free")}";
    }

    private static string Text(string field) => GameObject.Find(field).GetComponent<TMP_Text>().text;

    /// <summary>An item that shows and can be taken; a flint's Collectable lies under its holder.</summary>
    private static bool Takeable(Transform item)
    {
        // In the Flints group the child is a FlintHolder, and the Collectable sits on its first
        // child; other groups carry it on the item itself.
        var c = item.GetComponent<Collectable>() ?? item.GetChild(0).GetComponent<Collectable>();
        return item.gameObject.activeInHierarchy && c.isCollectable;
    }

    private static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        var o = new GameObject(name);
        // Passing false keeps the local values, so the position given below is relative to the
        // parent.
        if (parent != null) o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        return o;
    }

    private static T Add<T>(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component, new() =>
        Obj(name, parent, x, y, z).AddComponent<T>();

    /// <summary>
    /// The center is offset only in y, which lifts a box so its bottom rests on the object's
    /// origin.
    /// </summary>
    private static GameObject Box(GameObject o, float sx, float sy, float sz, bool trigger = false, float centerY = 0f)
    {
        var box = o.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.center = new Vector3(0f, centerY, 0f);
        box.isTrigger = trigger;
        return o;
    }

    private static GameObject Block(string name, float x, float y, float z, float sx, float sy, float sz, string tag = "Untagged", bool trigger = false)
    {
        var o = Box(Obj(name, null, x, y, z), sx, sy, sz, trigger);
        o.tag = tag;
        return o;
    }

    /// <summary>
    /// Build index 0: the menu scene. Its buttons and sliders are wired into StatsMenu fields the
    /// way the inspector would wire them.
    /// </summary>
    public static void Menu()
    {
        var canvas = Obj("Canvas");
        var settings = Obj("SettingsPanel", canvas, active: false);
        var sounds = new[] { Add<AudioSource>("Theme"), Add<AudioSource>("Wind"), Add<AudioSource>("Sfx") };
        // Theme and wind start out playing, while the sfx source stays silent.
        sounds[0].Play();
        sounds[1].Play();
        var menu = Add<StatsMenu>("Menu");
        Set(menu, "go", Add<Button>("Go", canvas));
        Set(menu, "settings", Add<Button>("Settings", canvas));
        Set(menu, "exit", Add<Button>("Exit", canvas));
        Set(menu, "resetProgress", Add<Button>("ResetProgress", settings));
        Set(menu, "settingsP", settings);
        Set(menu, "sensS", Add<Slider>("Sensitivity", settings));
        Set(menu, "volumeS", Add<Slider>("Volume", settings));
        Set(menu, "sounds", sounds);
        // This holds three values, as many as there are entries in sounds.
        Set(menu, "_volumes", new[] { 0.8f, 0.5f, 1f });
    }

    /// <summary>
    /// The player starts at (18, 0, -3.7) facing +z, with the items around it at eye level, 0.8 m away:
    /// roots ahead, mushrooms ahead right, sticks right, flints behind, oil left, a cherry bush ahead
    /// left. The cliff's face stands 3 m to the right (x = 21) with the rope trigger on it, a low
    /// ceiling 2.3 m behind, and the ground ends 6 m to the left, above a drop onto spikes.
    /// </summary>
    public static void Level()
    {
        var canvas = Obj("Canvas");
        var stats = Add<StatsMain>("Stats");
        // All the panels start hidden. Only the settings button sits directly on the canvas, so it
        // is the only control clickable at the start.
        var settings = Obj("SettingsPanel", canvas, active: false);
        var pause = Obj("PausePanel", canvas, active: false);
        var end = Obj("EndPanel", canvas, active: false);
        stats.uiSound = Add<AudioSource>("UISound");
        Set(stats, "pauseP", pause);
        Set(stats, "settingsP", settings);
        Set(stats, "endP", end);
        Set(stats, "winP", Obj("WinPanel", canvas, active: false));
        Set(stats, "resumeB", Add<Button>("Resume", pause));
        Set(stats, "settingsB", Add<Button>("Settings", canvas));
        Set(stats, "exit1B", Add<Button>("Exit", pause));
        Set(stats, "regoB", Add<Button>("ReGo", end));
        Set(stats, "exit2B", Add<Button>("Exit", end));
        Set(stats, "sensS", Add<Slider>("Sensitivity", settings));
        Set(stats, "volumeS", Add<Slider>("Volume", settings));
        stats.questP = Obj("QuestPanel", canvas, active: false);

        var items = Obj("ItemsContainer");
        var roots = Obj("Roots", items);
        // All twelve roots share one spot, so each take removes one item from the stack.
        for (int i = 0; i < 12; i++) Item(roots, "Root", Items.root, 0, 5f, 18f, 1.7f, -2.9f);
        var mushrooms = Obj("Mushrooms", items);
        for (int i = 0; i < 2; i++) Item(mushrooms, "Mushroom", Items.mushroom, 10, 30f, 18.57f, 1.7f, -3.13f);
        Item(Obj("Bushes", items), "Bush", Items.cherry, 15, 20f, 17.43f, 1.7f, -3.13f);
        Item(Obj("Oils", items), "Oil", Items.oil, 30, 60f, 17.2f, 1.7f, -3.7f);
        var flints = Obj("Flints", items);
        // Each flint gets its own FlintHolder, which is the layout Takeable expects.
        for (int i = 0; i < 3; i++) Item(Obj("FlintHolder", flints), "Flint", Items.flint, 1, 0f, 18f, 1.7f, -4.5f);
        // This group is created at the root rather than under ItemsContainer, so Status lists no
        // sticks; their count shows only in the HUD text.
        var sticks = Obj("Sticks");
        for (int i = 0; i < 3; i++) Item(sticks, "Stick", Items.stick, 1, 10f, 18.8f, 1.7f, -3.7f);

        // The camera sits at the player's eye height of 1.7. Its child view carries the Animator,
        // the torch and the spot light, so all three turn with it.
        var camera = Add<CamFollow>("Camera", null, 18f, 1.7f, -3.7f);
        var view = Obj("Main Camera", camera.gameObject);
        stats.anim = view.AddComponent<Animator>();

        // A 1.2-high box centered 0.6 up spans y 0 to 1.2, so the player stands on the ground's
        // top face at y = -0.5 + 0.5 = 0.
        var player = Box(Obj("Player", null, 18f, 0f, -3.7f), 0.6f, 1.2f, 0.6f, centerY: 0.6f);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<Controller>();
        player.AddComponent<Inputs>();
        var hero = player.AddComponent<Player>();
        player.AddComponent<VarStates>();
        player.AddComponent<VarInputMove>();
        player.AddComponent<VarJump>();
        var interaction = player.AddComponent<Interaction>();
        var body = Box(Obj("body", player, 0f, 0.7f, 0f), 0.6f, 1.1f, 0.6f, centerY: 0.55f);
        Obj("head", body, 0f, 1f, 0f);
        Box(Obj("GroundCheck", player), 0.4f, 0.1f, 0.4f, true).AddComponent<CheckGround>();
        // This spans y 1.8 to 2.0 and overlaps the ceiling block, which spans 1.3 to 2.5, once the
        // player is under it.
        Box(Obj("StandCheck", player, 0f, 1.9f, 0f), 0.6f, 0.2f, 0.6f, true).AddComponent<checkStand>();
        stats.soundsPausable = new[] { Add<AudioSource>("Footsteps", player), Add<AudioSource>("Ambience") };
        foreach (var sound in stats.soundsPausable) sound.Play();
        hero.stickT = Add<TextMeshProUGUI>("StickText", canvas);
        hero.rootT = Add<TextMeshProUGUI>("RootText", canvas);
        hero.flintT = Add<TextMeshProUGUI>("FlintText", canvas);
        hero.ropeT = Add<TextMeshProUGUI>("RopeText", canvas);
        hero.warmT = Add<TextMeshProUGUI>("WarmText", canvas);
        hero.hungerT = Add<TextMeshProUGUI>("HungerText", canvas);

        // The rope starts inactive at x = 20.9, just off the cliff face at 25.5 - 4.5 = 21.
        interaction.rope = Obj("Rope", null, 20.9f, 16f, -3.7f, active: false);
        interaction.rope.AddComponent<Rope>();
        interaction.collectableMask = 1 << collectableLayer;
        interaction.torch = Obj("Torch", view, 0.3f, -0.3f, 0.5f);
        interaction.skyboxTorchOn = new Material();
        interaction.skyboxTorchOff = new Material();
        interaction.dirLight = Add<Light>("Directional Light");
        interaction.spotLight = Add<Light>("Spot Light", view);
        interaction.craft1 = Add<Button>("CraftTorch", stats.questP);
        interaction.craft2 = Add<Button>("CraftRope", stats.questP);
        interaction.torchOff = Add<AudioSource>("TorchOffSound", player);

        // The ground spans x 12 to 30, which is why it ends 6 m left of the start. LowerGround's
        // top lies at y = -5, and the spikes rise to -4.6 between x 5 and 11.
        Block("Ground", 21f, -0.5f, -5f, 18f, 1f, 30f, "ground");
        Block("Ceiling", 18f, 1.9f, -7f, 4f, 1.2f, 2f, "ground");
        Block("LowerGround", 5f, -5.5f, -5f, 14f, 1f, 30f, "ground");
        Block("Spike", 8f, -4.8f, -5f, 6f, 0.4f, 30f, "Spike");
        Block("Cliff", 25.5f, 16f, -4f, 9f, 32f, 8f);
        // This trigger stands at x = 11.1, just past the ground's edge at 12, so a fall off that
        // edge passes through it.
        Block("DeadMark", 11.1f, 2f, -4f, 0.2f, 2f, 30f, trigger: true).AddComponent<DeadMark>();
        // The cliff rises to y = 32, and this zone, spanning 32 to 34 in y, sits on its top.
        Block("WinZone", 22.5f, 33f, -3.7f, 2f, 2f, 2f, trigger: true).AddComponent<Win>();
        // The layer puts this trigger under the same mask as the items.
        Block("RopeTrigger", 21f, 1.5f, -3.7f, 0.4f, 2f, 1f, "ropeTrigger", true).layer = collectableLayer;
    }

    /// <summary>
    /// This builds one collectable: a small trigger on layer 6, a sound, and a model child. The
    /// private _value field is set by reflection.
    /// </summary>
    private static Collectable Item(GameObject group, string name, Items item, int value, float regrowth, float x, float y, float z)
    {
        var o = Obj(name, group, x, y, z);
        var c = o.AddComponent<Collectable>();
        c.item = item;
        Set(c, "_value", value);
        c._regrowthTime = regrowth;
        c.trigger = Box(Obj("trigger", o), 0.3f, 0.3f, 0.3f, true);
        c.trigger.layer = collectableLayer;
        Add<AudioSource>("sound", o);
        c.collectable = Obj("model", o);
        c.main = o;
        c.bushHarvest = new AudioClip();
        return c;
    }

    /// <summary>
    /// This scene is reached only through the "sample" argument. The two fields get validators so
    /// that "type:" actions can reach them.
    /// </summary>
    public static void Sample()
    {
        var sample = Add<DropdownSample>("Sample");
        Set(sample, "text", Add<TextMeshProUGUI>("Text"));
        Set(sample, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>("Dropdown"));
        var withPlaceholder = Add<TMP_Dropdown>("PlaceholderDropdown");
        // This dropdown starts at -1, while the other keeps its default value.
        withPlaceholder.value = -1;
        Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        // The listener is added in code, where the editor would keep it as a persistent event.
        Add<Button>("Button").onClick.AddListener(sample.OnButtonClick);
        Add<TextMeshProUGUI>("DigitField");
        validators["DigitField"] = new TMP_DigitValidator();
        Add<TextMeshProUGUI>("PhoneField");
        validators["PhoneField"] = new TMP_PhoneNumberValidator();
    }
}
