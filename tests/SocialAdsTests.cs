/*
 * Xunit tests that drive the game's social and ad features through a test host: the Facebook score
 * panel, screenshot sharing, AdMob buttons and ad unit selection, rewarded-video prizes,
 * remove-ads and translation. Static helpers reset the Facebook sign-in state through reflection,
 * read the ad demo's status text and click an on-screen button then wait for a log line. Each test
 * loads a scene with Host.Load, advances simulated time with Host.For or Host.Until, and checks UI
 * state or Host's captured logs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialAdsTests
{
    static void SignIn(params (string user, int score)[] scores)
    {
        // Clears the private static userId and scores dictionary through reflection, so no sign-in
        // or scores carry over between tests. An empty call leaves the player signed out.
        typeof(FB).GetField("userId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((Dictionary<string, int>)typeof(FB).GetField("scores", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        if (scores.Length == 0) return;
        FB.LogInWithReadPermissions();
        // Each pair is posted as its own scores request after login, which fills the friend list
        // the score panel reads.
        foreach ((string user, int score) in scores) FB.API(user + "/scores?score=" + score, HttpMethod.POST, null);
    }

    static string Status()
    {
        // Reads the private static outputMessage so a test can compare the demo's status text with
        // the latest log line.
        return (string)typeof(GoogleMobileAdsDemoGUI).GetField("outputMessage", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static void Click(string label, string wait)
    {
        // After the click, one 0.05 second frame runs before waiting for the log line containing
        // wait.
        EngineHost.Click(label);
        EngineHost.Frame(0.05f);
        Host.Until(() => Host.Logged(wait));
    }

    [Fact]
    public void ScorePanelAimsAtTheFriendAheadOfTheBestRank()
    {
        SignIn(("anna", 200), ("bob", 120), ("me", 150));
        Host.Load("surf");
        FBGameSkorPanel panel = Object.FindObjectOfType<FBGameSkorPanel>();
        Animator anim = panel.GetComponent<Animator>();
        panel.sm.Score = 100;
        // The 1.1 seconds of simulated time let the panel refresh after the score change. At score
        // 100 the target is anna at 200, so the gap shown is 200 - 100 = 100.
        Host.For(1.1f);
        // bob is just ahead of 100, but the stored best (150) is already 2nd, so the aim is anna.
        Assert.Equal(("anna", "100", "#1"), (panel.txtName.text, panel.txtScore.text, panel.txtSira.text));
        Assert.Equal(Color.white, panel.txtScore.color);
        Assert.Equal("anna", panel.ImgFacebook.sprite.name);
        Assert.False(anim.GetBool("out"));

        // A new friend, carl at 300, is added after load. The next check expects carl to head the
        // friend list.
        FB.API("carl/scores?score=300", HttpMethod.POST, null);
        Host.For(4);
        panel.sm.Score = 250;
        Host.For(1.1f);
        Assert.True(anim.GetBool("out"));
        Assert.Equal("carl", GameState.FB.FBArkadaslar[0].isim);
        // Score 250 against carl's 300 leaves a gap of 300 - 250 = 50, which is expected to show
        // in green.
        Assert.Equal(("50", Color.green), (panel.txtScore.text, panel.txtScore.color));
    }

    [Fact]
    public void ScorePanelHidesWhenNotSignedIn()
    {
        SignIn();
        Host.Load("surf");
        Assert.False(Object.FindObjectOfType<FBGameSkorPanel>());
        Assert.True(Host.Logged("FB yok. Skorpanel iptal ediliyor."));
    }

    [Fact]
    public void ScreenshotIsUploadedAndItsPhotoShared()
    {
        SignIn(("me", 1));
        Host.Load("surf", 0, () => GameState.OyunMode = OyunMode.Showcase);
        // The share button is hidden first, so the later check proves the upload flow shows it
        // again.
        GameState.btnShareShowcase.SetActive(false);
        Object.FindObjectOfType<ScreenshotManager>().ShareScreenshotFacebook();
        Host.Until(() => Host.Logged("ImageUploadCallback: {\"link\""));
        Assert.Equal("Uploading screenshot, please wait.", GameState.LoadingManager.Text);
        Assert.True(Host.Logged("ImageUploadCallback: {\"id\""));
        Assert.False(GameState.LoadingManager.panel.activeSelf);
        Assert.True(GameState.btnShareShowcase.activeSelf);
        // Substring(21) drops the 21-character "ImageUploadCallback: " prefix, leaving the JSON
        // body to parse for its picture field.
        string shared = Host.Logs.Last(l => l.StartsWith("ImageUploadCallback: {\"link\"")).Substring(21);
        string picture = JsonDocument.Parse(shared).RootElement.GetProperty("picture").GetString();
        byte[] png = File.ReadAllBytes(new System.Uri(picture).LocalPath);
        // Compares the first eight bytes of the uploaded file against the expected header bytes.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
    }

    [Fact]
    public void AdButtonsRequestShowAndDestroyAds()
    {
        // Destroying the shared rewarded-video instance first keeps a video loaded by an earlier
        // test from affecting this one.
        RewardBasedVideoAd.Instance.Destroy();
        Host.Load("Menu");
        Host.For(1.1f);
        GoogleMobileAdsDemoScript gma = GoogleMobileAdsDemoScript.i;
        gma.interstitial.Destroy();
        EngineHost.Click("Request Interstitial");
        // Showing before the interstitial has loaded must log the not-ready message. The next line
        // then waits for the load.
        Click("Show Interstitial", "ADMOB: Interstitial is not ready yet");
        Host.Until(() => gma.interstitial.IsLoaded());
        Click("Show Interstitial", "ADMOB: HandleInterstitialClosed");
        Assert.True(Host.Logged("ADMOB: HandleInterstitialOpened"));
        Click("Destroy Interstitial", "");
        Assert.False(gma.interstitial.IsLoaded());
        Click("Request Banner", "ADMOB: HandleAdLoaded");
        Click("Destroy Banner", "");
        Assert.False(gma.bannerView.IsLoaded());
        Click("Request Native Express Ad", "ADMOB: HandleNativeExpressAdAdLoaded");
        Click("Destroy Native Express Ad", "");
        Assert.False(gma.nativeExpressAdView.IsLoaded());
        Click("Request Rewarded Video", "ADMOB: HandleRewardBasedVideoLoaded");
        Click("Show Rewarded Video", "ADMOB: HandleRewardBasedVideoClosed");
        Assert.True(Host.Logged("ADMOB: HandleRewardBasedVideoRewarded event received for 1 spin"));
        Host.For(0.5f);
        // After half a second, the demo's status text must equal the newest ADMOB or
        // ReklamButtonManager log line.
        Assert.Equal(Host.Logs.Last(l => l.StartsWith("ADMOB: ") || l.StartsWith("ReklamButtonManager: ")), Status());
    }

    [Fact]
    public void AdUnitIdsComeFromTheWebOnTheDevicesPlatform()
    {
        string os = SystemInfo.operatingSystem;
        // Reporting an iPhone OS selects the iOS ids. The empty iosinters then fails to load with
        // an invalid-id message, while iosreward loads.
        SystemInfo.operatingSystem = "iPhone OS 17";
        try
        {
            Host.Load("Menu", 0, () => WebReklamId.randomReklam = new WebReklamId { iosinters = "", andinters = "ca-app-pub-0/1", iosreward = "ca-app-pub-0/2" });
            Host.Until(() => Host.Logged("HandleInterstitialFailedToLoad event received with message: Invalid ad unit id"));
            Assert.True(Host.Logged("HandleRewardBasedVideoLoaded"));
        }
        finally
        {
            // Restoring the real value in finally keeps later tests on the device's own platform
            // even if this one fails.
            SystemInfo.operatingSystem = os;
        }
    }

    [Fact]
    public void RewardedVideoGrantsOneSpinPerThirtySeconds()
    {
        RewardBasedVideoAd.Instance.Destroy();
        Host.Load("Menu");
        ReklamButtonManager reklam = Object.FindObjectOfType<ReklamButtonManager>();
        Text prize = reklam.luckyWheelManager.txtOdul;
        // Both ad buttons start hidden and appear only once their ads have loaded.
        Assert.False(reklam.btnReward.activeSelf || reklam.btnInst.activeSelf);
        Host.Until(() => reklam.btnReward.activeSelf && reklam.btnInst.activeSelf);
        reklam.ShowRewardBasedVideo();
        Host.Until(() => !reklam.btnReward.activeSelf && prize.text != "");
        Assert.Contains(prize.text, reklam.luckyWheelManager.oduller);
        // The prize must come from oduller, and hak must read 0 after the first rewarded video.
        Assert.Equal(0, reklam.luckyWheelManager.hak);

        prize.text = "";
        GoogleMobileAdsDemoScript.i.RequestRewardBasedVideo();
        Host.Until(() => reklam.btnReward.activeSelf);
        reklam.ShowRewardBasedVideo();
        Host.Until(() => !reklam.btnReward.activeSelf);
        Host.For(0.5f);
        // A second video shown right after the first must leave the prize text empty, so no new
        // prize is granted this soon.
        Assert.Equal("", prize.text);

        reklam.ShowInterstitial();
        Host.Until(() => !reklam.btnInst.activeSelf);
        // Showing an interstitial hides its button until another one has loaded.
        Host.Until(() => reklam.btnInst.activeSelf);

        // Disabled and enabled again, the manager still hears the rewarded video.
        reklam.gameObject.SetActive(false);
        reklam.gameObject.SetActive(true);
        GoogleMobileAdsDemoScript.i.RequestRewardBasedVideo();
        Host.Until(() => reklam.btnReward.activeSelf);
    }

    [Fact]
    public void FailedRewardedLoadHidesTheButton()
    {
        RewardBasedVideoAd.Instance.Destroy();
        // An empty andreward makes the rewarded load fail on the default platform.
        Host.Load("Menu", 0, () => WebReklamId.randomReklam = new WebReklamId { andreward = "", andinters = "ca-app-pub-0/1" });
        ReklamButtonManager reklam = Object.FindObjectOfType<ReklamButtonManager>();
        // The button is forced visible so the failure handler hiding it can be observed.
        reklam.btnReward.SetActive(true);
        Host.Until(() => Host.Logged("ReklamButtonManager: RewardBasedVideo_OnAdFailedToLoad") && !reklam.btnReward.activeSelf);
    }

    [Fact]
    public void RemoveAdsHidesTheButtonOnceBought()
    {
        Host.Load("Menu");
        EngineHost.Frame(0.05f);
        GameObject button = GameObject.Find("btnRemoveAds");
        Assert.Equal("removeads: False", Host.Find<Text>("txtRemoveAds").text);
        GameState.RemoveAdsActive = true;
        // One frame after the flag is set, the button must be hidden and the label updated.
        EngineHost.Frame(0.05f);
        Assert.False(button.activeSelf);
        Assert.Equal("removeads: True", Host.Find<Text>("txtRemoveAds").text);
    }

    [Fact]
    public void TextsShowTheRussianTranslationOfTheirKey()
    {
        Host.Load("Menu");
        Assert.Equal("Играть", Host.Find<Text>("txt_play").text);
        // A key with no translation yields an empty string and logs a message naming the key.
        Assert.Equal("", Managers.TranslateManager.getTranslation("nope"));
        Assert.True(Host.Logged("TRANSLATE: nope icin ceviri yok"));
    }
}
