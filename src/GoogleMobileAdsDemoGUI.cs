using UnityEngine;

public class GoogleMobileAdsDemoGUI : MonoBehaviour
{
    private static string outputMessage = string.Empty;
    private float deltaTime = 0.0f;

    /// <summary>
    /// Every button goes through the shared instance, so it must exist before the first click.
    /// </summary>
    private GoogleMobileAdsDemoScript gma
    {
        get
        {
            return GoogleMobileAdsDemoScript.i;
        }
    }

    /// <summary>
    /// Write only, so any script can post a status line that OnGUI draws beneath the second column.
    /// </summary>
    public static string OutputMessage {
        set { outputMessage = value; }
    }

    public void OnGUI()
    {
        // Set display properties
        GUIStyle fpsStyle = new GUIStyle();
        // The label covers the whole screen and the lower right anchor pins the text to that
        // corner.
        Rect fpsRect = new Rect(0, 0, Screen.width, Screen.height);
        fpsStyle.alignment = TextAnchor.LowerRight;
        // Font size follows screen height, so a 1080 pixel tall screen gets a 64 point readout.
        fpsStyle.fontSize = (int)(Screen.height * 0.06);
        fpsStyle.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        // deltaTime starts at zero, so the first frame divides by zero and shows an infinite rate
        // until Update has run.
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.} fps", fps);
        // FPS display
        GUI.Label(fpsRect, text, fpsStyle);

        // Set display properties
        GUI.skin.button.fontSize = (int)(0.035f * Screen.width);
        // Two columns start at 10% and 55% of the width, each 35% wide, leaving a 10% gap between
        // them.
        float buttonWidth = 0.35f * Screen.width;
        // Rows are spaced 17.5% of the height apart with buttons 15% tall, so neighbouring buttons
        // never overlap.
        float buttonHeight = 0.15f * Screen.height;
        float columnOnePosition = 0.1f * Screen.width;
        float columnTwoPosition = 0.55f * Screen.width;

        // Position and create the first button
        Rect btn1Rect = new Rect(columnOnePosition, 0.05f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn1Rect, "Request\nBanner"))
        {
            gma.RequestBanner();
        }

        // Position and create the second button
        Rect btn2Rect = new Rect(columnOnePosition, 0.225f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn2Rect, "Destroy\nBanner"))
        {
            gma.bannerView?.Destroy();
        }

        // Position and create the third button
        Rect btn3Rect = new Rect(columnOnePosition, 0.4f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn3Rect, "Request\nInterstitial"))
        {
            gma.RequestInterstitial();
        }

        // Position and create the fourth button
        Rect btn4Rect = new Rect(columnOnePosition, 0.575f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn4Rect, "Show\nInterstitial"))
        {
            gma.ShowInterstitial();
        }

        Rect btn5Rect = new Rect(columnOnePosition, 0.75f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn5Rect, "Destroy\nInterstitial"))
        {
            gma.interstitial?.Destroy();
        }

        // Position and create the first button of the second column
        Rect btn6Rect = new Rect(columnTwoPosition, 0.05f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn6Rect, "Request Native\nExpress Ad"))
        {
            gma.RequestNativeExpressAdView();
        }

        // Position and create the second button of the second column
        Rect btn7Rect = new Rect(columnTwoPosition, 0.225f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn7Rect, "Destroy Native\nExpress Ad"))
        {
            gma.nativeExpressAdView?.Destroy();
        }

        // Position and create the third button of the second column
        Rect btn8Rect = new Rect(columnTwoPosition, 0.4f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn8Rect, "Request\nRewarded Video"))
        {
            gma.RequestRewardBasedVideo();
        }

        // Position and create the fourth button of the second column
        Rect btn9Rect = new Rect(columnTwoPosition, 0.575f * Screen.height, buttonWidth, buttonHeight);
        if (GUI.Button(btn9Rect, "Show\nRewarded Video"))
        {
            gma.ShowRewardBasedVideo();
        }

        Rect textRect = new Rect(columnTwoPosition, 0.925f * Screen.height,
                                 buttonWidth, 0.05f * Screen.height);
        GUI.Label(textRect, outputMessage);
    }

    public void Update()
    {
        // Exponential moving average: each frame moves the smoothed value a tenth of the way
        // toward the latest frame time, so 0.020 against a stored 0.010 becomes 0.011.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
