/*
 * Keeps one in-game Socket.IO connection, joins a map room and mirrors the other players in it.
 * Start sets up the socket and connects after a delay. connect registers the event handlers:
 * "open" leads to joining the room, and "register" supplies this client's id, which later updates
 * use to skip its own entry. Position updates create, place and show avatars, kept in a dictionary
 * by player id; info updates label them; leave and room-change events hide them. Moves, level
 * results and player info go out as JSON objects through the same socket.
 */
using SocketIO;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using UnityEngine.SceneManagement;
public class Network : MonoBehaviour
{

    public SocketIOComponent socket;

    public GameObject playerPrefab;


    public string thisPlayerId;
    /// <summary>
    /// Read by each NetworkPlayer every frame: true eases avatars toward their targets, false snaps
    /// them there.
    /// </summary>
    public bool interp;
    /// <summary>
    /// Room joined on connect; copied from GameState in Start and replaced by MapChanged.
    /// </summary>
    public string serverMapIsim;

    /// <summary>
    /// Set in Awake so other components can reach the instance from their own Start.
    /// </summary>
    public static Network i;    
    // The room joined, under the name GameState gives it.
    public static string activeRoomLevel
    {
        get { return GameState.ServerMapIsim; }
        set { GameState.ServerMapIsim = value; }
    }
    // The level part of the room: "r5/l2" gives "l2".
    public static string activeLevel
    {
        // With no '/' IndexOf returns -1, so the whole name is returned.
        get { return activeRoomLevel.Substring(activeRoomLevel.IndexOf('/') + 1); }
    }
    private string rank_str;
    private string nick;
    private int rank_id;
    private int score;

    GameObject go;


    /// <summary>
    /// Maps server player ids to avatar objects; OnPlayersPos adds entries, and nothing here
    /// removes them, they are only hidden.
    /// </summary>
    Dictionary<string, GameObject> players = new Dictionary<string, GameObject>();

    private void Awake()
    {
        i = this;


    }
    void Start()
    {
        serverMapIsim = GameState.ServerMapIsim;
        // The socket stays disabled with autoConnect off until connect has registered the
        // handlers.
        this.socket.enabled = false;
        this.socket.autoConnect = false;
        socket.url = GameState.ServerURL;

        if (GameState.ServerURL.Length > 0)
        {
            // Connects three seconds later; with an empty URL no connection is made.
            Invoke("connect", 3f);
        }
        else
        {
            Debug.LogWarning("GameState.ServerURL.Length < 0 baglanilmayacak");
        }
        // Resends player info every 10 seconds from 10 seconds on, whether or not a URL was set.
        InvokeRepeating("RankGuncelle", 10, 10f);
    }
    public void connect()
    {
        this.socket.enabled = true;
        this.socket.autoConnect = true;
        socket.On("open", OnConnected);
        socket.On("register", OnRegister);
        socket.On("disconnected", OnDisconnected);
        socket.On("leaveroom", OnLeaveRoom);
        socket.On("connectToRoom", OnConnectToRoom);
        socket.On("playersPos", OnPlayersPos);
        socket.On("playersinfo", OnPlayersInfo);
        socket.On("levelcomplete", OnLevelComplete);
        socket.On("info", OnInfo);
        socket.On("dc", OnDc);

        // Closes any current connection first, so Connect starts a fresh one with the handlers
        // above in place.
        socket.Close();
        socket.Connect();
    }

    private void OnDc(SocketIOEvent obj)
    {
        Debug.LogWarning("OnDc");
        // A "dc" event from the server closes the socket on this side.
        this.socket.Close();
    }

    private void OnInfo(SocketIOEvent e)
    {
        Debug.Log("OnInfo");
        // Any exception while reading msg, time or hide is logged, and the message is not shown.
        try
        {
            string msg = e.data["msg"].str;
            float time = e.data["time"].n;
            bool hide = e.data["hide"].b;
            ScoreBoardManager.i.InfoGoster(msg, time, hide);

        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }

    private void OnLevelComplete(SocketIOEvent e)
    {
        Debug.Log("OnLevelComplete");

        try
        {
            string nick = e.data["res"]["nick"].str;
            float time = e.data["res"]["time"].n;
            // The score arrives as a JSON number and is truncated to int.
            int score = (int)e.data["res"]["score"].n;
            ScoreBoardManager.i.MultiLevelSonuAyarla(nick, time, score);

        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }
    private void OnPlayersInfo(SocketIOEvent e)
    {
        Debug.Log("OnPlayersInfo");

        try
        {
            // Each key under res is a player id.
            foreach (string id in e.data["res"].keys)
            {
                string nick = e.data["res"][id]["nick"].str;
                string rank_str = e.data["res"][id]["rank_str"].str;
                int rank_id = (int)e.data["res"][id]["rank_id"].n;
                int score = (int)e.data["res"][id]["score"].n;

                Debug.Log(id);
                Debug.Log(nick);
                Debug.Log(rank_str);
                Debug.Log(rank_id);
                Debug.Log(score);


                // This client's own entry is skipped; it has no avatar in players.
                if (id == this.thisPlayerId)
                { continue; }
                // Info for a player whose avatar OnPlayersPos has not yet created is logged and
                // dropped.
                if (!players.ContainsKey(id))
                {
                    Debug.LogWarning("players hazir degil '" + id + "'");
                    continue;
                }
                GameObject p = players[id];

                NetworkPlayer np = p.GetComponent<NetworkPlayer>();
                np.CanvasAyarla(nick, rank_str,  rank_id,  score);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }
    private void OnPlayersPos(SocketIOEvent e)
    {
        try
        {
            // Unlike OnPlayersInfo, the player id comes from each entry's id field, not from its
            // key.
            foreach (string key in e.data["res"].keys)
            {
                if (e.data["res"][key]["id"].str == this.thisPlayerId)
                {
                    continue;
                }


                GameObject p;
                bool newp = false;
                if (!players.ContainsKey(e.data["res"][key]["id"].str))
                {
                    // A first sighting creates the avatar at the origin and registers it under the
                    // id.
                    p = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);

                    players.Add(e.data["res"][key]["id"].str, p);
                    Debug.Log("yeni player eklendi" + e.data["res"][key]);
                    newp = true;
                }


                p = players[e.data["res"][key]["id"].str];

                // Fields missing from the entry keep the avatar's current values; ry and rw are
                // the raw y and w quaternion components.
                float x = p.transform.position.x;
                float y = p.transform.position.y;
                float z = p.transform.position.z;
                float ry = p.transform.rotation.y;
                float rw = p.transform.rotation.w;

                if (e.data["res"][key].HasField("x"))
                {
                    x = e.data["res"][key]["x"].n;


                }

                if (e.data["res"][key].HasField("y"))
                {
                    y = e.data["res"][key]["y"].n;

                }

                if (e.data["res"][key].HasField("z"))
                {
                    z = e.data["res"][key]["z"].n;

                }
                if (e.data["res"][key].HasField("ry"))
                {
                    ry = e.data["res"][key]["ry"].n;


                }
                if (e.data["res"][key].HasField("rw"))
                {
                    rw = e.data["res"][key]["rw"].n;


                }
                // A new avatar is placed at once so it does not glide in from the origin; for
                // example, a first entry with only x=5 puts it at (5,0,0) with identity rotation.
                if (newp)
                {
                    p.transform.position = new Vector3(x, y, z);
                    p.transform.rotation = new Quaternion(0, ry, 0, rw);
                }
                NetworkPlayer np2 = p.GetComponent<NetworkPlayer>();
                // Existing avatars only get new targets, which NetworkPlayer.Update then moves
                // them toward.
                np2.targetPos = new Vector3(x, y, z);
                np2.targetRot = new Quaternion(0, ry, 0, rw);
                // Reactivates avatars hidden by OnLeaveRoom or OnConnectToRoom.
                p.SetActive(true);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }


    private void OnLeaveRoom(SocketIOEvent e)
    {
        try
        {
            Debug.Log("OnLeaveRoom" + e.data["id"]);

            if (players.ContainsKey(e.data["id"].str))
            {
                GameObject p = players[e.data["id"].str];
                // The avatar is hidden, not destroyed, and stays in players so a later position
                // update reuses it.
                p.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Player bulunamadı: " + e.data["id"].str);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }


    }
    private void OnConnected(SocketIOEvent e)
    {
        Debug.Log("connected");

        // The "open" event joins the room stored in serverMapIsim.
        ConnectToRoom(serverMapIsim);
    }
    private void OnRegister(SocketIOEvent e)
    {
        try
        {
            Debug.Log("Succesfully registered, with id: " + e.data);

            // OnPlayersPos and OnPlayersInfo compare against this id to skip this client's own
            // entry.
            this.thisPlayerId = e.data["id"].str;
            Debug.Log("thisPlayerId: " + thisPlayerId);
            // Player info is first sent three seconds after registration; RankGuncelle repeats it
            // every 10 seconds.
            Invoke("SendPlayerInfo", 3);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }
    private void OnDisconnected(SocketIOEvent e)
    {
        Debug.Log("player disconnected: " + e.data);

        string id = e.data["id"].str;
    }

    private void OnConnectToRoom(SocketIOEvent e) {
        try
        {
            Debug.Log("OnConnectToRoom Network.cs: " + e.data["room"].ToString());

            // Hides every active avatar when a room is joined; each one reappears when a position
            // update for it arrives, because OnPlayersPos reactivates it.
            NetworkPlayer[] allplayers = FindObjectsOfType<NetworkPlayer>();
            foreach (NetworkPlayer item in allplayers)
            {
                item.gameObject.SetActive(false);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }


    }
    /// <summary>
    /// Last values sent by Move; they are static, so all instances share them, and they start at
    /// zero.
    /// </summary>
    private static float last_x;
    private static float last_y;
    private static float last_z;
    private static float last_ry;
    private static float last_rw;

    public void Move(Transform t)
    {
        try
        {
            float f = 0.001f;
            
            // Sends only when one of the five values differs by more than 0.001 from what was last
            // sent; for example, x going from 1.0000 to 1.0005 sends nothing. At the origin with
            // identity rotation the first call still sends, because rw 1 differs from the initial
            // 0.
            if (Mathf.Abs(last_x-t.position.x ) > f || Mathf.Abs(last_y - t.position.y) > f || Mathf.Abs(last_z - t.position.z) > f || Mathf.Abs(last_ry- t.rotation.y) > f || Mathf.Abs(last_rw- t.rotation.w) > f)
            {
                
                JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

                data.AddField("x", t.position.x);
                data.AddField("y", t.position.y);
                data.AddField("z", t.position.z);

                data.AddField("ry", t.rotation.y);
                data.AddField("rw", t.rotation.w);

                // Recorded only when sent, so slow drift builds up until it crosses the threshold.
                last_x = t.position.x;
                last_y = t.position.y;
                last_z = t.position.z;
                last_ry = t.rotation.y;
                last_rw = t.rotation.w;

                socket.Emit("move", data);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }

    } 
    public void MoveForce(Transform t)
    {
        Debug.Log("MoveForce");

        // Sends whether or not anything changed and leaves the last_ values alone, so Move keeps
        // comparing with its own last send; NetworkTransformUpdate calls this on each room join.
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

        data.AddField("x", t.position.x);
        data.AddField("y", t.position.y);
        data.AddField("z", t.position.z);
        data.AddField("ry", t.rotation.y);
        data.AddField("rw", t.rotation.w);
        socket.Emit("move", data);

    }

    public void SendLevelComplete(string nick, int score, float time)
    {
        Debug.Log("SendLevelComplete");

        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

        // Convert.ToInt32 rounds to the nearest whole number, so 83.6 becomes 84.
        int time2 = System.Convert.ToInt32(time);
        string timestr = TimeManager.RenderTime(time2);
        Debug.LogWarning("OnLevelComplete: " + nick + " " + time + " " + score + " " + time2 + " " + timestr);
        // Only a positive rounded time changes the nick: it is cut to 15 characters and followed
        // by the rendered time in brackets.
        if (time2 > 0)
        {
            if (nick.Length > 15)
            {
                nick = nick.Substring(0, 15);

            }
            nick = string.Format("{0} [{1}]", nick, timestr);
        }
        data.AddField("nick", nick);
        data.AddField("score", score);
        // The unrounded float time is sent, not time2.
        data.AddField("time", time);
        socket.Emit("levelcomplete", data);

    }
    public void SendPlayerInfo()
    {
        // Rank, nick and score are read again on each call, so the periodic resend picks up
        // changes.
        rank_str = GameManagerHelpers.RankBelirle();
        rank_id = GameManagerHelpers.RankIndexBul(rank_str);
        nick = Prefs.ServerNick;
        score = GameState.ServerScore;
        Debug.Log("SendPlayerInfo");
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

        data.AddField("nick", nick);
        data.AddField("rank_str", rank_str);
        data.AddField("rank_id", rank_id);
        data.AddField("score", score);
        socket.Emit("playerinfo", data);
    }

    public void ConnectToRoom(string room)
    {
        try
        {
            Debug.Log("ConnectToRoom: " + room);
            // Stored before emitting, so activeLevel reflects the requested room at once.
            activeRoomLevel = room;
            JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
            data.AddField("room", room);
            socket.Emit("joinroom", data);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    void RankGuncelle()
    {
        SendPlayerInfo();
    }

    /// <summary>
    /// Joins the room of the map now in play.
    /// </summary>
    public void MapChanged()
    {
        // Also stored in serverMapIsim, so OnConnected after a reconnect rejoins this room.
        serverMapIsim = GameState.GetServerMapIsim(GameState.OyunMode.ToString(), GameState.mapIdx.ToString(), 0, OyunSeviye.Easy);
        ConnectToRoom(serverMapIsim);
    }

    public void SendCommand(string command)
    {
        // Emits the named event with no payload.
        socket.Emit(command);
    }
}
