/*
 * Drives two ad buttons from the shared ad singleton. Start hides both, then one second later
 * ReklamIste requests a rewarded video and an interstitial and attaches this object's handlers.
 * Each load event shows the matching button, and a failure or close hides it. A reward feeds the
 * lucky wheel at most once per 30 seconds, and a closed interstitial triggers a fresh request with
 * the handlers attached again. Button changes are queued on UnityMainThreadDispatcher instead of
 * running inside the ad callbacks.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class ReklamButtonManager : MonoBehaviour
{
    public GameObject btnInst;
    public GameObject btnReward;
    public LuckyWheelManager luckyWheelManager;
    private bool odulVerildi = false;
    /// <summary>
    /// True once ReklamIste has added the rewarded video handlers.
    /// </summary>
    private bool odulAbone = false;

    /// <summary>
    /// Reads the static field that GoogleMobileAdsDemoScript sets in its Awake. Until that runs, it
    /// is null and every member here that uses it would throw.
    /// </summary>
    private GoogleMobileAdsDemoScript gma
    {
        get
        {
            return GoogleMobileAdsDemoScript.i;
        }
    }
    
    private void OnEnable()
    {
        Log("ReklamButtonManager OnEnable");
        // Puts back the handlers that OnDisable removed when the object is enabled again.
        if (odulAbone)
        {
            gma.rewardBasedVideo.OnAdLoaded += this.RewardBasedVideo_OnAdLoaded;
            gma.rewardBasedVideo.OnAdFailedToLoad += this.RewardBasedVideo_OnAdFailedToLoad;
            gma.rewardBasedVideo.OnAdRewarded += this.RewardBasedVideo_OnAdRewarded;
            gma.rewardBasedVideo.OnAdClosed += this.RewardBasedVideo_OnAdClosed;
        }
    }

    void Start()
    {
        if (btnInst != null)
        {
            btnInst.SetActive(false);
        }

        if (btnReward != null)
        {
            btnReward.SetActive(false);
        }

        // This is a string-based Invoke, so renaming ReklamIste breaks the call without a compile
        // error.
        Invoke("ReklamIste", 1);
    }
    
    void OnDisable()
    {
        Log("ReklamButtonManager OnDisable");
        // The rewarded video object is a shared singleton, so its handlers must be removed here
        // or they stay attached after this object is disabled.
        gma.rewardBasedVideo.OnAdLoaded -= this.RewardBasedVideo_OnAdLoaded;
        gma.rewardBasedVideo.OnAdFailedToLoad -= this.RewardBasedVideo_OnAdFailedToLoad;
        gma.rewardBasedVideo.OnAdRewarded -= this.RewardBasedVideo_OnAdRewarded;
        gma.rewardBasedVideo.OnAdClosed -= this.RewardBasedVideo_OnAdClosed;
    }

    void ReklamIste()
    {
        gma.RequestRewardBasedVideo();
        // The handlers are added after the request is made. The odulAbone flag set below lets
        // OnEnable restore them after a disable.
        gma.rewardBasedVideo.OnAdLoaded += this.RewardBasedVideo_OnAdLoaded;
        gma.rewardBasedVideo.OnAdFailedToLoad += this.RewardBasedVideo_OnAdFailedToLoad;
        gma.rewardBasedVideo.OnAdRewarded += this.RewardBasedVideo_OnAdRewarded;
        gma.rewardBasedVideo.OnAdClosed += this.RewardBasedVideo_OnAdClosed;
        odulAbone = true;

        gma.RequestInterstitial();
        // These attach to whatever object RequestInterstitial left in gma.interstitial. That is a
        // new InterstitialAd whenever the old one was null or not loaded.
        gma.interstitial.OnAdClosed += this.Interstitial_OnAdClosed;
        gma.interstitial.OnAdFailedToLoad += this.Interstitial_OnAdFailedToLoad;
        gma.interstitial.OnAdLoaded += this.Interstitial_OnAdLoaded;
    }
    
    public void ShowInterstitial()
    {
        gma.ShowInterstitial();
    }
    
    public void ShowRewardBasedVideo()
    {
        gma.ShowRewardBasedVideo();
    }



    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
        Log("ReklamButtonManager: Interstitial_OnAdLoaded");
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (btnInst != null)
            {
                btnInst.SetActive(true);
            }
        });
    }

    void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Log("ReklamButtonManager: Interstitial_OnAdFailedToLoad");
    }

    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        Log("ReklamButtonManager: Interstitial_OnAdClosed");

		UnityMainThreadDispatcher.Instance().Enqueue(() =>
		                                             {
			if (btnInst != null)
			{
				btnInst.SetActive(false);
			}

			// When RequestInterstitial replaces the closed ad with a new object, that object has
			// none of this class's handlers, so they are added again. Without this, btnInst would
			// never be shown again.
			gma.RequestInterstitial();
			
			gma.interstitial.OnAdClosed += this.Interstitial_OnAdClosed;
			gma.interstitial.OnAdFailedToLoad += this.Interstitial_OnAdFailedToLoad;
			gma.interstitial.OnAdLoaded += this.Interstitial_OnAdLoaded;
		});
    }

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        Log("ReklamButtonManager: RewardBasedVideo_OnAdRewarded Odul verilmeli");

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (btnReward != null)
            {
                btnReward.SetActive(false);
            }

            // odulVerildi blocks repeat rewards. For example, if two reward events arrive 10
            // seconds apart, only the first reaches the lucky wheel, and the flag clears 30
            // seconds after that first one.
            if (!odulVerildi)
            {
                odulVerildi = true;

                luckyWheelManager.OdulluVideoIzlendi();
                luckyWheelManager.On_BtnLuckyWheel();

                Invoke("OdulVerildiSifirla", 30);
            }
        });
    }
    
    void OdulVerildiSifirla()
    {
        odulVerildi = false;
    }

    /// <summary>
    /// Closing hides the button but requests no new rewarded video. ReklamIste is the only method
    /// in this class that requests one.
    /// </summary>
    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        Log("ReklamButtonManager: RewardBasedVideo_OnAdClosed Odul verilmemeli");

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (btnReward != null)
            {
                btnReward.SetActive(false);
            }
        });
    }

    private void RewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Log("ReklamButtonManager: RewardBasedVideo_OnAdFailedToLoad");

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (btnReward != null)
            {
                btnReward.SetActive(false);
            }
        });
    }

    private void RewardBasedVideo_OnAdLoaded(object sender, EventArgs e)
    {
        Log("ReklamButtonManager: RewardBasedVideo_OnAdLoaded");

        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (btnReward != null)
            {
                btnReward.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Writes to the same two sinks as the ad script's Log, but without its "ADMOB: " prefix.
    /// </summary>
    private void Log(string str)
    {
        DebugHook.SafeLog(str);

        Debug.Log(str);
    }
}
