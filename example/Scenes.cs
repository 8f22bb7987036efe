// The host's part that the scene files would do: builds each scene of the game from code when the
// engine stand-in loads it, with the references the scene would hold and blank placeholders for art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds each scene by hand when it loads. Each builder creates GameObjects and components and
/// fills the public fields the scripts read, using empty Sprites, Materials, Textures and
/// VideoClips in place of art.
/// </summary>
public static class Scenes
{
    /// <summary>The servers the serverlist scene offers: stand-ins on this machine.</summary>
    public static Dictionary<string, string> Servers = new Dictionary<string, string>
    {
        { "local-3000", Address(3000) },
        { "local-3001", Address(3001) },
    };

    public static string Address(int port)
    {
        return "ws://127.0.0.1:" + port + "/socket.io/?EIO=4&transport=websocket";
    }

    public static void Register()
    {
        // Every later load, including the first one in Main, runs Build with the scene's name. So
        // Register has to come before LoadScene, or the first scene stays empty, and calling it
        // twice would build each scene twice.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    static void Build(string name)
    {
        switch (name)
        {
            // "Menu" and "mainmenu" build the same menu.
            case "Menu": case "mainmenu": MainMenu(); break;
            case "serverlist": ServerList(); break;
            case "mpmenu": MpMenu(); break;
            case "game 1": Game(); break;
            case "surf": Surf(); break;
            case "tutorial": Tutorial(); break;
            // The three level scenes get one empty object named after the scene, for example "l2"
            // gives "Level l2".
            case "l1": case "l2": case "l3": Obj("Level " + name); break;
            // An unknown name builds nothing, so the scene stays empty.
            default: Debug.LogError("Scene '" + name + "' couldn't be loaded"); break;
        }
    }

    /// <summary>
    /// A line of input as the UI would give it: "Method [N] [argument]" calls the public method on the
    /// first active component that has it (or the N-th, in scene order); any other line clicks the
    /// IMGUI button of that label.
    /// </summary>
    public static void Input(string line)
    {
        // Split with a count of 2 keeps the spaces in the remainder: "Save 1 my name" gives the
        // method "Save" and the rest "1 my name".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : null;
        // Collects each enabled behaviour whose type has a public method with exactly that name
        // and either no parameters or one string parameter. A type with several such overloads
        // contributes only its first.
        List<(MonoBehaviour, MethodInfo)> found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(b => b.enabled)
            .Select(b => (b, b.GetType().GetMethods().FirstOrDefault(m => m.Name == words[0] && m.GetParameters().All(p => p.ParameterType == typeof(string)) && m.GetParameters().Length < 2)))
            .Where(f => f.Item2 != null).ToList();
        // With no matching method, the whole untouched line goes to EngineHost.Click as a button
        // label. For example, "Facebook Login" clicks FacebookManager's OnGUI button because no
        // method is named "Facebook".
        if (found.Count == 0)
        {
            EngineHost.Click(line);
            return;
        }
        // If TryParse fails it resets index to 0, so a rest that is not a number picks the first
        // match.
        int index = 0;
        string[] parts = (rest ?? "").Split(' ', 2);
        // An index is read only when more than one component matches. With one match, "OnClick 1"
        // passes "1" as the argument. With two matches, "OnClick 1 hello" calls the second one
        // with "hello", and an index of 5 is clamped by Math.Min to the last match.
        if (found.Count > 1 && int.TryParse(parts[0], out index))
        {
            rest = parts.Length > 1 ? parts[1] : null;
        }
        (MonoBehaviour target, MethodInfo method) = found[Math.Min(index, found.Count - 1)];
        try
        {
            // A method with no parameters gets a null argument array. A string method gets the
            // rest, which is null when nothing followed the method name.
            method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { rest });
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps an exception thrown inside the called method, so logging the inner
            // exception shows the script's own error and the frame loop in Main keeps running.
            Debug.LogError(e.InnerException.ToString());
        }
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        // The Unity bool conversion leaves an object at the root when the parent is null.
        if (parent) g.transform.SetParent(parent.transform);
        // Passing active false makes an object start hidden, as PanelLoading does.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each component gets its own new object named name. Builders look these objects up by name
    /// later.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Txt(string name, GameObject parent = null)
    {
        return Add<Text>(name, parent);
    }

    static SocketIOComponent Socket(GameObject g, bool autoConnect)
    {
        SocketIOComponent socket = g.AddComponent<SocketIOComponent>();
        socket.autoConnect = autoConnect;
        // The socket starts disabled. Input also skips it, because Input only searches enabled
        // behaviours.
        socket.enabled = false;
        return socket;
    }

    static void MainMenu()
    {
        GameObject net = Obj("NetworkMainMenu");
        Socket(net, false);
        // The socket is added before NetworkMainMenu, so GetComponent finds it on the same object.
        net.AddComponent<NetworkMainMenu>().socket = net.GetComponent<SocketIOComponent>();
        net.AddComponent<OnlineSayManager>().txtTotalOnline = Txt("txtTotalOnline");
        // Twelve panels, one per map index 0 to 11, the same count as the maps and skyboxes that
        // Surf and GlobalManager build. Each panel's ServerMapIsim is its index as text, for
        // example "7".
        for (int map = 0; map < 12; map++)
        {
            PnlOnlineSay panel = Add<PnlOnlineSay>("PnlOnlineSay " + map);
            panel.txt_onlinesay = Txt("txt_onlinesay", panel.gameObject);
            panel.ServerMapIsim = map.ToString();
            panel.gameMode = OyunMode.Surf.ToString();
            panel.mainmenuElle = true;
        }
        Add<MainMenuScript>("MainMenuScript").txtInfo = Txt("txtInfo");
        Add<ServerListPanelManager>("ServerListPanel").txtAktifServer = Txt("txtAktifServer");
        Add<TranslateManager>("TranslateManager");
        TranslateTextController translated = Add<TranslateTextController>("txt_play");
        // The Text sits on the controller's own object instead of on a child.
        translated.gameObject.AddComponent<Text>();
        translated.TranslationKey = "play";

        GameObject ads = Obj("GoogleMobileAds");
        ads.AddComponent<GoogleMobileAdsDemoScript>();
        ads.AddComponent<GoogleMobileAdsDemoGUI>();
        ReklamButtonManager reklam = Add<ReklamButtonManager>("ReklamButtonManager");
        reklam.btnInst = Obj("btnInst");
        reklam.btnReward = Obj("btnReward");
        reklam.luckyWheelManager = Add<LuckyWheelManager>("LuckyWheel");
        reklam.luckyWheelManager.txtOdul = Txt("txtOdul");
        Add<RemoveAdsButton>("btnRemoveAds");
        Add<RemoveAdsDebug>("RemoveAdsDebug").txtDebug = Txt("txtRemoveAds");
        Add<UnityMainThreadDispatcher>("UnityMainThreadDispatcher");
        Add<FacebookManager>("FacebookManager");
    }

    static void ServerList()
    {
        ServerListManager list = Add<ServerListManager>("ServerListManager");
        list.txt_bestserver = Txt("txt_bestserver");
        // This is a copy, so changes ServerListManager makes to its dictionary leave
        // Scenes.Servers as it is.
        list.servers = new Dictionary<string, string>(Servers);
        GameObject button = EngineHost.Prefab(new GameObject("btnServerList"));
        BtnServerList bts = button.AddComponent<BtnServerList>();
        bts.txt_name = Txt("txt_name", button);
        // Unlike the other builders' sockets, this one is created with autoConnect true.
        bts.socket = Socket(button, true);
        // The button is handed over as a template, with its txt_name as a child.
        list.serverListButton = button;
    }

    static void MpMenu()
    {
        // These root texts must exist before the GameObject.Find on the last line. Find returns
        // null for a missing name, and GetComponent on that null would throw.
        foreach (string name in new[] { "txt_server", "txt_ping", "txt_rate", "txt_room" }) Txt(name);
        GameObject container = Obj("PanelListGamesContainer");
        Obj("PanelListGamesContent", container);
        GameObject net = Obj("NetworkMenu");
        Socket(net, true);
        GameObject button = EngineHost.Prefab(new GameObject("btnGame"));
        BtnGameMenu btn = button.AddComponent<BtnGameMenu>();
        btn.txt_name = Txt("txt_name", button);
        btn.txt_players = Txt("txt_players", button);
        net.AddComponent<NetworkMenu>().btnGame = button;
        net.AddComponent<PingTxt>().txt_ping = GameObject.Find("txt_ping").GetComponent<Text>();
        net.AddComponent<BtnServer>();
    }

    static GameObject Player(Vector3 position)
    {
        GameObject player = Obj("Player");
        // The tag and GameState.playerRigidBody both point at this object. Each call replaces the
        // previous player in GameState.
        player.tag = "Player";
        player.transform.position = position;
        player.AddComponent<Rigidbody>();
        GameState.playerRigidBody = player;
        return player;
    }

    static GameObject NetworkObject(GameObject player)
    {
        GameObject net = Obj("Network");
        Network network = net.AddComponent<Network>();
        // The game's socket does not auto-connect.
        network.socket = Socket(net, false);
        network.interp = true;
        // RemotePlayer is a template for other players, with its nick text, rank image and nick
        // background under its canvas.
        GameObject prefab = EngineHost.Prefab(new GameObject("RemotePlayer"));
        NetworkPlayer np = prefab.AddComponent<NetworkPlayer>();
        np.playerModel = Obj("Model", prefab);
        np.playerCanvas = Obj("Canvas", prefab);
        np.txtNick = Txt("txtNick", np.playerCanvas);
        np.imgRank = Add<Image>("imgRank", np.playerCanvas);
        np.goNickbg = Obj("nickbg", np.playerCanvas);
        network.playerPrefab = prefab;
        // NetworkTransformUpdate gets the local player's transform, not the template's.
        net.AddComponent<NetworkTransformUpdate>().player = player.transform;
        return net;
    }

    static void Game()
    {
        GameObject player = Player(new Vector3(0, 1, 0));
        foreach (string name in new[] { "txt_ping", "txt_rate", "txt_room" }) Txt(name);
        GameObject net = NetworkObject(player);
        // This Find relies on the Txt loop just above, as in MpMenu.
        net.AddComponent<PingTxt>().txt_ping = GameObject.Find("txt_ping").GetComponent<Text>();
        net.AddComponent<RoomTxt>().txt_room = GameObject.Find("txt_room").GetComponent<Text>();
        Add<LevelManager>("LevelManager");
        GameObject container = Obj("PanelListGamesContainer");
        for (int r = 1; r <= 4; r++)
        {
            BtnGame btn = Add<BtnGame>("btnGame r" + r, container);
            // Integer division pairs the rooms with levels: r=1 and r=2 give l1, and r=3 and r=4
            // give l2. The results are "r1/l1", "r2/l1", "r3/l2" and "r4/l2".
            btn.roomlevel = "r" + r + "/l" + (r + 1) / 2;
            btn.txt_name = Txt("txt_name", btn.gameObject);
            btn.txt_players = Txt("txt_players", btn.gameObject);
        }
        Add<BtnMainMenu>("BtnMainMenu");
        ScoreBoard();
    }

    static void ScoreBoard()
    {
        ScoreBoardManager board = Add<ScoreBoardManager>("ScoreBoard");
        // Five rank sprites, one per entry of GameManagerHelpers' rank table, including the empty
        // no-rank entry at index 0.
        board.replaceImages = Enumerable.Range(0, 5).Select(i => new Sprite { name = "rank " + i }).ToArray();
        board.txtInfo = Txt("txtInfo");
        board.txtSonuclar = Txt("txtSonuclar");
    }

    static GameManager GlobalManager(GameObject player)
    {
        GameManager gm = Add<GameManager>("GameManager");
        gm.m_player = player;
        gm.ParticleKarlar = Obj("ParticleKarlar");
        gm.sm = Add<ScoreManager>("ScoreManager");
        gm.haritaBilgi = Add<HaritaBilgi>("HaritaBilgi");
        // Twelve skyboxes, indexed by GameManager.SurfSkyboxAyarla.
        gm.haritaBilgi.SurfHaritaSkybox = Enumerable.Range(0, 12).Select(i => new Material { name = "Skybox " + i }).ToArray();
        // An empty array makes baslangiclarlGizle do nothing. Surf replaces it with its start
        // markers; Tutorial keeps it empty.
        gm.baslangicIsaretleri = new GameObject[0];
        return gm;
    }

    static void Surf()
    {
        GameObject player = Player(new Vector3(0, 1, 0));
        Animator anim = player.AddComponent<Animator>();
        player.AddComponent<MpGroundCheck>().anim = anim;
        Add<Billboard>("Label", player).gameObject.AddComponent<Text>();
        Add<Camera>("Main Camera").tag = "MainCamera";

        GameManager gm = GlobalManager(player);
        GamaManagerSurf surf = Add<GamaManagerSurf>("GamaManagerSurf");
        surf.haritaBilgiPrefab = gm.haritaBilgi;
        surf.SurfHaritalar = Enumerable.Range(0, 12).Select(i => Obj("Harita " + i)).ToArray();
        surf.SurfBaslangiclar = Enumerable.Range(0, 12).Select(i => Obj("Baslangic " + i).transform).ToArray();
        // Starts are spaced 100 units apart on x at height 5, so start 3 is at (300, 5, 0).
        for (int i = 0; i < 12; i++) surf.SurfBaslangiclar[i].position = new Vector3(i * 100, 5, 0);
        // This lets GameManager.baslangiclarlGizle hide the twelve start markers.
        gm.baslangicIsaretleri = surf.SurfBaslangiclar.Select(t => t.gameObject).ToArray();
        NetworkObject(player);
        ScoreBoard();

        FBGameSkorPanel panel = Add<FBGameSkorPanel>("FBGameSkorPanel");
        panel.gameObject.AddComponent<Animator>();
        panel.txtName = Txt("txtName", panel.gameObject);
        panel.txtScore = Txt("txtScore", panel.gameObject);
        panel.txtSira = Txt("txtSira", panel.gameObject);
        panel.ImgFacebook = Add<Image>("ImgFacebook", panel.gameObject);
        panel.sm = gm.sm;
        Add<ScreenshotManager>("ScreenshotManager");
        LoadingManager loading = Add<LoadingManager>("LoadingManager");
        // The loading panel starts hidden until LoadingManager.Goster shows it.
        loading.panel = Obj("PanelLoading", null, false);
        loading.txt = Txt("txtLoading", loading.panel);
        GameState.btnShareShowcase = Obj("btnShareShowcase");
        DebugGameTests debug = Add<DebugGameTests>("DebugGameTests");
        debug.rb = player.GetComponent<Rigidbody>();
        debug.avatar = Add<RawImage>("avatar");
        debug.testTex = new Texture { name = "testTex" };
        // GameState.FB is kept by the menu's FacebookManager, which survives scene loads. A Surf
        // scene reached from the menu reuses that manager; one loaded directly makes its own.
        if (!GameState.FB) Add<FacebookManager>("FacebookManager");
    }

    static void Tutorial()
    {
        GameObject player = Player(new Vector3(0, 1, 0));
        GlobalManager(player);
        GameManagerTutorial tutorial = Add<GameManagerTutorial>("GameManagerTutorial");
        tutorial.baslangiclar = new List<Transform>();
        tutorial.vc = new List<VideoClip>();
        for (int i = 0; i < 3; i++)
        {
            Transform start = Obj("Baslangic " + i).transform;
            // The three starts are 50 units apart on z, so start 2 is at (0, 1, 100). Each start
            // has a matching clip and a checkpoint with the same index.
            start.position = new Vector3(0, 1, i * 50);
            tutorial.baslangiclar.Add(start);
            tutorial.vc.Add(new VideoClip { name = "Tutorial clip " + i });
            Add<TutorialCollusion>("Checkpoint " + i).TutorialIdx = i;
        }
        // The final checkpoint uses index -1.
        Add<TutorialCollusion>("Checkpoint end").TutorialIdx = -1;
        tutorial.vidContainer = Obj("VideoContainer");
        tutorial.vp = tutorial.vidContainer.AddComponent<VideoPlayer>();
        tutorial.txtVideo = Txt("txtVideo", tutorial.vidContainer);
        tutorial.completeContainer = Obj("CompleteContainer");
        ControlTypesManager controls = Add<ControlTypesManager>("ControlTypesManager");
        // Only the touch set starts active, which matches ControlTypesManager.secili's default of
        // 0 under Reload.
        controls.kontroller = new[] { Obj("Controls touch", controls.gameObject), Obj("Controls buttons", controls.gameObject, false) };
    }
}
