/*
 * Pings several servers and picks the fastest. Start builds one button, with its own socket, for
 * each entry in servers. When AutoSelectServer is on, ServerListKontrol checks once a second. Once
 * any server has answered pingcount pings, it stores the server with the lowest average ping in
 * the static fields and loads the "mpmenu" scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
using UnityEngine.SceneManagement;
public class ServerListManager : MonoBehaviour
{

    /// <summary>
    /// Static, so the choice outlives the scene change.
    /// </summary>
    public static string SelectedServerName = "local";
    public static string SelectedServerAdress = "ws://127.0.0.1:3000/socket.io/?EIO=4&transport=websocket";
    public static bool AutoSelectServer = true;
    public static List<SocketIOComponent> sioList;
    public Text txt_bestserver;

    int pingcount = 5;
    public Dictionary<string, string> servers = new Dictionary<string, string>
     {

        {"tr","ws://203.0.113.10:3000/socket.io/?EIO=4&transport=websocket" },
        {"ovh-fr","ws://203.0.113.20:3000/socket.io/?EIO=4&transport=websocket" },
        {"127","ws://127.0.0.1:3000/socket.io/?EIO=4&transport=websocket" },
    };

    List<BtnServerList> serverlist = new List<BtnServerList>();
    public GameObject serverListButton;
    void Start()
    {
        sioList = new List<SocketIOComponent>();
        // Buttons left in the scene are destroyed before new ones are built.
        BtnServerList[] remaining = FindObjectsOfType<BtnServerList>();
        foreach (BtnServerList item in remaining)
        {
            Destroy(item.gameObject);
        }
        foreach (KeyValuePair<string, string> item in servers)
        {
            GameObject g = Instantiate(serverListButton);
            g.gameObject.name = "socketio-" + item.Key;
            g.transform.SetParent(this.transform, false);

            BtnServerList bts = g.GetComponent<BtnServerList>();
            bts.txt_name.text = item.Key;
            bts.socket.url = item.Value;
            bts.socket.enabled = true;

            serverlist.Add(bts);
            sioList.Add(bts.socket);
            bts.GetComponent<SocketIOComponent>().OnEnable();
        }
        if (AutoSelectServer)
        {
            InvokeRepeating("ServerListKontrol", 0, 1);
        }

    }
    public static void CloseAllSockets()
    {
        foreach (SocketIOComponent item in sioList)
        {
            item.Close();
        }
    }

    void ServerListKontrol()
    {
        // The countdown uses the highest ping count reached; counts of 3, 1 and 0 show 2
        // remaining.
        int maxping = serverlist.Max(k => k.pingsay);
        txt_bestserver.text = "selecting best server in " + (pingcount - maxping).ToString() + " ...";
        foreach (BtnServerList item in serverlist)
        {
            Debug.Log(item.txt_name.text + " " + item.pingsay + " " + item.avgping + " " + item.socket.url);

        }
        if (maxping==pingcount)
        {
            
            // A server at pingcount guarantees at least one candidate for First, and servers that
            // never answered are left out; counts of 5, 3 and 0 compare the first two by average
            // ping.
            BtnServerList best = serverlist.Where(srv => srv.pingsay>0).OrderBy(srv => srv.avgping).First();

            CancelInvoke();
            txt_bestserver.text = "best server: "+best.txt_name.text +" with "+ best.avgping.ToString("0.00") + " avg ping";
            SelectedServerAdress = best.socket.url;
            SelectedServerName = best.txt_name.text;
            SceneManager.LoadScene("mpmenu");
        }


    }

}
