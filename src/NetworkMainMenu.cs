/*
 * Keeps the main menu's Socket.IO connection, which joins the "menu" room and receives online
 * counts. Start sets up the disabled socket and, if a URL exists, connects after one second;
 * connect registers the handlers and opens a fresh connection. Each "onlineinfo" message rebuilds
 * dictMapOnline and totalOnline and asks OnlineSayManager to refresh its panels, while "info"
 * messages go to MainMenuScript.
 */
using SocketIO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class NetworkMainMenu : MonoBehaviour
{
    public SocketIOComponent socket;


    private OnlineSayManager osm;

    public string thisPlayerId;

    public static NetworkMainMenu i;
    /// <summary>
    /// Map room name to player count, replaced on each onlineinfo message.
    /// </summary>
    public Dictionary<string, int> dictMapOnline;
    public int totalOnline;
    private void Awake()
    {
        i = this;


    }
    void Start()
    {

        this.socket.enabled = false;
        this.socket.autoConnect = false;
        socket.url = GameState.ServerURL;
        osm = this.GetComponent<OnlineSayManager>();


        if (GameState.ServerURL.Length > 0)
        {
            // ConnectWithDelay is public, so other code can also start a connection later with its
            // own delay.
            ConnectWithDelay(1);
        }
        else
        {
            Debug.LogWarning("GameState.ServerURL.Length < 0 baglanilmayacak");
        }

    }
    public void ConnectWithDelay(float delay)
    {
        Invoke("connect", delay);
    }
    public void connect()
    {
        // The URL is read again here, so a server chosen after Start is used.
        socket.url = GameState.ServerURL;
        this.socket.enabled = true;
        this.socket.autoConnect = true;
        socket.On("open", OnConnected);
        socket.On("register", OnRegister);
        socket.On("disconnected", OnDisconnected);
        socket.On("onlineinfo", OnOnlineInfo);
        socket.On("info", OnInfo);
        socket.On("dc", OnDc);

        socket.Close();
        socket.Connect();
    }
    private void OnDc(SocketIOEvent obj)
    {
        Debug.LogWarning("OnDc");
        this.socket.Close();
    }
    private void OnInfo(SocketIOEvent e)
    {
        Debug.Log("OnInfo");
        try
        {
            string msg = e.data["msg"].str;
            float time = e.data["time"].n;
            bool hide = e.data["hide"].b;
            MainMenuScript.i.InfoGoster(msg, time, hide);

        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }
    private void OnOnlineInfo(SocketIOEvent e)
    {

        try
        {
            // A new dictionary each time, so maps missing from this message drop out of the
            // counts.
            dictMapOnline = new Dictionary<string, int>();
            totalOnline = (int)e.data["total"].n;

            if (e.data.keys.Contains("roomlimit"))
            {

                // The room limit arrives as a string; if parsing fails, the exception is caught
                // and the map counts and panel refresh are skipped, leaving the dictionary empty.
                GameState.maxplayer = int.Parse(e.data["roomlimit"].str);
            }
            else
            {
                Debug.LogWarning("-- GameState.maxplayer: "+ GameState.maxplayer);

            }

            foreach (string key in e.data["map"].keys)
            {
                dictMapOnline[key] = (int)e.data["map"][key].n;

            }


            osm.ReloadPanels();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }
    private void OnConnected(SocketIOEvent e)
    {
        Debug.Log("connected");
        // Joins "menu" here on open, and again from OnRegister.
        ConnectToRoom("menu");

    }

    void ConnectToRoom(string room)
    {
        try
        {
            Debug.Log("ConnectToRoom: " + room);
            JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
            data.AddField("room", room);
            socket.Emit("joinroom", data);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }
    private void OnRegister(SocketIOEvent e)
    {
        try
        {
            Debug.Log("Succesfully registered, with id: " + e.data);

            this.thisPlayerId = e.data["id"].str;
            Debug.Log("thisPlayerId: " + thisPlayerId);
            ConnectToRoom("menu");
            // The active server button is enabled only once an id has been received.
            ServerListPanelManager.i.AktifServerButonAktiflestir();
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


}
