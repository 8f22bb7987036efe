/*
 * Runs the lobby menu: Start binds the UI text fields, points the shared Socket.IO component at
 * the server chosen in ServerListManager, registers the listing handlers, and enables the socket
 * last, after its url and handlers are set. Each listing handler destroys the existing BtnGameMenu
 * buttons, builds a name-to-player-count map from the event's "res" object, sorts it by count
 * descending, and spawns one button per entry under the content panel with a path stored in
 * roomlevel. SendCommand emits a bare event, and the server-select button closes the socket and
 * loads the server list scene a second later.
 */
using System;
using SocketIO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NetworkMenu : MonoBehaviour
{
    private Text txt_server;
    private Text txt_ping;
    private Text txt_rate;
    private Text txt_room;

    /// <summary>
    /// Static, so it holds whichever component the most recent NetworkMenu assigned in Start.
    /// </summary>
    static public SocketIOComponent socket;

    private GameObject pnlListGamesContainer;
    private GameObject pnlListGamesContent;
    /// <summary>
    /// Prefab cloned once per listing entry; without a BtnGameMenu on it, GetComponent returns null
    /// and the handler throws, which its catch block logs.
    /// </summary>
    public GameObject btnGame;

    /// <summary>
    /// Neither path part is changed in this class, so room buttons always pair with level l1 and
    /// level buttons with room r1.
    /// </summary>
    private string activeLevel = "l1";
    private string activeRoom = "r1";

    private void Start()
    {
        txt_server      = GameObject.Find("txt_server").GetComponent<Text>();
        txt_ping        = GameObject.Find("txt_ping").GetComponent<Text>();
        txt_rate        = GameObject.Find("txt_rate").GetComponent<Text>();
        txt_room        = GameObject.Find("txt_room").GetComponent<Text>();


        txt_server.text = ServerListManager.SelectedServerName;

        socket = GetComponent<SocketIOComponent>();
        socket.url = ServerListManager.SelectedServerAdress;
        socket.On("open", OnConnected);

        socket.On("listrooms", OnListRooms);
        socket.On("listlevels", OnListLevels);

        socket.On("listallgames", OnListAllGames);
        
		pnlListGamesContainer = GameObject.Find("PanelListGamesContainer");
        pnlListGamesContent = GameObject.Find("PanelListGamesContent");
		// Hidden until the first listing event fills and shows it.
		pnlListGamesContainer.SetActive(false);

        socket.enabled = true;
    }

    private void OnConnected(SocketIOEvent e)
    {
        Debug.Log("connected menu");
    }

    private void OnListRooms(SocketIOEvent e)
    {
        try
        {
            pnlListGamesContainer.SetActive(true);

            Debug.Log("OnListRooms");
            // delete previous buttons
            BtnGameMenu[] btns = GameObject.FindObjectsOfType<BtnGameMenu>();
            // FindObjectsOfType finds active BtnGameMenu objects anywhere in the scene, not just
            // in this panel, and Destroy takes effect at the end of the frame.
            foreach (var btn in btns)
            {
                GameObject.Destroy(btn.gameObject);
            }

            Dictionary<string, int> orderByRoom = new Dictionary<string, int>();
            // Seeding r1 to r100 with zero lists empty rooms too; server counts then overwrite
            // them, and any key outside that range is added by the indexer.
            for (int i = 1; i <= 100; i++)
            {
                orderByRoom.Add("r" + i, 0);
            }
            foreach (string key in e.data["res"].keys)
            {
                // The JSON number is cast to int, dropping any fraction. For res {"r3":5}, r3
                // sorts first with 5 and the other rooms follow at 0.
                orderByRoom[key] = (int)e.data["res"][key].n;
            }

            var orderByRoomSorted = from entry in orderByRoom orderby entry.Value descending select entry;
            foreach (KeyValuePair<string, int> item in orderByRoomSorted)
            {
                GameObject newBtnGo = Instantiate(btnGame);
                newBtnGo.transform.SetParent(pnlListGamesContent.transform);        // parent set in order to the localScale and localPosition changes
                BtnGameMenu newBtnComponent = newBtnGo.GetComponent<BtnGameMenu>();
                // SetParent keeps world scale by default, which can change localScale under a
                // scaled canvas; this forces it back to 1.
                newBtnComponent.gameObject.transform.localScale = new Vector3(1, 1, 1);

                newBtnComponent.txt_name.text = item.Key;
                newBtnComponent.txt_players.text = "players " + item.Value.ToString();
                // Room buttons carry "room/level", for example "r3/l1".
                newBtnComponent.roomlevel = item.Key + "/" + activeLevel;
            }
		}
		catch (Exception e_)
		{
			Debug.LogError(e_.ToString());
		}
	}
	
    private void OnListLevels(SocketIOEvent e)
    {
        try
        {
            Debug.Log("OnListLevels");
            // delete previous buttons
            BtnGameMenu[] btns = GameObject.FindObjectsOfType<BtnGameMenu>();
            foreach (var btn in btns)
            {
                GameObject.Destroy(btn.gameObject);
            }

            Dictionary<string, int> orderByRoom = new Dictionary<string, int>();
            // Same seeding as rooms, but over the twenty levels l1 to l20.
            for (int i = 1; i <= 20; i++)
            {
                orderByRoom.Add("l" + i, 0);
            }
            foreach (string key in e.data["res"].keys)
            {
                orderByRoom[key] = (int)e.data["res"][key].n;
            }

            var orderByRoomSorted = from entry in orderByRoom orderby entry.Value descending select entry;
            foreach (KeyValuePair<string, int> item in orderByRoomSorted)
            {
                GameObject newBtnGo = Instantiate(btnGame);
                newBtnGo.transform.SetParent(pnlListGamesContent.transform);        // parent set in order to the localScale and localPosition changes
                BtnGameMenu newBtnComponent = newBtnGo.GetComponent<BtnGameMenu>();
                newBtnComponent.gameObject.transform.localScale = new Vector3(1, 1, 1);

                newBtnComponent.txt_name.text = item.Key;
                newBtnComponent.txt_players.text = "players " + item.Value.ToString();
                // Level buttons carry the fixed room with the listed level, for example "r1/l4".
                newBtnComponent.roomlevel = activeRoom + "/" + item.Key;
            }
            pnlListGamesContainer.SetActive(true);
        }
        catch (Exception e_)
        {
            Debug.LogError(e_.ToString());
        }
    }

    private void OnListAllGames(SocketIOEvent e)
    {
        try
        {
            Debug.Log("OnListAllGames");
            // delete previous buttons
            BtnGameMenu[] btns = GameObject.FindObjectsOfType<BtnGameMenu>();
            foreach (var btn in btns)
            {
                GameObject.Destroy(btn.gameObject);
            }

            Dictionary<string, int> orderByRoom = new Dictionary<string, int>();
            foreach (string key in e.data["res"].keys)
            {
                // No seeding here, so only the games the server reports get a button.
                orderByRoom.Add(key, (int)e.data["res"][key].n);
            }

            var orderByRoomSorted = from entry in orderByRoom orderby entry.Value descending select entry;
            foreach (KeyValuePair<string, int> item in orderByRoomSorted)
            {
                GameObject newBtnGo = Instantiate(btnGame);
                newBtnGo.transform.SetParent(pnlListGamesContent.transform);        // parent set in order to the localScale and localPosition changes
                BtnGameMenu newBtnComponent = newBtnGo.GetComponent<BtnGameMenu>();
                newBtnComponent.gameObject.transform.localScale = new Vector3(1, 1, 1);

                newBtnComponent.txt_name.text = item.Key;
                newBtnComponent.txt_players.text = "players " + item.Value.ToString();
                // The server key is used whole as the path.
                newBtnComponent.roomlevel = item.Key;
            }
            pnlListGamesContainer.SetActive(true);
        }
        catch (Exception e_)
        {
            Debug.LogError(e_.ToString());
        }
    }

    public void On_BtnServerSelect()
    {
        ServerListManager.AutoSelectServer = false;
        socket.Close();
        // Invoke finds the method by its name string, so renaming loadserverlist breaks this call;
        // the one-second delay comes after the socket is closed.
        Invoke("loadserverlist", 1f);
    }

    private void loadserverlist()
    {
        SceneManager.LoadScene("serverlist");
    }

    public void SendCommand(string command)
    {
        // Sends the event name alone, with no data.
        socket.Emit(command);
    }
}
