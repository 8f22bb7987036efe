using UnityEngine.UI;
using UnityEngine;

class RemoveAdsDebug : MonoBehaviour
{
    public Text txtDebug;

    // Update is called once per frame
    void Update ()
    {
        // Shows the current remove-ads flag every frame for debugging.
        if (txtDebug != null)
            txtDebug.text = "removeads: "+ GameState.RemoveAdsActive;
    }
}
