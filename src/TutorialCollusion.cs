using UnityEngine;

public class TutorialCollusion : MonoBehaviour {

    public int TutorialIdx;
    public static GameObject LastTrigger;

    void OnCollisionEnter(Collision col)
    {
        // Skips the checkpoint touched last so repeated contacts don't replay its video.
        if(LastTrigger != this.gameObject)
            if (col.gameObject.CompareTag("Player"))
            {
                GameManagerTutorial.i.OnTutorialCollusion(TutorialIdx);
                // Set on the player's contact only, so other objects skip no step.
                LastTrigger = this.gameObject;
            }
    }
}
