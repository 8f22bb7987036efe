/*
 * Each frame casts a ray down to pick grounded or airborne and passes those flags and surf mode to
 * the animator.
 */
using UnityEngine;

public class MpGroundCheck : MonoBehaviour {

	public Animator anim;

    public bool isRunning;
    public bool isJumping;

    public float dist = 10;
    public float dist2;
    public float dist3 = 1.1F;

    // Update is called once per frame
    void Update ()
    {
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, dist))
        {
            // Only hits nearer than dist3 count as ground: with 1.1, a hit at 0.8 sets running,
            // while one at 3 or none within 10 sets jumping.
            if(hit.distance < dist3)
            {
                isJumping = false;
                isRunning = true;
                dist2 = hit.distance;
            }
            else
            {
                isJumping = true;
                isRunning = false;
            }

        }
        else
        {
            isJumping = true;
            isRunning = false;

        }

        if (anim.isInitialized)
        {
            anim.SetBool("isSurfMode", GameState.OyunMode == OyunMode.Surf);
            anim.SetBool("isRunning", isRunning);
            anim.SetBool("isJumping", isJumping);
        }

    }
}
