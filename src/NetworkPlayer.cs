/*
 * Moves one remote player's avatar toward the target position and rotation that Network sets, and
 * shows its nick and rank. Update eases or snaps to the target depending on Network.interp and the
 * distance. afkCheck periodically hides the avatar when its target has not changed.
 */
using UnityEngine;
using UnityEngine.UI;
public class NetworkPlayer : MonoBehaviour
{
    public Vector3 targetPos;
    public Vector3 newpos;
    public Quaternion targetRot;
    /// <summary>
    /// Beyond this distance the avatar snaps to the target instead of easing.
    /// </summary>
    public float interpDistance = 8f;
    public float afkCheckInterval = 3;
    Network net;

    public Text txtNick;
    public Image imgRank;
    public GameObject goNickbg;

    public Vector3 lastPos;
    public GameObject playerModel;
    public GameObject playerCanvas;


    void Start()
    {


        txtNick.gameObject.SetActive(false);
        imgRank.gameObject.SetActive(false);
        goNickbg.SetActive(false);
        net = FindObjectOfType<Network>();
        InvokeRepeating("afkCheck", afkCheckInterval, afkCheckInterval);
    }
    void afkCheck()
    {

        // A target unchanged since the last check hides the model and canvas; Update shows them
        // again only while it still has to move or turn the avatar.
        if (lastPos == targetPos)
        { 
            playerModel.SetActive(false);
            playerCanvas.SetActive(false);
        }
        else
        {
            playerModel.SetActive(true);

            playerCanvas.SetActive(true);
        }
        lastPos = targetPos;
    }

    void Update()
    {
        // Unity's Vector3 == is approximate, so tiny changes in the target count as no movement.
        // A still target is eased to until the avatar stands on it, turned as it is.
        if (targetPos == lastPos && transform.position == targetPos && Quaternion.Angle(transform.rotation, targetRot) == 0) { return; }

        playerModel.SetActive(true);

        playerCanvas.SetActive(true);
        if (net.interp)
        {
            Vector3 diff = targetPos - transform.position;
            if (diff.magnitude < interpDistance)
            {

                // The factor is five times the frame time, capped at 0.45; at 60 frames per second
                // that is about 0.083, and height uses double, about 0.167, so it catches up
                // faster.
                float lerptime = Mathf.Clamp(Time.deltaTime * 5, 0, 0.45f);
                newpos = Vector3.Lerp(transform.position, targetPos, lerptime);
                newpos.y = Mathf.Lerp(transform.position.y, targetPos.y, lerptime * 2);
                transform.position = newpos;

                transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, lerptime);

            }
            else
            {
                transform.rotation = targetRot;
                transform.position = targetPos;


            }
        }
        else
        {

            Debug.Log("no interp !!");
            transform.rotation = targetRot;
            transform.position = targetPos;

        }

    }

    public void CanvasAyarla(string nick, string rank_str, int rank_id, int score)
    {
        Debug.Log("CanvasAyarla");
        txtNick.text = nick;
        txtNick.gameObject.SetActive(true);
        goNickbg.SetActive(true);
        Sprite[] imgs = ScoreBoardManager.i.replaceImages;

        // Rank id 0 hides the rank image; any other id indexes replaceImages and must be within
        // its length.
        if (rank_id == 0)
        {
            imgRank.gameObject.SetActive(false);

        }
        else
        {

        imgRank.sprite = imgs[rank_id];
            imgRank.gameObject.SetActive(true);

        }
    }
}
