/*
 * Awake stores the instance in the static i for callers without a reference. InfoGoster cancels
 * any pending hide before showing, so a newer message gets its own timer. MultiLevelSonuAyarla
 * appends one nick-and-score line per call and ignores time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game board: server messages and the results of the room's completed levels.
/// </summary>
public class ScoreBoardManager : MonoBehaviour
{
    public static ScoreBoardManager i;
    public Sprite[] replaceImages;
    public Text txtInfo;
    public Text txtSonuclar;

    void Awake()
    {
        i = this;
    }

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

    public void MultiLevelSonuAyarla(string nick, float time, int score)
    {
        txtSonuclar.text += string.Format("{0}  {1}\n", nick, score);
    }
}
