// The host's part, which the engine's scene files and its player do: builds the prefabs and the
// scenes "main" and "game" in code, loads "main" and runs the frame loop on the commands read from
// standard input. Sprites, textures and clips are blank placeholders with a name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static fields outlive scene loads, so the prefabs and placeholder assets made once are reused by
/// every later load of either scene.
/// </summary>
public static class Program
{
    /// <summary>
    /// Indexed like bodies, icons and weapons: entry i of health goes to the body health in both
    /// scenes, and entry i of attack becomes atkCount of weapon i, so weapon2 gets 20.
    /// </summary>
    static readonly float[] health = { 100, 150, 200 };
    static readonly float[] attack = { 5, 10, 20 };
    static readonly Sprite[] bodies = { new Sprite { name = "body0" }, new Sprite { name = "body1" }, new Sprite { name = "body2" } };
    static readonly Sprite[] icons = { new Sprite { name = "wqIcon0" }, new Sprite { name = "wqIcon1" }, new Sprite { name = "wqIcon2" } };
    static readonly Texture2D red = new Texture2D { name = "blood_red" }, black = new Texture2D { name = "blood_black" };
    /// <summary>
    /// These stay null until Prefabs runs, and Start reads a null weapons array as "prefabs not
    /// built yet".
    /// </summary>
    static GameObject[] weapons, enemies;

    public static void Main()
    {
        Start();
        // Each line is one command for Run. Preferences are written only after standard input
        // ends, so a run that is cut short saves none of its changes.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
        PlayerPrefs.Save();
    }

    // Builds the prefabs once, outside any scene, then loads "main".
    public static void Start()
    {
        // Before the first Load, Loop.scene is null, so the objects made in Prefabs join no
        // scene's list and get no Start or Update; they are kept only through Loop.Assets and the
        // static arrays.
        if (weapons == null) Prefabs();
        Loop.Load("main");
    }

    static void Prefabs()
    {
        Loop.Scenes["main"] = MainScene;
        Loop.Scenes["game"] = GameScene;
        GameObject target = Make("targetPoint");
        target.AddComponent<smoothFollow>();
        Loop.Assets["targetPoint"] = target;
        // The asset key keeps the full path, but the object is named from the text after the first
        // slash: FX/FX_hit makes FX_hit, and jls has no slash, so IndexOf gives -1 and the whole
        // name is kept.
        foreach (string fx in new[] { "FX/FX_hit", "FX/FX_fire", "FX/FX_die", "jls" }) Loop.Assets[fx] = Brief(Make(fx.Substring(fx.IndexOf('/') + 1)), 0.5f);
        GameObject money = Brief(Make("coin", 0, 0, 0, 0.5f, 0.5f, 0.5f), 1);
        money.AddComponent<coin>();
        money.AddComponent<Rigidbody>();
        Loop.Assets["coin"] = money;
        Loop.Assets["sounds/click"] = new AudioClip { name = "click" };
        GameObject shot = Make("bullet", 0, 0, 0, 0.5f, 0.5f, 0.5f, "bullet");
        shot.AddComponent<bullet>().speed = 10;
        // As a trigger, the bullet's box sends OnTriggerEnter once, on its first overlap, instead
        // of collision messages.
        shot.AddComponent<Collider>().isTrigger = true;
        // One weapon prefab is made per attack value. The blade child is placed in world space,
        // 2.6 units right of the root. Its parent has a Rigidbody, so the physics step never moves
        // the blade by itself; it copies the root's velocity onto it, and the blade follows the
        // root through the position setter.
        weapons = attack.Select((atk, i) =>
        {
            GameObject root = Make("weapon" + i);
            root.AddComponent<Weapon>().atkCount = atk;
            root.AddComponent<Rigidbody>().useGravity = false;
            root.AddComponent<HingeJoint>();
            GameObject part = Make("wq" + i, 2.6f, 0, 0, 3, 0.6f, 1, "wq", root);
            part.AddComponent<Collider>();
            part.AddComponent<Rigidbody>().useGravity = false;
            return root;
        }).ToArray();
        // The arguments are name, hp, atkDist, coins, bullet and melee: enemy0 has a melee part
        // and no bullet, enemy1 shoots and has no melee part, and enemy2 has both.
        enemies = new[] { Enemy("enemy0", 10, 2, 2, null, true), Enemy("enemy1", 15, 10, 3, shot, false), Enemy("enemy2", 30, 8, 5, shot, true) };
    }

    static GameObject Enemy(string name, float hp, float atkDist, int coins, GameObject shot, bool melee)
    {
        GameObject e = Make(name, 0, 0, 0, 2, 2, 1, "enemy");
        enemy script = e.AddComponent<enemy>();
        script.HP = hp;
        script.atkDist = atkDist;
        script.atkCD = 2;
        script.atkCD2 = 0.2f;
        script.bullet = shot;
        script.fireCount = 3;
        script.forceCount = 20;
        script.coinCount = coins;
        script.smoothFollowTime = 0.5f;
        Bars(e.AddComponent<HPshow>());
        Rigidbody body = e.AddComponent<Rigidbody>();
        body.useGravity = false;
        // With drag 2, each stub physics step at timeScale 1 keeps 1 - 2 * 0.02 = 0.96 of the
        // velocity.
        body.drag = 2;
        e.AddComponent<Collider>();
        if (melee)
        {
            GameObject part = Make(name + "Wq", 0, 0, 0, 3, 3, 1, "Untagged", e);
            part.AddComponent<enemyWq>().atkCount = 10;
            part.AddComponent<Collider>();
        }
        return e;
    }

    /// <summary>
    /// This only fills fields. No script's Start runs before the first Loop.Frame, so every
    /// reference is set by then.
    /// </summary>
    static void MainScene()
    {
        GameObject hero = Make("player");
        hero.AddComponent<Rigidbody>();
        hero.AddComponent<Collider>();
        gameManageMain m = Make("gameManageMain").AddComponent<gameManageMain>();
        m.bodyImage = hero.AddComponent<SpriteRenderer>();
        m.coinText = Label("coinText");
        m.pieceText_body = Label("pieceText_body", Make("bodyShop"));
        // The label's parent is bodyShop, so the icon becomes the label's sibling inside that shop
        // object.
        Make("icon", 0, 0, 0, 1, 1, 1, "Untagged", m.pieceText_body.transform.parent.gameObject).AddComponent<Image>();
        m.pieceText_wq = Label("pieceText_wq", Make("wqShop"));
        Make("icon", 0, 0, 0, 1, 1, 1, "Untagged", m.pieceText_wq.transform.parent.gameObject).AddComponent<Image>();
        m.succesText = Label("succesText");
        m.succesText.gameObject.SetActive(false);
        m.HPbodyText = Label("HPbodyText");
        m.atkWqText = Label("atkWqText");
        m.btnBuyText_body = Label("btnBuyText_body");
        m.btnBuyText_wq = Label("btnBuyText_wq");
        m.body = bodies;
        m.wqIcon = icons;
        m.pieceCount_body = new[] { 0, 30, 80 };
        m.pieceCount_wq = new[] { 0, 40, 90 };
        m.HPbody = health;
        m.atkWq = attack;
        m.wq = weapons;
        m.player = hero.transform;
        m.forceCount = 300;
        m.bodyObj = Make("bodyObj");
        m.wqObj = Make("wqObj");
        m.noMoneyUI = Hidden("noMoneyUI");
        m.mainGoldUI = Hidden("mainGoldUI");
        m.goldAdBtn = Make("goldAdBtn");
        Everywhere();
    }

    static void GameScene()
    {
        // With orthographicSize 20, the stub camera maps 720 pixels to 40 units, so the view spans
        // x from about -35.6 to 35.6 and y from -20 to 20.
        Make("Main Camera", 0, 0, -10, 1, 1, 1, "camera").AddComponent<Camera>().orthographicSize = 20;
        // Camera rays travel along +z from z -10 and reach this thin plane at about z -5.05,
        // before any box near z 0, so a screen point hits the plane.
        Make("touchPlane", 0, 0, -5, 200, 200, 0.1f, "touchPlane").AddComponent<Collider>();
        // The inner faces of the edges lie at y ±20 and x ±36, at or just past the visible area.
        Make("edgeU", 0, 21, 0, 80, 2, 1, "edge").AddComponent<Collider>();
        Make("edgeD", 0, -21, 0, 80, 2, 1, "edge").AddComponent<Collider>();
        Make("edgeL", -37, 0, 0, 2, 44, 1, "edge").AddComponent<Collider>();
        Make("edgeR", 37, 0, 0, 2, 44, 1, "edge").AddComponent<Collider>();
        GameObject hero = Make("player", 0, 0, 0, 2, 2, 1, "Player");
        playerControl pc = hero.AddComponent<playerControl>();
        pc.HealthByBody = health;
        pc.mouseMove = 1;
        pc.Weapons = weapons;
        pc.body = hero.AddComponent<SpriteRenderer>();
        pc.bodyImage = bodies;
        Bars(hero.AddComponent<HPshow>());
        hero.AddComponent<Rigidbody>().useGravity = false;
        hero.AddComponent<Collider>();
        gameManage gm = Make("gameManage", 0, 0, 0, 1, 1, 1, "gameManage").AddComponent<gameManage>();
        gm.gameOverUI = Hidden("gameOverUI");
        gm.gameGoldUI = Hidden("gameGoldUI");
        gm.gameOverObj = Hidden("gameOverObj");
        gm.levelCompleteUI = Hidden("levelCompleteUI");
        gm.hitUI = Hidden("hitUI");
        gm.coinText = Label("coinText");
        gm.reStartText = Label("reStartText");
        gm.levelText = Label("levelText");
        create c = Make("create").AddComponent<create>();
        c.enemyCountForLevel = new[] { 0, 2, 3, 4 };
        c.createCD = 1;
        c.enemyForLevel = enemies;
        Everywhere();
    }

    static void Everywhere()
    {
        Make("addMoneyInput").AddComponent<addMoneyInput>().coinAddCount = 100;
        Make("soundResources").AddComponent<soundResources>();
    }

    /// <summary>
    /// Position is set before SetParent, which keeps world coordinates, so x, y and z are world
    /// values even for a child.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, float sx = 1, float sy = 1, float sz = 1, string tag = "Untagged", GameObject parent = null)
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        g.transform.localScale = new Vector3(sx, sy, sz);
        g.transform.SetParent(parent?.transform);
        return g;
    }

    /// <summary>
    /// An inactive object is skipped by the frame loop, Click and Show until something activates
    /// it.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject g = Make(name);
        g.SetActive(false);
        return g;
    }

    static Text Label(string name, GameObject parent = null) => Make(name, 0, 0, 0, 1, 1, 1, "Untagged", parent).AddComponent<Text>();

    static GameObject Brief(GameObject g, float seconds)
    {
        g.AddComponent<existTime>().eTime = seconds;
        return g;
    }

    static void Bars(HPshow bars)
    {
        bars.blood_red = red;
        bars.blood_black = black;
    }

    // One command: frames N, click NAME [ARG], down X Y, drag X Y, up, key NAME, show.
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            // A blank line splits into nothing and is ignored without running a frame.
            case null:
                return;
            case "frames":
                for (int i = int.Parse(w[1]); i > 0; i--) Loop.Frame();
                return;
            case "click":
                Click(w[1], w.Length > 2 ? w[2] : null);
                return;
            case "down":
            case "drag":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                Input.pressed = w[0] == "down";
                Input.held = true;
                break;
            case "up":
                Input.held = false;
                Input.released = true;
                break;
            case "key":
                // The name must match a KeyCode member exactly, such as Delete; any other name
                // throws.
                Input.key = Enum.Parse<KeyCode>(w[1]);
                break;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Loop.Frame();
    }

    // Calls the public method on the first active script that has it, as a UI button does.
    static void Click(string name, string arg)
    {
        foreach (GameObject g in Loop.Objects.Where(o => o.activeInHierarchy).ToList())
            foreach (MonoBehaviour m in g.transform.GetComponentsInChildren<MonoBehaviour>().Where(m => m.gameObject == g))
            {
                MethodInfo method = m.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
                if (method == null || method.GetParameters().Length != (arg == null ? 0 : 1)) continue;
                method.Invoke(m, arg == null ? null : new object[] { arg });
                return;
            }
        Console.WriteLine("nothing active has " + name);
    }

    static void Show()
    {
        // Invariant formatting keeps a dot as the decimal mark whatever the system culture is.
        Console.WriteLine(FormattableString.Invariant($"scene {SceneManager.GetActiveScene().name}, time {Time.time:F2}, timeScale {Time.timeScale}"));
        foreach (GameObject g in Loop.Objects.Where(o => o.activeInHierarchy))
        {
            Vector3 p = g.transform.position;
            Sprite sprite = g.GetComponent<SpriteRenderer>()?.sprite ?? g.GetComponent<Image>()?.sprite;
            AudioSource source = g.GetComponent<AudioSource>();
            // Text is shown before a sprite, and a sprite before a playing clip; if none applies,
            // the trailing space is trimmed off.
            string what = g.GetComponent<Text>() is Text t ? "\"" + t.text + "\""
                : sprite != null ? "sprite " + sprite.name
                : source != null && source.isPlaying ? "playing " + source.clip.name : "";
            Console.WriteLine(FormattableString.Invariant($"{g.name} ({p.x:F1}, {p.y:F1}, {p.z:F1}) {what}").TrimEnd());
        }
        // Drawn holds only what OnGUI drew in the last frame, because each frame clears it before
        // OnGUI runs.
        foreach (var (rect, image) in Loop.Drawn)
            Console.WriteLine(FormattableString.Invariant($"GUI {image.name} ({rect.x:F0}, {rect.y:F0}, {rect.width:F0}, {rect.height:F0})"));
    }
}
