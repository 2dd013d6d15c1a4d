// The host's part of the scene: builds the objects, UI and prefabs that the Unity scene and prefab files would
// hold, with every public field of the scripts wired the way the code reads it. Art is blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a fresh scene on each Load. Host.Reset with the seed comes first and Host.Loaded last,
/// and in between the objects and prefabs are made and wired. The rest of the program finds objects
/// by the names given here.
/// </summary>
public static class Scene
{
    static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        // The parent is set before the local position, so x, y and z are relative to the parent.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button: Image, Button and a child Text.</summary>
    static Button Btn(string name, GameObject parent, string caption = "")
    {
        GameObject go = Go(name, parent);
        go.AddComponent<Image>();
        // The caption's child is named Text, which Watch reports under the button's name.
        Label("Text", go, caption);
        // The Button is added last and returned, so callers wire onClick directly.
        return go.AddComponent<Button>();
    }

    static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(x, y, z);
        b.isTrigger = trigger;
        return b;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Numbered from 1: Sprites("w", 3) gives w1, w2 and w3.
        return Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToArray();
    }

    /// <summary>A body skin and the 21 accessories under "Items".</summary>
    static SkinManager Skin(GameObject go, Shader shader, bool ai)
    {
        SkinManager sm = go.AddComponent<SkinManager>();
        sm.shader = shader;
        sm.ai = ai;
        sm.Base = Go("Base", go).AddComponent<SkinnedMeshRenderer>();
        GameObject items = Go("Items", go, 0f, 3f, 0f);
        // Makes 21 accessory objects, Item0 to Item20, under Items, which sits 3 up from the body.
        sm.item = Enumerable.Range(0, 21).Select(i => Go("Item" + i, items)).ToArray();
        return sm;
    }

    static CharacterController Body(GameObject go)
    {
        CharacterController cc = go.AddComponent<CharacterController>();
        cc.radius = 1f;
        cc.height = 3f;
        // With height 3 and centre 1.5, the capsule runs from the object's origin up to 3, so the
        // origin is at the feet.
        cc.center = new Vector3(0f, 1.5f, 0f);
        go.AddComponent<PhotonView>();
        return cc;
    }

    /// <summary>
    /// A pickup prefab: tagged Items, with a 1.5 trigger cube and a PhotonView, registered under
    /// its name. The script is returned so the caller can set its fields, as ammotype below.
    /// </summary>
    static T Pickup<T>(string name, Shader shader) where T : Component, new()
    {
        GameObject go = Go(name);
        go.tag = "Items";
        go.AddComponent<MeshRenderer>().material = new Material(shader);
        Box(go, 1.5f, 1.5f, 1.5f, true);
        go.AddComponent<PhotonView>();
        T script = go.AddComponent<T>();
        Host.Prefab(name, go);
        return script;
    }

    /// <summary>Starts a new scene; the seed fixes the game's random rolls.</summary>
    public static void Load(int seed)
    {
        Host.Reset(seed);
        var shader = new Shader("Standard");

        // GameManager is made first, so it starts before ViewManager as the execution order sets.
        GameManager gm = Go("GameManager").AddComponent<GameManager>();
        // Empty holders that the scripts look up by name; Ai, for example, finds Bullet_Gabage,
        // Bullets and Scorelist.
        foreach (string n in new[] { "PlayerManager", "AIManager", "Scorelist", "Scorelist_G", "Bullet_Gabage", "ExpG", "Bullets" }) Go(n);
        JoystickConnecter joystick = Go("JoyStick_Connecter").AddComponent<JoystickConnecter>();
        gm.Ammo = Go("AmmoManager").transform;
        gm.Medi = Go("Medi").transform;
        gm.Gold = Go("GoldManager").transform;
        gm.Item = Go("ItemManager").transform;
        gm.Grenade = Go("GManager").transform;
        // AIManager was made in the loop above, so it is found by name rather than held.
        gm.AI = GameObject.Find("AIManager").transform;

        // The camera sits at (-31, 40, 0), tilted 53° down.
        GameObject cam = Go("Main Camera", null, -31f, 40f, 0f);
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(53f, 0f, 0f);
        cam.AddComponent<Camera>();
        cam.AddComponent<Follow_Camera>().aListener = Go("Listener", cam).transform;

        // The ground's top is at y 0, since its centre is 0.5 below with a height of 1. It spans
        // 380 by 394 around x -31, z 17.
        Box(Go("Ground", null, -31f, -0.5f, 17f), 380f, 1f, 394f, false);

        SoundManager sound = Go("SoundManager").AddComponent<SoundManager>();
        // Each public AudioClip field of SoundManager gets a clip named after the field. Names
        // starting with Reload get a 1 s clip and all others 0.3 s.
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip(f.Name, f.Name.StartsWith("Reload") ? 1f : 0.3f));

        GameObject canvas = Go("Canvas");
        gm.AlretText = Label("AlertText", canvas);
        // The AlertText component goes on the same object as GameManager's alert Text, which
        // callers reach through GetComponent<AlertText>.
        gm.AlretText.gameObject.AddComponent<AlertText>();

        GameObject lobby = Go("LobbyMenu", canvas);
        // ServerManager stands outside the canvas; only its text sits in the lobby panel.
        ServerManager server = Go("ServerManager").AddComponent<ServerManager>();
        server.ServerText = Label("ServerText", lobby);
        Btn("Reconnect", lobby, "Reconnect").onClick.AddListener(server.Connect1sec);

        GameObject main = Go("MainMenu", canvas);
        Button play = Btn("PlayButton", main, "Play");
        Playbutton pb = play.gameObject.AddComponent<Playbutton>();
        // The name command writes this field, which the Play button's script holds.
        pb.input = Go("NameInput", main).AddComponent<InputField>();
        play.onClick.AddListener(pb.OnClicked);
        gm.GoldText = Label("GoldText", main);

        Button wa = Btn("RandomAmmo", main);
        RandomAmmo ra = wa.gameObject.AddComponent<RandomAmmo>();
        // Six sprites, ammo1 to ammo6.
        ra.w = Sprites("ammo", 6);
        wa.onClick.AddListener(ra.OnClicked);
        gm.WA = wa.gameObject;

        // One pass per ad button. true builds GoldAdButton with gold set and false builds
        // PlayAdButton; both hold the Play button's script.
        foreach (bool gold in new[] { true, false })
        {
            Button b = Btn(gold ? "GoldAdButton" : "PlayAdButton", main, gold ? "Ad: +10 Gold" : "Ad: start with 2000 Exp");
            NickAds_Button ads = b.gameObject.AddComponent<NickAds_Button>();
            ads.gold = gold;
            ads.Pb = pb;
            b.onClick.AddListener(ads.OnClicked);
        }
        // Found while still active, since GameObject.Find skips inactive objects, and only then
        // hidden.
        gm.GA = GameObject.Find("GoldAdButton");
        gm.GA.SetActive(false);

        GameObject sp = Go("ServerPanel", canvas);
        // The button sits in the main menu, while the panel it holds is a direct child of the
        // canvas, so that panel is watched on its own.
        Button sb = Btn("ServerButton", main, "Server");
        serverbutton sbs = sb.gameObject.AddComponent<serverbutton>();
        sbs.sp = sp;
        sb.onClick.AddListener(sbs.OnClicked);
        serverselect select = sp.AddComponent<serverselect>();
        select.sp = sp;
        string[] regions = { "Best", "US", "Europe", "EastAsia", "SouthAsia", "Australia" };
        for (int i = 0; i < regions.Length; i++)
        {
            // k is a fresh copy on each pass. Without it, every listener would see i after the
            // loop, which is 6, instead of Best 0 up to Australia 5.
            int k = i;
            Btn(regions[i], sp, regions[i]).onClick.AddListener(() => select.OnClicked(k));
        }

        Button exit = Btn("ExitButton", main, "Exit");
        Exitgame eg = exit.gameObject.AddComponent<Exitgame>();
        // This label is the object Exitgame holds; Game.Panels lists it as ExitConfirm.
        eg.r = Label("ExitConfirm", canvas, "Press Exit again to quit").gameObject;
        exit.onClick.AddListener(eg.ExitGame);

        GameObject hud = Go("PlayMenu", canvas);
        gm.Exp_Gauge = Go("Exp_Gauge", hud).AddComponent<Slider>();
        gm.Exp_Level = Label("Exp_Level", hud);
        gm.Score_Text = Label("Score_Text", hud);
        gm.AmmoText = Label("AmmoText", hud);
        gm.RankList = Label("RankList", hud);
        gm.HP_Gauge = Go("HP_Gauge", hud).AddComponent<Slider>();
        gm.HPText = Label("HPText", hud);
        gm.PingText = Label("PingText", hud);
        Button weapon = Btn("WeaponButton", hud);
        WeaponSelectButton wsb = weapon.gameObject.AddComponent<WeaponSelectButton>();
        weapon.onClick.AddListener(wsb.OnClicked);
        // The three item buttons call the joystick's throw methods; ViewManager also holds them
        // below.
        Button grenade = Btn("Grenade", hud), dynamite = Btn("Dynamite", hud), trapButton = Btn("Trap", hud);
        grenade.onClick.AddListener(joystick.Grenade);
        dynamite.onClick.AddListener(joystick.Dynamite);
        trapButton.onClick.AddListener(joystick.Trap);
        Btn("GiveUp", hud, "Give up").onClick.AddListener(gm.selfdead);

        GameObject wm = Go("WeaponMenu", canvas);
        WeaponSelect ws = wm.AddComponent<WeaponSelect>();
        ws.WC = weapon.GetComponent<Image>();
        // The sprite arrays w1 to w11 and wd1 to wd11, one sprite per weapon.
        ws.w = Sprites("w", 11);
        ws.wd = Sprites("wd", 11);
        for (int i = 1; i <= 11; i++)
        {
            // k runs from 1 to 11 to match the weapon numbers that Bullet's tables use.
            int k = i;
            Btn("Weapon" + i, wm).onClick.AddListener(() => ws.OnClicked(k));
        }
        Btn("WeaponClose", wm, "Close").onClick.AddListener(ws.OnClicked2);
        gm.WS = ws;

        // The menu model stands in front of the camera; its body rolls a skin, its head an accessory.
        GameObject modelObj = Go("Model", cam, 0f, 0f, 10f);
        // The local pitch of -53° cancels the camera's 53°, so the model stands level in the
        // world.
        modelObj.transform.localRotation = Quaternion.Euler(-53f, 0f, 0f);
        modelObj.AddComponent<model>().SM = Skin(modelObj, shader, false);
        GameObject skin = Go("SkinCollider", modelObj, 0f, 0f, 0f);
        // Two boxes, one tagged Skin over the body and one tagged Item 2.5 higher at the head.
        skin.tag = "Skin";
        Box(skin, 2f, 3f, 1f, false);
        GameObject item = Go("ItemCollider", modelObj, 0f, 2.5f, 0f);
        item.tag = "Item";
        Box(item, 1.5f, 1.5f, 1f, false);

        ViewManager vm = Go("ViewManager").AddComponent<ViewManager>();
        vm.MainMenu = main;
        vm.PlayMenu = hud;
        vm.WeaponMenu = wm;
        vm.LobbyMenu = lobby;
        vm.ServerPanel = sp;
        vm.Alret = gm.AlretText.gameObject;
        vm.Model = modelObj;
        vm.Grenade = grenade.gameObject;
        vm.Dynamite = dynamite.gameObject;
        vm.Trap = trapButton.gameObject;
        vm.GM = gm;

        Prefabs(shader);
        // Textures Skin/1 to Skin/161 are registered as resources before Host.Loaded.
        for (int i = 1; i <= 161; i++) Host.Resource("Skin/" + i, new Texture("Skin/" + i));
        Host.Loaded();
    }

    static void Prefabs(Shader shader)
    {
        GameObject p = Go("Player_01");
        p.tag = "Player";
        Body(p);
        p.AddComponent<AudioSource>();
        Skin(p, shader, false);
        Player_Controller pc = p.AddComponent<Player_Controller>();
        GameObject hand = Go("Hand", p, 0.5f, 1.5f, 0.5f);
        pc.hand = hand.transform;
        // Eleven slots for the hand weapons; the objects Weapon1 to Weapon11 are made as children
        // of Hand, 1 forward.
        pc.HandWeapon = new GameObject[11];
        for (int i = 1; i <= 11; i++) Go("Weapon" + i, hand, 0f, 0f, 1f);
        // Child 7 is Weapon8, the sword, matching weapon type 8, which fires no bullet.
        GameObject sword = hand.transform.GetChild(7).gameObject;
        sword.tag = "Sword";
        // The blade box is 3 long, shifted 1 forward, and starts off.
        BoxCollider blade = Box(sword, 1f, 1f, 3f, true);
        blade.center = new Vector3(0f, 0f, 1f);
        blade.enabled = false;
        sword.AddComponent<AudioSource>();
        sword.AddComponent<Sword>().PC = pc;
        Go("Shoot_eff", p).AddComponent<ParticleSystem>();
        GameObject namePan = Go("NamePan", p, 0f, 4f, 0f);
        // A TextMesh 4 above the player shows its name; Watch reports it like a UI text.
        pc.NamePan = namePan.AddComponent<TextMesh>();
        namePan.AddComponent<nameviewcamera>();
        // The controller's shoot and sword states; the sword clip swings the blade, so its collider is on while it plays.
        Animator ani = p.AddComponent<Animator>();
        // Each state is keyed by the Animator parameter that starts it: Shoot_b lasts 0.25 s and
        // Shoot_c lasts 0.5 s.
        ani.states.Add(new AnimatorState { parameter = "Shoot_b", length = 0.25f, behaviours = new StateMachineBehaviour[] { new shootan() } });
        ani.states.Add(new AnimatorState { parameter = "Shoot_c", length = 0.5f, behaviours = new StateMachineBehaviour[] { new swordan() }, colliders = new Collider[] { blade } });
        Host.Prefab("Player_01", p);

        // The bot prefab has no Player tag, so Bullet and Trapitem recognise it by its Ai
        // component.
        GameObject ai = Go("Player_AI");
        Body(ai);
        Skin(ai, shader, true);
        ai.AddComponent<Ai>();
        GameObject get = Go("aiget", ai);
        // A trigger sphere of radius 2.5, 1.5 up on the aiget child, which collects boxes and
        // passes on hits for the bot.
        SphereCollider reach = get.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 2.5f;
        reach.center = new Vector3(0f, 1.5f, 0f);
        get.AddComponent<aiget>();
        Host.Prefab("Player_AI", ai);

        Pickup<medikit>("MediKit", shader);
        Pickup<gold>("Gold", shader);
        Pickup<speed>("Speed", shader);
        Pickup<grena>("GItem", shader);
        Pickup<Dyna>("DItem", shader);
        Pickup<trap>("TItem", shader);
        // Ammo pickups 3ammo, 6ammo, 7ammo, 9ammo, 10ammo and 11ammo, each with an ammotype equal
        // to its weapon number.
        foreach (int k in new[] { 3, 6, 7, 9, 10, 11 }) Pickup<ammo>(k + "ammo", shader).ammotype = k;

        GameObject box = Go("ScoreBox");
        // Tagged ScoreBox, the tag that Ai.OnTriggerEnter checks.
        box.tag = "ScoreBox";
        box.AddComponent<MeshRenderer>().material = new Material(shader);
        Box(box, 1f, 1f, 1f, true);
        box.AddComponent<ScoreBox>();
        Host.Prefab("ScoreBox", box);

        GameObject bullet = Go("Bullet");
        Box(bullet, 0.3f, 0.3f, 0.6f, true);
        // Kinematic, so the body moves only by Bullet's own position steps while it still meets
        // triggers.
        bullet.AddComponent<Rigidbody>().isKinematic = true;
        bullet.AddComponent<Bullet>();
        Host.Prefab("Bullet", bullet);

        GameObject exp = Go("Exp");
        exp.AddComponent<TextMesh>();
        exp.AddComponent<Exp>();
        Host.Prefab("Exp", exp);

        GameObject explosion = Go("Explosion");
        explosion.tag = "Explosion";
        SphereCollider blast = explosion.AddComponent<SphereCollider>();
        blast.isTrigger = true;
        blast.radius = 1.4f;
        explosion.AddComponent<Explosion>();
        explosion.AddComponent<ParticleSystem>();
        Host.Prefab("Explosion", explosion);

        GameObject g = Go("Grenade");
        // Grenade, Dynamite and Trap carry non-kinematic Rigidbodies, so they fall and collide
        // with solid colliders such as the ground.
        g.AddComponent<Rigidbody>();
        g.AddComponent<SphereCollider>().radius = 0.3f;
        g.AddComponent<Grenade>();
        Host.Prefab("Grenade", g);

        GameObject d = Go("Dynamite");
        d.AddComponent<Rigidbody>();
        Box(d, 0.3f, 0.3f, 0.8f, false);
        d.AddComponent<dinamite>();
        Host.Prefab("Dynamite", d);

        GameObject t = Go("Trap");
        t.AddComponent<Rigidbody>();
        Box(t, 1.2f, 0.2f, 1.2f, false);
        t.AddComponent<Trapitem>();
        // The trigger child is wider than the 1.2 pad, so touches register around it. With the
        // Rigidbody on the parent, they reach Trapitem there.
        Box(Go("TrapTrigger", t), 1.6f, 1f, 1.6f, true);
        Host.Prefab("Trap", t);
    }
}
