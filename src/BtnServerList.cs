using SocketIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One listed server: pings it every second and keeps the average round trip.
/// </summary>
public class BtnServerList : MonoBehaviour
{
    public Text txt_name;
    public SocketIOComponent socket;
    public int pingsay;
    public float avgping;
    System.DateTime dt1;

    void Start()
    {
        socket.On("pongg", OnPongg);
        InvokeRepeating("pingtest", 1, 1f);
    }

    void pingtest()
    {
        dt1 = System.DateTime.Now;
        socket.Emit("pingg");
    }

    private void OnPongg(SocketIOEvent e)
    {
        float ping = (float)(System.DateTime.Now - dt1).TotalMilliseconds;
        avgping = (avgping * pingsay + ping) / (pingsay + 1);
        pingsay++;
    }
}
