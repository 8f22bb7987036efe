/*
 * Shows how many players are in each map room and in total on the main menu. InitPanels collects
 * the panels that have a room key and hides them. ReloadPanels, called after each online count
 * message, shows only panels whose room has players, and EmptyPanels hides everything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class OnlineSayManager : MonoBehaviour
{

    public List<PnlOnlineSay> listPnlOnlineSay;
    public Text txtTotalOnline;


    public static OnlineSayManager i;

    void Start()
    {
        i = this;
        txtTotalOnline.gameObject.SetActive(false);
        InitPanels();
    }
    void InitPanels()
    {
        Debug.Log("InfoBas");
        listPnlOnlineSay = new List<PnlOnlineSay>();
        // FindObjectsOfTypeAll also returns inactive objects, so hidden panels are found too.
        PnlOnlineSay[] allPanels = Resources.FindObjectsOfTypeAll<PnlOnlineSay>();
        Debug.Log("InfoBas2: "+ allPanels.Length);
        foreach (PnlOnlineSay panel in allPanels)
        {
            // Reload runs first so each panel's room key is computed before the empty-key filter.
            panel.Reload();
            if (!string.IsNullOrEmpty(panel.ServerMapIsimKontrol))
            {
                listPnlOnlineSay.Add(panel);
                panel.gameObject.SetActive(false);//HIDE THEM
            }
        }
        Debug.Log("InfoBas3: "+listPnlOnlineSay.Count);
    }
    public void ReloadPanels()
    {
        // Reads the dictionary and total that NetworkMainMenu has just rebuilt.
        Dictionary<string, int> listMapOnline = NetworkMainMenu.i.dictMapOnline;
        txtTotalOnline.text = NetworkMainMenu.i.totalOnline + " GAMERS ONLINE";
        txtTotalOnline.gameObject.SetActive(true);
        foreach (PnlOnlineSay item in listPnlOnlineSay)
        {
            if (listMapOnline.ContainsKey(item.ServerMapIsimKontrol))
            {
                int onlinesay = listMapOnline[item.ServerMapIsimKontrol];
                // A count of zero hides the panel, as does a map missing from the dictionary.
                if (onlinesay > 0)
                {
                    item.txt_onlinesay.text = onlinesay.ToString() + " Players";
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                item.gameObject.SetActive(false);

            }
            
        }
    }
    public void EmptyPanels()
    {
        Debug.Log("+++ EmptyPanels");
        txtTotalOnline.text = "---";
        txtTotalOnline.gameObject.SetActive(false);
        foreach (PnlOnlineSay panel in listPnlOnlineSay)
        {
            panel.gameObject.SetActive(false);
        }
        Debug.Log("--- EmptyPanels");
    }
}
