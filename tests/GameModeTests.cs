using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameModeTests : IClassFixture<ServerFixture>
{
    readonly int port;

    public GameModeTests(ServerFixture server) { port = server.Port; }

    static GameObject Player { get { return GameState.playerRigidBody; } }

    /// <summary>
    /// Sends OnCollisionEnter the way a physics contact would, with a Collision whose gameObject is
    /// `by`. The stub's SendMessage passes the collision only to a receiver that takes a parameter,
    /// and it logs an error if no component has that method.
    /// </summary>
    static void Touch(TutorialCollusion checkpoint, GameObject by)
    {
        checkpoint.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = by });
    }

    [Fact]
    public void SurfStartPlacesThePlayerOnARandomMapAndJoinsItsRoom()
    {
        // Host.Load resets mapIdx to -1 and this test passes no setup, so the map is not fixed.
        // The test only checks that it is one of the twelve maps, 0 to 11.
        Host.Load("surf", port);
        int map = GameState.mapIdx;
        Assert.InRange(map, 0, 11);
        GamaManagerSurf surf = Object.FindObjectOfType<GamaManagerSurf>();
        GameManager gm = GameState.gameManagerSingle;
        Assert.Equal(surf.SurfBaslangiclar[map].position, Player.transform.position);
        // Exactly one of the twelve map roots may stay active, and it must be the chosen one.
        Assert.Equal(new[] { map }, Enumerable.Range(0, 12).Where(i => surf.SurfHaritalar[i].activeSelf));
        Assert.Same(gm.haritaBilgi.SurfHaritaSkybox[map], RenderSettings.skybox);
        Assert.DoesNotContain(surf.SurfBaslangiclar, t => t.gameObject.activeSelf);
        // The room name is built from the map index, so map 4 gives "Surf_4_0_Easy".
        string room = "Surf_" + map + "_0_Easy";
        Assert.Equal(room, Network.i.serverMapIsim);
        using Peer peer = new Peer(port);
        Host.Until(() => Network.i.socket.IsConnected);
        // The query is sent again on every round because a reply sent before the game has joined
        // would not list the room. The loop ends once some listallgames reply has the room among
        // the keys of res.
        Host.Until(() => { peer.Emit("listallgames", new { }); return peer.Has("listallgames", d => d.GetProperty("res").TryGetProperty(room, out _)); });
    }

    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    public void SnowIsOffOnMapTenOnly(int map, bool snow)
    {
        // The setup runs after Load has reset mapIdx to -1, so the value set here survives into
        // the scene.
        Host.Load("surf", 0, () => GameState.mapIdx = map);
        Assert.Equal(map, GameState.mapIdx);
        Assert.Equal(snow, GameState.gameManagerSingle.ParticleKarlar.activeSelf);
    }

    [Fact]
    public void SurfEventsScoreRespawnAndSendTheCompletedLevel()
    {
        // Fixing map 4 gives a known start point and a known room for the peer to join.
        Host.Load("surf", port, () => GameState.mapIdx = 4);
        using Peer peer = new Peer(port);
        peer.Emit("joinroom", new { room = "Surf_4_0_Easy" });
        Host.Until(() => peer.Has("playersPos"));
        IGameManager mode = GameState.GameManager;
        ScoreManager sm = GameState.gameManagerSingle.sm;
        Vector3 start = Object.FindObjectOfType<GamaManagerSurf>().SurfBaslangiclar[4].position;

        // The handlers are called directly with null arguments. One score box gives a score of 1,
        // and a jump box puts the player 5 units above the map start, at start + (0, 5, 0).
        mode.Olay_CarpismaSkorKutusu(null, null);
        mode.Olay_CarpismaZiplamaKutusu(null, null);
        Assert.Equal(1, sm.Score);
        Assert.Equal(start + Vector3.up * 5, Player.transform.position);
        Player.transform.position = new Vector3(0, -100, 0);
        // A fall sends the player back to the start of the same map and clears the score to 0.
        mode.Olay_OyuncuDustu(null, null);
        Assert.Equal((start, 4, 0), (Player.transform.position, GameState.mapIdx, sm.Score));

        mode.Olay_CarpismaSkorKutusu(null, null);
        mode.Olay_CarpismaSkorKutusu(null, null);
        // After two score boxes, completing the level moves the score of 2 into ServerScore,
        // resets the local score and respawns the player. The server must then relay a
        // levelcomplete whose score is 2.
        mode.Olay_LevelTamamlandi(null, null);
        Assert.Equal((2, 0, start), (GameState.ServerScore, sm.Score, Player.transform.position));
        Host.Until(() => peer.Has("levelcomplete", d => d.GetProperty("res").GetProperty("score").GetInt32() == 2));

        GameState.randomMap = true;
        // With randomMap set, a single call may pick map 4 again, so the setup is repeated over
        // frames until a different map comes up.
        Host.Until(() => { mode.baslangicAyarlama(); return GameState.mapIdx != 4; });
    }

    [Fact]
    public void TutorialCheckpointsPlayTheirVideoOnce()
    {
        Host.Load("tutorial");
        GameManagerTutorial tutorial = GameManagerTutorial.i;
        Rigidbody rb = Player.GetComponent<Rigidbody>();
        TutorialCollusion[] checkpoints = Object.FindObjectsOfType<TutorialCollusion>();
        GameObject[] controls = ControlTypesManager.i.kontroller;

        // Touching checkpoint 1 must freeze the player (isKinematic), play clip 1 with its caption
        // and hide every control.
        Touch(checkpoints[1], Player);
        Assert.True(rb.isKinematic && tutorial.vp.isPlaying && tutorial.vidContainer.activeSelf);
        Assert.Same(tutorial.vc[1], tutorial.vp.clip);
        Assert.Equal("Tutorial 1", tutorial.txtVideo.text);
        Assert.DoesNotContain(controls, c => c.activeSelf);
        tutorial.OnBtnCloseClicked();
        Assert.False(rb.isKinematic || tutorial.vp.isPlaying);
        // Closing the video unfreezes the player and brings back only the first control.
        Assert.Equal(new[] { true, false }, controls.Select(c => c.activeSelf));

        // A second touch of a checkpoint already seen does not replay it, and a touch by an object
        // other than the player does not count.
        Touch(checkpoints[1], Player);
        Assert.False(tutorial.vp.isPlaying);
        Touch(checkpoints[2], new GameObject("box"));
        Assert.False(tutorial.vp.isPlaying);
        Touch(checkpoints[2], Player);
        Assert.Same(tutorial.vc[2], tutorial.vp.clip);
        tutorial.OnBtnCloseClicked();

        Player.transform.position = new Vector3(0, -100, 0);
        // After a fall the player returns to the start of checkpoint 2, the last one reached. The
        // test expects that checkpoint to play its video again afterwards.
        tutorial.Olay_OyuncuDustu(null, null);
        Assert.Equal(tutorial.baslangiclar[2].position, Player.transform.position);
        Touch(checkpoints[2], Player);
        Assert.True(tutorial.vp.isPlaying);

        // The checkpoint whose TutorialIdx is -1 ends the tutorial.
        Touch(checkpoints.First(c => c.TutorialIdx == -1), Player);
        Assert.True(tutorial.completeContainer.activeSelf);
        tutorial.OnCloseTutorial();
        // Per the stub's scene manager, the load requested on close is carried out at the start of
        // the next frame, so one frame must run before the scene is checked.
        EngineHost.Frame(0.05f);
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GroundCheckSetsTheAnimatorFromTheHeightAboveGround()
    {
        Host.Load("surf");
        MpGroundCheck ground = Player.GetComponent<MpGroundCheck>();
        // Each height is followed by one frame so the ground check runs. At 0.5 the player counts
        // as running, and at 5 or 20 as jumping.
        foreach ((float y, bool running) in new[] { (0.5f, true), (5f, false), (20f, false) })
        {
            Player.transform.position = new Vector3(0, y, 0);
            EngineHost.Frame(0.05f);
            Assert.Equal((running, !running), (ground.anim.GetBool("isRunning"), ground.anim.GetBool("isJumping")));
        }
        Assert.True(ground.anim.GetBool("isSurfMode"));
        // Leaving surf mode clears isSurfMode on the next frame.
        GameState.OyunMode = OyunMode.Showcase;
        EngineHost.Frame(0.05f);
        Assert.False(ground.anim.GetBool("isSurfMode"));

        // With the animator marked uninitialized, the ground check still sets its own isRunning
        // but leaves the animator's parameter unchanged.
        ground.anim.isInitialized = false;
        Player.transform.position = new Vector3(0, 0.5f, 0);
        EngineHost.Frame(0.05f);
        Assert.True(ground.isRunning);
        Assert.False(ground.anim.GetBool("isRunning"));
    }

    [Fact]
    public void BillboardTurnsWithTheCamera()
    {
        Host.Load("surf");
        // A quarter turn about the y axis: x and z are 0, and y and w are both sin 45° = cos 45° ≈
        // 0.7071068.
        Quaternion turn = new Quaternion(0, 0.7071068f, 0, 0.7071068f);
        Camera.main.transform.rotation = turn;
        EngineHost.Frame(0.05f);
        Quaternion label = Object.FindObjectOfType<Billboard>().transform.rotation;
        // The quaternions are compared one component at a time, within 1e-4 to allow for float
        // rounding.
        Assert.Equal(new[] { turn.x, turn.y, turn.z, turn.w }, new[] { label.x, label.y, label.z, label.w }, (a, b) => System.Math.Abs(a - b) < 1e-4);
    }

    [Fact]
    public void DebugButtonsSwitchPhysicsAndLighting()
    {
        Host.Load("surf");
        Rigidbody rb = Player.GetComponent<Rigidbody>();
        // The debug GUI is hidden, yet the test expects EngineHost.Click to reach its buttons by
        // their labels.
        Assert.False(GameState.FB.showGui);
        Assert.True(rb.isKinematic);
        EngineHost.Click("rb false");
        EngineHost.Frame(0.05f);
        Assert.False(rb.isKinematic);
        EngineHost.Click("rb true");
        EngineHost.Frame(0.05f);
        Assert.True(rb.isKinematic);
        // Clearing the environment first means the Same check can only pass if the "gi" button set
        // it.
        DynamicGI.environment = null;
        EngineHost.Click("gi");
        EngineHost.Frame(0.05f);
        Assert.Same(RenderSettings.skybox, DynamicGI.environment);
    }
}
