/*
 * Menu entry that stores its roomlevel in Network.activeRoomLevel, closes the menu socket, then
 * loads the game scene after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BtnGameMenu : MonoBehaviour
{
    public string roomlevel;

    public Text txt_name;
    public Text txt_players;



    public void On_BtnGameMenuClicked()
    {
        Debug.Log("On_BtnGameMenuClicked");
        Network.activeRoomLevel = roomlevel;
        Debug.Log("Network.activeRoomLevel: " + Network.activeRoomLevel);
        NetworkMenu.socket.Close();
        // Invoke finds loadgamescene by name.
        Invoke("loadgamescene", 1f);
    }
    void loadgamescene()
    {
        SceneManager.LoadScene("game 1");
    }




}
