/*
 * Sends the local player's transform through Network.Move at a fixed rate. On each room join it
 * forces a full send, so the new room gets the position even if it has not changed.
 */
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
public class NetworkTransformUpdate : MonoBehaviour
{
    public Transform player;

    Text txt_rate;
    float rate = 0.1f;
    SocketIOComponent socket;
    void Start()
    {
        socket = this.GetComponent<SocketIOComponent>();
        InvokeRepeating("UpdatePos", 0, rate);
        GameObject goRate = GameObject.Find("txt_rate");

        if (goRate)
        {
            txt_rate = goRate.GetComponent<Text>();
        }

        setRate(10);
        socket.On("connectToRoom", OnConnectToRoom);

    }

    private void OnConnectToRoom(SocketIOEvent e)
    {
        try
        {
            Debug.Log("OnConnectToRoom NetworkTransformUpdate.cs: " + e.data["room"].ToString());
            Network.i.MoveForce(player.transform);

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    void UpdatePos()
    {
        Network.i.Move(player.transform);
    }

    public void setRate(int rt)
    {
        Debug.Log("setRate: " + rt);
        // The rate is sends per second, so 10 gives a call every 0.1 s; CancelInvoke stops the
        // previous schedule first, so only one runs.
        rate = 1f / rt;
        CancelInvoke();
        InvokeRepeating("UpdatePos", 0, rate);
    }
}
