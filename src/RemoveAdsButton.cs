using UnityEngine;

public class RemoveAdsButton : MonoBehaviour {

    // Update is called once per frame
    void Update ()
    {
        // Checked every frame so the button hides as soon as ads are removed, even after startup.
        if (GameState.RemoveAdsActive)
        {
            gameObject.SetActive(false);
        }
    }
}
