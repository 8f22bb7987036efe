using UnityEngine;

/// <summary>
/// State shared by every scene: the chosen map and server, the managers in play and the player's totals.
/// </summary>
public static class GameState
{
    public static FacebookManager FB;
    public static bool internetConnection = true;
    public static GameManager gameManagerSingle;
    public static IGameManager GameManager;
    public static int mapIdx = -1;
    public static bool randomMap;
    public static GameObject playerRigidBody;
    public static string[] ParkourSceneNames = { "tutorial" };
    public static int ParkourMap;
    public static OyunMode OyunMode = OyunMode.Surf;
    // The room the game's Network joins.
    public static string ServerMapIsim = "r1/l1";
    public static int maxplayer;
    public static int ServerScore;
    // A purchase: nothing in the game grants it.
    public static bool RemoveAdsActive;
    public static LoadingManager LoadingManager;
    public static GameObject btnShareShowcase;

    public static Network MPManager
    {
        get { return Network.i; }
    }

    public static string ServerURL
    {
        get { return ServerListManager.SelectedServerAdress; }
    }

    public static string GetServerMapIsim(string gameMode, string mapIsim, int level, OyunSeviye seviye)
    {
        return string.Format("{0}_{1}_{2}_{3}", gameMode, mapIsim, level, seviye);
    }
}
