/*
 * One map panel on the online list, holding the room key that OnlineSayManager matches against the
 * server's counts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class PnlOnlineSay : MonoBehaviour
{
    public Text txt_onlinesay;
    public string ServerMapIsim;

    public string gameMode;

    public bool mainmenuElle;

    public string ServerMapIsimKontrol;
    public void SetOnlineSayisi(int say)
    {
        txt_onlinesay.text = say.ToString() + " players";

    }

    void Start()
    {
        Reload();
    }

    public void Reload()
    {
        if (mainmenuElle)
        {
            // Only panels with mainmenuElle set compute a key; the text shows the key until
            // ReloadPanels replaces it with a count.
            string kontrol = GameState.GetServerMapIsim(gameMode, ServerMapIsim, 0, OyunSeviye.Easy);
            txt_onlinesay.text = kontrol;
            ServerMapIsimKontrol = kontrol;
        }
        
    }


}
