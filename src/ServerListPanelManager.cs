/*
 * Awake publishes the instance as i. AktifServerButonAktiflestir copies ServerListManager's
 * selected server name into txtAktifServer and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerListPanelManager : MonoBehaviour
{
    public static ServerListPanelManager i;
    public Text txtAktifServer;

    void Awake()
    {
        i = this;
    }

    public void AktifServerButonAktiflestir()
    {
        txtAktifServer.text = ServerListManager.SelectedServerName;
        txtAktifServer.gameObject.SetActive(true);
    }
}
