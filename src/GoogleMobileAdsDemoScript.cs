using System;
using UnityEngine;

using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine.UI;

#pragma warning disable 0162
public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	public static GoogleMobileAdsDemoScript i;
	public BannerView bannerView;
	public InterstitialAd interstitial;
	public NativeExpressAdView nativeExpressAdView;
	public RewardBasedVideoAd rewardBasedVideo;

	public static bool iOS
	{
		get
		{
			if (SystemInfo.operatingSystem.Contains("iPhone OS") || SystemInfo.operatingSystem.Contains("iOS"))
			{
				i.Log("iOS true");
				return true;
			}
			else
			{
				i.Log("iOS false");
				return false;
			}
		}
	}

	string adUnitIdRewarded_Android = "ca-app-pub-3940256099942544/5224354917";
	string adUnitIdRewarded_iOS = "ca-app-pub-3940256099942544/5224354917";
	public string adUnitIdRewarded
	{
		get
		{
			if (WebReklamId.randomReklam == null)
			{
				if (iOS)
				{
					return adUnitIdRewarded_iOS;
				}
				else
				{
					return adUnitIdRewarded_Android;
				}
			}
			else
			{
				Log("WebReklamId.randomReklam");
				if (iOS)
				{
					return WebReklamId.randomReklam.iosreward;
				}
				else
				{
					return WebReklamId.randomReklam.andreward;
				}
			}
		}
	}

	string adUnitIdInterstitial_Android = "ca-app-pub-3940256099942544/1033173712";
	string adUnitIdInterstitial_iOS = "ca-app-pub-3940256099942544/1033173712";
	public string adUnitIdInterstitial
	{
		get
		{
			if (WebReklamId.randomReklam == null)
			{
				if (iOS)
				{
					return adUnitIdInterstitial_iOS;
				}
				else
				{
					return adUnitIdInterstitial_Android;
				}
			}
			else
			{
				Log("WebReklamId.randomReklam");
				if (iOS)
				{
					return WebReklamId.randomReklam.iosinters;
				}
				else
				{
					return WebReklamId.randomReklam.andinters;
				}
			}
		}
	}

	void Awake()
	{
		// Singleton
		if (!i)
		{
			i = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void Start()
	{
		// Get singleton reward based video ad reference.
		rewardBasedVideo = RewardBasedVideoAd.Instance;

		// RewardBasedVideoAd is a singleton, so handlers should only be registered once.
		this.rewardBasedVideo.OnAdLoaded  += this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening  += this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted  += this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
	}

	AdRequest CreateAdRequest()
	{
		return new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				.AddKeyword("game")
				.Build();
	}

	public void RequestBanner()
	{
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = "ca-app-pub-3940256099942544/6300978111";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/1033173712";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Clean up banner ad before creating a new one.
		if (bannerView != null)
		{
			bannerView.Destroy();
		}

		// Create a smart banner at the top of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);

		// Add Event Handlers
		bannerView.OnAdLoaded  += this.HandleAdLoaded;
		bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		bannerView.OnAdOpening += this.HandleAdOpened;
		bannerView.OnAdClosed  += this.HandleAdClosed;
		bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

		// Load a banner ad.
		bannerView.LoadAd(CreateAdRequest());
	}

	public void RequestInterstitial()
	{
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = "ca-app-pub-3940256099942544/1033173712";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/1033173712";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		
		// Initialize an InterstitialAd.

		if (interstitial == null || !interstitial.IsLoaded())
		{
			if (interstitial != null)
			{
				interstitial.Destroy();
			}

			interstitial = new InterstitialAd(adUnitIdInterstitial);
			
			// Add Event Handlers
			interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
			interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
			interstitial.OnAdOpening += this.HandleInterstitialOpened;
			interstitial.OnAdClosed += this.HandleInterstitialClosed;
			interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

			// Load an interstitial ad.
			interstitial.LoadAd(CreateAdRequest());
		}
	}

	public void RequestNativeExpressAdView()
	{
		#if UNITY_EDITOR
		string adUnitId = "unused";
		#elif UNITY_ANDROID
		string adUnitId = "ca-app-pub-3940256099942544/1072772517";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/1072772517";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Clean up native express ad before creating a new one.
		if (nativeExpressAdView != null)
		{
			nativeExpressAdView.Destroy();
		}

		// Create a native express ad at the top of the screen.
		nativeExpressAdView = new NativeExpressAdView(adUnitId,
		                                              new AdSize(320, 150),
		                                              AdPosition.Top);

		// Add Event Handlers
		nativeExpressAdView.OnAdLoaded  += this.HandleNativeExpressAdLoaded;
		nativeExpressAdView.OnAdFailedToLoad += this.HandleNativeExpresseAdFailedToLoad;
		nativeExpressAdView.OnAdOpening += this.HandleNativeExpressAdOpened;
		nativeExpressAdView.OnAdClosed  += this.HandleNativeExpressAdClosed;
		nativeExpressAdView.OnAdLeavingApplication += this.HandleNativeExpressAdLeftApplication;

		// Load a native express ad.
		nativeExpressAdView.LoadAd(CreateAdRequest());
	}

	public void RequestRewardBasedVideo()
	{
		#if UNITY_EDITOR
		string adUnitId = "ca-app-pub-3940256099942544/5224354917";
		#elif UNITY_ANDROID
		string adUnitId = "ca-app-pub-3940256099942544/5224354917";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/5224354917";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		if (!rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitIdRewarded);
		}
	}

	public void ShowInterstitial()
	{
		if (interstitial != null && interstitial.IsLoaded())
		{
			interstitial.Show();
		}
		else
		{
			Log("Interstitial is not ready yet");
		}
	}

	public void ShowRewardBasedVideo()
	{
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
		else
		{
			Log("Reward based video ad is not ready yet");
		}
	}

	// Callbacks from events.
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		Log("HandleAdLoaded event received");
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Log("HandleFailedToReceiveAd event received with message: "
		                   + args.Message);
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
		Log("HandleAdOpened event received");
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
		Log("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		Log("HandleAdLeftApplication event received");
	}

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		Log("HandleInterstitialLoaded event received");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Log("HandleInterstitialFailedToLoad event received with message: "
		                    + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		Log("HandleInterstitialOpened event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		Log("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		Log("HandleInterstitialLeftApplication event received");
	}

	public void HandleNativeExpressAdLoaded(object sender, EventArgs args)
	{
		Log("HandleNativeExpressAdAdLoaded event received");
	}

	public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Log("HandleNativeExpressAdFailedToReceiveAd event received with message: "
		                   + args.Message);
	}

	public void HandleNativeExpressAdOpened(object sender, EventArgs args)
	{
		Log("HandleNativeExpressAdAdOpened event received");
	}

	public void HandleNativeExpressAdClosed(object sender, EventArgs args)
	{
		Log("HandleNativeExpressAdAdClosed event received");
	}

	public void HandleNativeExpressAdLeftApplication(object sender, EventArgs args)
	{
		Log("HandleNativeExpressAdAdLeftApplication event received");
	}

	#region RewardBasedVideo callback handlers

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Log("HandleRewardBasedVideoLoaded event received");
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Log("HandleRewardBasedVideoFailedToLoad event received with message: "
		                    + args.Message);
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		Log("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		Log("HandleRewardBasedVideoStarted event received");
	}
	
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		Log("HandleRewardBasedVideoClosed event received");
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		Log("HandleRewardBasedVideoRewarded event received for "
		                    + amount.ToString() + " " + type);
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		Log("HandleRewardBasedVideoLeftApplication event received");
	}

	#endregion
	
	void Log(string str)
	{
		str = "ADMOB: " + str;
		DebugHook.SafeLog(str);
		Debug.Log(str);
	}
} 
