/*
 * Closes the network socket, then loads the Menu scene one second later via Invoke by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BtnMainMenu : MonoBehaviour

{



    public void On_BtnMainMenu()
        {
            Network.i.socket.Close();
        Invoke("loadmainmenu", 1f);
    }
    void loadmainmenu()
    {
        SceneManager.LoadScene("Menu");
    }



}
