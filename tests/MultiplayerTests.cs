/*
 * Tests of the online flow between the game, the node server fixture and Peer clients that act as
 * other players. The scenarios cover server-list pinging, menu connection and server switching,
 * room and level lists, joining and switching rooms, the syncing of remote players and their info,
 * full rooms, position parsing and online counts. MpMenu, Game and PeerInGame load a scene and
 * wait until its socket is connected, so each test starts from a live connection. Several checks
 * rely on the fixture's room limit of 2.
 */
using System.Linq;
using System.Reflection;
using System.Text.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : IClassFixture<ServerFixture>
{
    readonly int port;

    public MultiplayerTests(ServerFixture server) { port = server.Port; }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Uses Host.Find, so it also finds a Text on an inactive object. It throws if no Text has that
    /// name.
    /// </summary>
    static Text Txt(string name) { return Host.Find<Text>(name); }
    static BtnGameMenu[] Buttons() { return Object.FindObjectsOfType<BtnGameMenu>(); }

    void MpMenu()
    {
        Host.Load("mpmenu", port);
        // The socket being connected is not enough; the menu must also have logged "connected
        // menu".
        Host.Until(() => NetworkMenu.socket.IsConnected && Host.Logged("connected menu"));
    }

    void Game(string room)
    {
        Host.Load("game 1", port, () => GameState.ServerMapIsim = room);
        // The game shows the room it joined in quotes, so "r1/l1" appears as "\"r1/l1\"".
        Host.Until(() => Network.i && Network.i.socket.IsConnected && Txt("txt_room").text == "\"" + room + "\"");
    }

    /// <summary>The game in room, and a second player there at (5, 1, 5).</summary>
    Peer PeerInGame(string room, out NetworkPlayer remote)
    {
        Game(room);
        Peer peer = new Peer(port);
        peer.Emit("joinroom", new { room });
        peer.Emit("move", new { x = 5, y = 1, z = 5, ry = 0, rw = 1 });
        // Frames run until a NetworkPlayer appears for the peer after its move.
        Host.Until(() => Object.FindObjectOfType<NetworkPlayer>());
        remote = Object.FindObjectOfType<NetworkPlayer>();
        return peer;
    }

    [Fact]
    public void ServerListPingsEachServerAndPicksTheLowestAverage()
    {
        // "dead" points at a free port where nothing listens, so it never answers.
        Scenes.Servers = new() { { "dead", Scenes.Address(ServerFixture.FreePort()) }, { "live", Scenes.Address(port) } };
        Host.Load("serverlist", port);
        Text best = Txt("txt_bestserver");
        BtnServerList dead = Object.FindObjectsOfType<BtnServerList>().First(b => b.txt_name.text == "dead");
        var seen = new System.Collections.Generic.HashSet<string>();
        // Near real time, so that no two pongs land between two checks of the count.
        Host.Until(() => { seen.Add(best.text); return best.text.StartsWith("best server"); }, 0.01f);
        // The countdown must be seen at both ends, 5 and 1.
        Assert.Contains("selecting best server in 5 ...", seen);
        Assert.Contains("selecting best server in 1 ...", seen);
        Assert.Matches(@"^best server: live with \d+\.\d\d avg ping$", best.text);
        // The dead server has counted no pings.
        Assert.Equal(0, dead.pingsay);
        Assert.Equal(("live", Scenes.Address(port)), (ServerListManager.SelectedServerName, ServerListManager.SelectedServerAdress));
        // One more frame carries out the load of the multiplayer menu after the choice.
        EngineHost.Frame(0.05f);
        Assert.Equal("mpmenu", Scene);
    }

    [Fact]
    public void ServerButtonReconnectsToTheChosenUrlASecondLater()
    {
        MpMenu();
        // Adding b=1 makes the new url differ from the current one, so the check after
        // reconnecting proves the chosen url is used.
        string url = Scenes.Address(port).Replace("EIO=4", "EIO=4&b=1");
        Object.FindObjectOfType<BtnServer>().On_BtnServer(url);
        Assert.False(NetworkMenu.socket.IsConnected);
        // After 0.9 s of game time the old server is still shown; the reconnect comes only after
        // about a second.
        Host.For(0.9f);
        Assert.Equal("local", Txt("txt_server").text);
        Host.Until(() => NetworkMenu.socket.IsConnected);
        Assert.Equal(url, NetworkMenu.socket.url);
        // The label shows the ws address of the host root, not the chosen url with its query.
        Assert.Equal("ws://127.0.0.1:" + port + "/", Txt("txt_server").text);
    }

    [Fact]
    public void ServerSelectGoesBackToTheListWithoutChoosing()
    {
        Scenes.Servers = new() { { "live", Scenes.Address(port) } };
        MpMenu();
        Object.FindObjectOfType<NetworkMenu>().On_BtnServerSelect();
        Assert.False(NetworkMenu.socket.IsConnected);
        Host.Until(() => Scene == "serverlist");
        // Waits for more than six pings, enough for the five-second countdown seen in the first
        // test. The scene must stay on the list and no best server may be shown.
        Host.Until(() => Object.FindObjectOfType<BtnServerList>().pingsay > 6);
        Assert.Equal("serverlist", Scene);
        Assert.Equal("", Txt("txt_bestserver").text);
    }

    [Fact]
    public void ListsShowEveryRoomAndLevelMostPlayersFirst()
    {
        using Peer peer = new Peer(port);
        // The peer joins before the menu loads, so the counts include it.
        peer.Emit("joinroom", new { room = "r7/l3" });
        MpMenu();
        NetworkMenu menu = Object.FindObjectOfType<NetworkMenu>();
        menu.SendCommand("listrooms");
        // The list command replaces the previous buttons: 100 rooms here, then 20 levels and then
        // 1 game.
        Host.Until(() => Buttons().Length == 100);
        Assert.True(GameObject.Find("PanelListGamesContainer"));
        // Room r7 comes first because it has the most players, and a room button leads to level l1
        // of that room.
        Assert.Equal(("r7", "players 1", "r7/l1"), (Buttons()[0].txt_name.text, Buttons()[0].txt_players.text, Buttons()[0].roomlevel));
        Assert.Equal(("r1", "r1/l1"), (Buttons()[1].txt_name.text, Buttons()[1].roomlevel));
        menu.SendCommand("listlevels");
        Host.Until(() => Buttons().Length == 20);
        // Level l3 comes first with the peer in it, and level buttons lead to room r1.
        Assert.Equal(("l3", "players 1", "r1/l3"), (Buttons()[0].txt_name.text, Buttons()[0].txt_players.text, Buttons()[0].roomlevel));
        menu.SendCommand("listallgames");
        Host.Until(() => Buttons().Length == 1);
        // Only games with players are listed, so r7/l3 is the only entry.
        Assert.Equal(("r7/l3", "r7/l3"), (Buttons()[0].txt_name.text, Buttons()[0].roomlevel));
    }

    [Fact]
    public void JoiningAListedGameLoadsTheGameInThatRoomAndItsLevel()
    {
        MpMenu();
        Object.FindObjectOfType<NetworkMenu>().SendCommand("listlevels");
        Host.Until(() => Buttons().Length == 20);
        Buttons().First(b => b.txt_name.text == "l2").On_BtnGameMenuClicked();
        // The click closes the menu's socket at once; the game scene then connects to r1/l2 and
        // loads level l2 as a scene of its own.
        Assert.False(NetworkMenu.socket.IsConnected);
        Host.Until(() => Scene == "game 1" && Network.i && Network.i.socket.IsConnected && Txt("txt_room").text == "\"r1/l2\"");
        Assert.True(SceneManager.GetSceneByName("l2").IsValid());
    }

    [Theory]
    [InlineData("l2", "l2")]
    [InlineData("l4", "l1")]
    [InlineData("l6", "l3")]
    [InlineData("l0", "l1")]
    [InlineData("menu", "l1")]
    public void LevelNamesMapOntoTheThreeLayouts(string level, string layout)
    {
        // l1 to l3 keep their own layout, and l4 and l6 wrap to l1 and l3. l0 and a name that is
        // not a level both fall back to l1.
        Assert.Equal(layout, LevelManager.CheckSceneName(level, 3));
    }

    [Fact]
    public void RoomButtonSwitchesRoomAndLoadsItsLevel()
    {
        Game("r1/l1");
        GameObject container = GameObject.Find("PanelListGamesContainer");
        Object.FindObjectsOfType<BtnGame>().First(b => b.roomlevel == "r2/l1").On_BtnGameClicked();
        Host.Until(() => Txt("txt_room").text == "\"r2/l1\"");
        // Switching rooms removes the room buttons and hides their container.
        Assert.Empty(Object.FindObjectsOfType<BtnGame>());
        Assert.False(container.activeSelf);
        // The game is loaded again so the list is fresh. This switch also changes the level, so l2
        // must be loaded.
        Game("r1/l1");
        Object.FindObjectsOfType<BtnGame>().First(b => b.roomlevel == "r3/l2").On_BtnGameClicked();
        Host.Until(() => SceneManager.GetSceneByName("l2").IsValid() && Network.i.socket.IsConnected && Txt("txt_room").text == "\"r3/l2\"");
    }

    [Fact]
    public void MainMenuButtonClosesTheGameSocketAndLoadsTheMenu()
    {
        Game("r1/l1");
        Object.FindObjectOfType<BtnMainMenu>().On_BtnMainMenu();
        // The game socket is closed at once, and the Menu scene comes later.
        Assert.False(Network.i.socket.IsConnected);
        Host.Until(() => Scene == "Menu");
    }

    [Fact]
    public void PlayersInOneRoomSeeEachOthersMoves()
    {
        using Peer peer = PeerInGame("r9/l1", out NetworkPlayer remote);
        // The peer's first move places the remote player directly, with no movement toward it.
        Assert.Equal(new Vector3(5, 1, 5), remote.transform.position);
        peer.Emit("move", new { x = 7, y = 1, z = 5, ry = 0, rw = 1 });
        Host.Until(() => remote.targetPos.x == 7);
        EngineHost.Frame(0.05f);
        // After the target moves to x = 7, one frame must leave the player strictly between 5 and
        // 7, so it is moving toward the target rather than jumping to it.
        Assert.InRange(remote.transform.position.x, 5.01f, 6.99f);
        peer.Emit("move", new { x = 50, y = 1, z = 5, ry = 0, rw = 1 });
        // A move to x = 50 must end exactly there. The same peer must still have only one
        // NetworkPlayer.
        Host.Until(() => remote.transform.position.x == 50);
        Assert.Single(Object.FindObjectsOfType<NetworkPlayer>());

        GameState.playerRigidBody.transform.position = new Vector3(1, 2, 3);
        string me = Network.i.thisPlayerId;
        // Waits until the peer sees this player at x = 1.
        Host.Until(() => peer.Has("playersPos", d => d.GetProperty("res").TryGetProperty(me, out JsonElement p) && p.GetProperty("x").GetSingle() == 1));
        int sent = peer.Got.Count(g => g.name == "playersPos");
        Host.For(1);
        // While the player stands still for a second, no further playersPos must reach the peer.
        Assert.Equal(sent, peer.Got.Count(g => g.name == "playersPos"));
        Assert.Matches(@"^ping: \d+\.\d\d$", Txt("txt_ping").text);
        Network.i.ConnectToRoom("r99/l1");
        // Switching this game to another room hides the peer's player.
        Host.Until(() => !remote.gameObject.activeSelf);
    }

    [Fact]
    public void RemotePlayersHideWhenIdleOrGoneAndShowTheirInfo()
    {
        using Peer peer = PeerInGame("r10/l1", out NetworkPlayer remote);
        peer.Emit("playerinfo", new { nick = "peer", rank_str = "Gumus", rank_id = 2, score = 150 });
        Host.Until(() => remote.txtNick.text == "peer");
        Assert.True(remote.imgRank.gameObject.activeSelf);
        // Rank id 2 selects the third sprite of the scoreboard, and an empty rank hides the image.
        Assert.Same(ScoreBoardManager.i.replaceImages[2], remote.imgRank.sprite);
        peer.Emit("playerinfo", new { nick = "peer", rank_str = "", rank_id = 0, score = 0 });
        Host.Until(() => !remote.imgRank.gameObject.activeSelf);

        Host.For(remote.afkCheckInterval * 2);
        // With no move for two AFK intervals, the remote player's model is hidden.
        Assert.False(remote.playerModel.activeSelf);
        peer.Emit("levelcomplete", new { nick = "peer [1:15]", score = 3, time = 75 });
        // The result row shows the nick as sent, including its time tag, then two spaces and the
        // score.
        Host.Until(() => ScoreBoardManager.i.txtSonuclar.text.Contains("peer [1:15]  3"));
        peer.Emit("joinroom", new { room = "r11/l1" });
        Host.Until(() => !remote.gameObject.activeSelf);
        // Once the peer leaves for another room, its player is hidden and the room info counts
        // only this player.
        Assert.Equal("r10/l1: 1 players", ScoreBoardManager.i.txtInfo.text);
    }

    [Fact]
    public void PlayerInfoIsResentEveryTenSecondsAndResultsTagTheTime()
    {
        Game("r12/l1");
        using Peer peer = new Peer(port);
        peer.Emit("joinroom", new { room = "r12/l1" });
        string me = Network.i.thisPlayerId;
        System.Func<int> infos = () => peer.Got.Count(g => g.name == "playersinfo" && g.data.GetProperty("res").TryGetProperty(me, out _));
        // Waits until this player's info has reached the peer more than once.
        Host.Until(() => infos() > 1);
        // Timed at the sender, so the network's delay does not count.
        System.Func<int> sends = () => Host.Logs.Count(l => l == "SendPlayerInfo");
        int sent = sends();
        // Frames of 0.02 s time the interval more finely. The game time between two consecutive
        // send logs must be 10 s ± 0.5.
        Host.Until(() => sends() > sent, 0.02f);
        float first = Time.time;
        Host.Until(() => sends() > sent + 1, 0.02f);
        Assert.InRange(Time.time - first, 9.5f, 10.5f);

        // The long nick is cut to 15 characters, "averyveryverylo", and 75.4 s becomes the tag
        // [1:15], for 1 min 15 s. The 0.4 s result is expected to arrive with the nick unchanged.
        Network.i.SendLevelComplete("averyveryverylongnick", 3, 75.4f);
        Network.i.SendLevelComplete("quick", 1, 0.4f);
        System.Func<string, bool> result = nick => peer.Has("levelcomplete", d => d.GetProperty("res").GetProperty("nick").GetString() == nick);
        Host.Until(() => result("averyveryverylo [1:15]") && result("quick"));
    }

    [Fact]
    public void AFullRoomSendsDcAndTheSocketCloses()
    {
        using Peer one = new Peer(port), two = new Peer(port);
        one.Emit("joinroom", new { room = "r13/l1" });
        two.Emit("joinroom", new { room = "r13/l1" });
        Host.Load("game 1", port, () => GameState.ServerMapIsim = "r13/l1");
        // With the room limit of 2, the two peers fill r13/l1, so the game is sent dc, logs OnDc
        // and closes its socket.
        Host.Until(() => Host.Logged("OnDc"));
        Assert.False(Network.i.socket.IsConnected);
        Assert.Contains("full", ScoreBoardManager.i.txtInfo.text);
    }

    [Fact]
    public void PositionUpdatesKeepWhatTheMessageLeavesOut()
    {
        // The free port has no server, so only local parsing is tested. One frame sets up the
        // scene.
        Host.Load("game 1", ServerFixture.FreePort());
        EngineHost.Frame(0.05f);
        MethodInfo onPos = typeof(Network).GetMethod("OnPlayersPos", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (string json in new[] { "{\"res\":{\"p\":{\"id\":\"p\",\"x\":1,\"y\":2,\"z\":3,\"ry\":0,\"rw\":1}}}", "{\"res\":{\"p\":{\"id\":\"p\",\"x\":9}}}" })
            onPos.Invoke(Network.i, new object[] { new SocketIOEvent("playersPos", new JSONObject(JsonDocument.Parse(json).RootElement)) });
        NetworkPlayer remote = Object.FindObjectOfType<NetworkPlayer>();
        Assert.Equal(new Vector3(1, 2, 3), remote.transform.position);
        // The first update places the player at (1, 2, 3). The partial one changes only the
        // target's x and keeps y and z, giving (9, 2, 3).
        Assert.Equal(new Vector3(9, 2, 3), remote.targetPos);
    }

    [Fact]
    public void MainMenuShowsOnlineCountsPerMap()
    {
        using Peer peer = new Peer(port);
        peer.Emit("joinroom", new { room = "Surf_3_0_Easy" });
        Host.Load("Menu", port);
        // Waits for both the total online count and the panel for map 3, which the peer's
        // Surf_3_0_Easy room fills.
        Host.Until(() => Txt("txtTotalOnline").text.EndsWith("GAMERS ONLINE") && Host.Find<PnlOnlineSay>("PnlOnlineSay 3").gameObject.activeSelf);
        Assert.Matches(@"^\d+ GAMERS ONLINE$", Txt("txtTotalOnline").text);
        Assert.Equal("1 Players", Host.Find<PnlOnlineSay>("PnlOnlineSay 3").txt_onlinesay.text);
        Assert.False(Host.Find<PnlOnlineSay>("PnlOnlineSay 4").gameObject.activeSelf);
        // 2 matches the room limit the fixture starts the server with.
        Assert.Equal(2, GameState.maxplayer);
        Assert.Equal("menu: 1 players", MainMenuScript.i.txtInfo.text);
        Assert.Equal("local", ServerListPanelManager.i.txtAktifServer.text);
    }
}
