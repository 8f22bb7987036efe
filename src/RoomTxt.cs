/*
 * Shows the room name from each "connectToRoom" event on the socket of the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
public class RoomTxt : MonoBehaviour
{

    public Text txt_room;
    static SocketIOComponent socket;
    void Start()
    {
        socket = this.GetComponent<SocketIOComponent>();

        socket.On("connectToRoom", OnConnectToRoom);
    }
    private void OnConnectToRoom(SocketIOEvent e)
    {
        Debug.Log("OnConnectToRoom RoomxTxt.cs: " + e.data["room"].ToString());
        txt_room.text = e.data["room"].ToString();
    }

}
