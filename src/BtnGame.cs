/*
 * Clicking a game list entry joins its roomlevel room, loads the active level, then destroys every
 * list button, itself included, and hides the list panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnGame : MonoBehaviour
{
    public string roomlevel;
    public GameObject container;
    Network ntw;
    public Text txt_name;
    public Text txt_players;

    LevelManager lm;



    void Start()
    {
        ntw = FindObjectOfType<Network>();
        container = GameObject.Find("PanelListGamesContainer");
        lm = FindObjectOfType<LevelManager>();
    }
    public void On_BtnGameClicked()
    {
        ntw.ConnectToRoom(roomlevel);
        lm.LoadLevel(Network.activeLevel);




        BtnGame[] allBTN = FindObjectsOfType<BtnGame>();
        foreach (BtnGame btn in allBTN)
        {
            Destroy(btn.gameObject);
        }

        // Find returns null without an active panel of that name.
        if (container)
        {
            container.SetActive(false);
        }




    }
}
