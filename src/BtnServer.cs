/*
 * Switches the scene's socket client to a new server: it closes the socket, stores the address and
 * reconnects one second later.
 */
using SocketIO;

using UnityEngine;
using UnityEngine.UI;

public class BtnServer : MonoBehaviour
{

    SocketIOComponent socket;
    Text txt_server;
    // Use this for initialization
    void Start ()
    {
        socket = FindObjectOfType<SocketIOComponent>();
        txt_server = GameObject.Find("txt_server").GetComponent<Text>();
	}

    public void On_BtnServer(string server)
    {
        socket.Close();
        socket.url = server;
        // Drops a pending reconnect, so quick repeated clicks lead to one connect.
        CancelInvoke();
        Invoke("connect", 1);
    }

    void connect()
    {
        txt_server.text = socket.url.Substring(0, socket.url.IndexOf("socket"));
        socket.Connect();
    }
}
