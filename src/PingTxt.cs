/*
 * Shows round-trip time: each second it records the time and emits "pingg", and on "pongg" it
 * displays the milliseconds since the most recent send.
 */
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
public class PingTxt : MonoBehaviour
{

    public Text txt_ping;
    System.DateTime dt1;
    static SocketIOComponent socket;
    void Start()
    {
        socket = this.GetComponent<SocketIOComponent>();
        socket.On("pongg", OnPongg);
        InvokeRepeating("pingtest", 0, 1f);
    }
    private void OnPongg(SocketIOEvent e)
    {
        System.DateTime dt2 = System.DateTime.Now;
        System.TimeSpan elp = dt2 - dt1;
        txt_ping.text = "ping: " + elp.TotalMilliseconds.ToString("0.00");

    }
    public void pingtest()
    {
        dt1 = System.DateTime.Now;
        socket.Emit("pingg");
    }
}
