using UnityEngine;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public static MainMenuScript i;
    public Text txtInfo;

    void Awake()
    {
        i = this;
    }

    /// <summary>
    /// Shows msg; when hide is set it goes away after time seconds.
    /// </summary>
    public void InfoGoster(string msg, float time, bool hide)
    {
        txtInfo.text = msg;
        txtInfo.gameObject.SetActive(true);
        CancelInvoke();
        if (hide)
        {
            Invoke("InfoGizle", time);
        }
    }

    void InfoGizle()
    {
        txtInfo.gameObject.SetActive(false);
    }
}
