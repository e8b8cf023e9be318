// The start: plays Unity's part, building each scene's objects and running frames with the keys and clicks read from input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MLAPI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Every panel and button the current scene built, in creation order. A click picks the first
    /// entry with the clicked name whose object is shown and interactable, so a level's two
    /// ReturnToMenu buttons are told apart by which panel is showing. Build clears this list on
    /// each scene load.
    /// </summary>
    static readonly List<(string name, GameObject panel, Action onClick)> ui = new List<(string, GameObject, Action)>();
    /// <summary>
    /// Set only for the single-player levels and cleared on each build, so State prints player,
    /// camera and hold details only while a level is loaded.
    /// </summary>
    static Player player;
    /// <summary>
    /// Kept from the last level build for State. They still point at the old objects after leaving
    /// a level, but State reads them only while player is set.
    /// </summary>
    static GameObject mainCamera, redHold;
    static NetworkManager network;

    static void Main()
    {
        // The array order is the build index, so LoadScene by number maps 0 to MainMenu, 1 to 5 to
        // Level1 to Level5, and 6 to Multijugador.
        SceneManager.buildList = new[] { "MainMenu", "Level1", "Level2", "Level3", "Level4", "Level5", "Multijugador" };
        // SceneManager.Flush calls Build with the scene's name after it has unloaded the old
        // scene's objects.
        SceneManager.build = Build;
        // Each client that joins the in-process network gets a freshly built player, wired the
        // same way as a level's player.
        NetworkManager.PlayerBuilder = () => BuildPlayer().gameObject;
        SceneManager.LoadScene("MainMenu");
        // LoadScene only queues the scene. Settle builds it and runs its first frame, so the first
        // printed state already shows the menu.
        Settle();
        Console.WriteLine(State());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "frames":
                    // For "frames N keys", the keys are held for all N frames and released
                    // afterwards. A name that is not a KeyCode makes Enum.Parse throw, which ends
                    // the program.
                    Input.held = new HashSet<KeyCode>(words.Skip(2).Select(key => Enum.Parse<KeyCode>(key)));
                    for (int i = 0; i < int.Parse(words[1]); i++)
                    {
                        Engine.Frame();
                        // Settling after every frame lets a scene change asked for during that
                        // frame take effect before the next frame.
                        Settle();
                    }
                    Input.held.Clear();
                    break;
                case "click":
                    try
                    {
                        // When nothing matches, FirstOrDefault yields the default tuple, whose
                        // null onClick makes ?.Invoke do nothing. So clicking a hidden or locked
                        // button is ignored. Exceptions thrown by the handler are written to
                        // standard error, and the loop goes on.
                        ui.FirstOrDefault(u => u.name == words[1] && u.onClick != null && u.panel.activeInHierarchy
                            && u.panel.GetComponent<Button>().interactable).onClick?.Invoke();
                    }
                    catch (Exception e) { Console.Error.WriteLine($"{words[1]}: {e.Message}"); }
                    // A scene that the click asked to load is built here, before the state line is
                    // printed.
                    Settle();
                    break;
                case "server":
                    // This manager has no GameObject. It only opens the shared in-process network
                    // so that later clients can join.
                    new NetworkManager().StartServer();
                    break;
                case "join":
                    // Joins as the next client id with its own manager, then runs the same
                    // onSearch handler that the Search button uses.
                    var copy = new NetworkManager();
                    copy.StartClient();
                    new OnlineManager { netManager = copy }.onSearch();
                    break;
            }
            Console.WriteLine(State());
        }
    }

    /// <summary>
    /// Flush returns true only when it has built a queued scene. The frame that follows each build
    /// runs the new scripts' Start, which may queue yet another scene, so the loop repeats.
    /// </summary>
    static void Settle()
    {
        while (SceneManager.Flush()) Engine.Frame();
    }

    /// <summary>
    /// Builds the objects a scene file would hold. The stub GameObject records the active scene
    /// when it is created, so everything made here is unloaded together with that scene.
    /// </summary>
    static void Build(string scene)
    {
        ui.Clear();
        player = null;
        if (scene == "MainMenu")
        {
            var menu = Make("MenuManager", 0, 0).AddComponent<MenuManager>();
            Panel("UnJugador", null, true, menu.UnJugadorButton);
            Panel("Multijugador", null, true, menu.MultijugadorButton);
            var levelSelect = menu.levelSelectMenu = Panel("LevelSelect", null, false);
            Panel("ExitLevelSelect", levelSelect, true, menu.ExitLevelSelectMenu);
            Action[] starts = { menu.StartLevel1, menu.StartLevel2, menu.StartLevel3, menu.StartLevel4, menu.StartLevel5 };
            // All five level buttons are created locked and handed to the menu in levelButtons.
            menu.levelButtons = starts.Select((start, i) => Panel("Level" + (i + 1), levelSelect, true, start, false)).ToArray();
            menu.medalla = Panel("Medalla", null, false);
        }
        else if (scene == "Multijugador")
        {
            network = Make("NetworkManager", 0, 0).AddComponent<NetworkManager>();
            Make("ConsoleManager", 0, 0, network.transform).AddComponent<ConsoleManager>();
            var online = Make("OnlineManager", 0, 0).AddComponent<OnlineManager>();
            online.netManager = network;
            var matchmaking = Make("Matchmaking", 0, 0).AddComponent<Matchmaking>();
            matchmaking.search = Panel("SearchPanel", null, true);
            matchmaking.searching = Panel("SearchingPanel", null, false);
            Panel("Search", matchmaking.search, true, () => { matchmaking.Search(); online.onSearch(); });
            Panel("Cancel", matchmaking.searching, true, () => { matchmaking.Cancel(); online.CancelSearch(); });
        }
        else
        {
            // One plain layout serves every level.
            mainCamera = Make("Main Camera", 0, 0, null, "MainCamera");
            mainCamera.AddComponent<CameraControllers>();
            // The ground is 30 wide and 1 tall, centred at y -0.5. Its top is therefore y 0, and
            // it spans x -15 to 15. A player of radius 0.5 stays on it while the player's centre
            // lies between x -15.5 and 15.5.
            Make("Ground", 0, -0.5f, null, "Ground").AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
            // Grab objects are triggers, so Physics2D.Step never lands a body on them. They are
            // found by their tag and by overlap.
            Make("Grab", 0, 4, null, "Grab").AddComponent<CircleCollider2D>().isTrigger = true;
            redHold = Make("GrabRed", -3, 4, null, "Grab");
            redHold.AddComponent<CircleCollider2D>().isTrigger = true;
            redHold.AddComponent<SpriteRenderer>();
            var blink = redHold.AddComponent<GrabRed>();
            blink.tiempoEncendido = 3;
            blink.tiempoApagado = 2;
            var throne = Make("Throne", 0, 10, null, "Throne").AddComponent<BoxCollider2D>();
            throne.size = new Vector2(2, 1);
            throne.isTrigger = true;
            var game = Make("GameController", 0, 0).AddComponent<GameControllerSingle>();
            game.winUI = Panel("WinPanel", null, false);
            Panel("SiguienteNivel", game.winUI, true, game.SiguienteNivel);
            Panel("ReturnToMenu", game.winUI, true, game.ReturnToMenu);
            game.retryUI = Panel("RetryPanel", null, false);
            Panel("Retry", game.retryUI, true, game.Retry);
            Panel("ReturnToMenu", game.retryUI, true, game.ReturnToMenu);
            // The same player is given both to the game controller and to the static field that
            // State reads.
            game.player = player = BuildPlayer();
        }
    }

    static Player BuildPlayer()
    {
        // The centre at y 0.5 and the default radius of 0.5 put the collider's bottom exactly on
        // the ground's top at 0. Physics2D.Step therefore stops every fall there, and the player
        // rests at 0.50.
        var body = Make("Player", 0, 0.5f, null, "Player");
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<CircleCollider2D>();
        var controller = body.AddComponent<Controller2D>();
        controller.animator = body.AddComponent<Animator>();
        controller.sprite = Make("Sprite", 0, 0, body.transform);
        controller.landMark = Make("LandMark", 0, 0, body.transform);
        controller.landMark.SetActive(false);
        controller.jumpForce = 20;
        // What the scene file sets on the [SerializeField] private fields.
        foreach (var (field, x, y) in new[] { ("m_GroundCheck1", -0.4f, -0.45f), ("m_GroundCheck2", 0.4f, -0.6f), ("m_GrabCheck", 0f, 0f) })
            typeof(Controller2D).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, Make(field, x, y, body.transform).transform);
        var newPlayer = body.AddComponent<Player>();
        newPlayer.controller = controller;
        return newPlayer;
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    // A panel, or a button when it has an OnClick.
    static GameObject Panel(string name, GameObject parent, bool shown, Action onClick = null, bool interactable = true)
    {
        // Buttons are children of their panel, so they count as shown only while that panel is
        // also active.
        var panel = Make(name, 0, 0, parent?.transform);
        panel.SetActive(shown);
        // Only entries with an OnClick get a Button, and a click needs one. State marks a Button
        // that is not interactable as locked.
        if (onClick != null) panel.AddComponent<Button>().interactable = interactable;
        ui.Add((name, panel, onClick));
        return panel;
    }

    /// <summary>
    /// Builds one line per command: the scene; then player details inside a level; then the shown
    /// UI; then network details once the lobby exists; and finally the two saved progress values.
    /// </summary>
    static string State()
    {
        var state = "scene " + SceneManager.GetActiveScene().name;
        if (player != null)
        {
            var controller = player.controller;
            Vector3 at = player.transform.position, mark = controller.landMark.transform.localPosition;
            // Facing is the sprite's x scale, which is 1 or -1 in the tests. Only the animator
            // flags that are true are appended.
            state += $" | player ({at.x:0.00}, {at.y:0.00}) facing {controller.sprite.transform.localScale.x}"
                + string.Concat(new[] { "Jumping", "Grabing", "Drinking" }.Where(controller.animator.GetBool).Select(a => " " + a))
                + (controller.landMark.activeSelf ? $" | landMark ({mark.x:0.00}, {mark.y:0.00})" : "")
                + $" | camera {mainCamera.transform.position.y:0.00} | red hold {(redHold.GetComponent<Collider2D>().enabled ? "on" : "off")}";
        }
        // Entries are listed in creation order, so the tests' expected strings depend on the order
        // in which Build makes the panels.
        state += " | shown:" + string.Concat(ui.Where(u => u.panel.activeInHierarchy)
            .Select(u => " " + u.name + (u.panel.GetComponent<Button>()?.interactable == false ? "(locked)" : "")));
        if (network != null)
        {
            // The client lists are static in the network stub, so every manager in the process
            // reports the same clients.
            var clients = network.ConnectedClientsList;
            state += $" | net {(network.IsServer ? network.IsClient ? "host" : "server" : network.IsClient ? "client" : "not connected")} {network.LocalClientId}"
                + $" | clients [{string.Join(",", clients.Select(c => c.ClientId))}] | searching ["
                + string.Join(",", clients.Where(c => c.PlayerObject.GetComponent<Player>().isSearchingGame).Select(c => c.ClientId))
                + $"] | registered scenes [{string.Join(",", network.NetworkConfig.RegisteredScenes)}]";
        }
        // Keys that were never set read as 0.
        return state + $" | Level {PlayerPrefs.GetInt("Level")} GameCompleted {PlayerPrefs.GetInt("GameCompleted")}";
    }
}
