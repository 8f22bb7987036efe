// Plain stand-in for the mobile ad service's SDK (GoogleMobileAds.Api). No ad is fetched or shown:
// a load succeeds for a non-empty ad unit id and fails for an empty one, and the events are raised off
// the main thread after the call returns, as the real service does.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public List<string> TestDevices { get; } = new List<string>();
        public List<string> Keywords { get; } = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
            public AdRequest Build() { return request; }
        }
    }

    /// <summary>What every ad format shares: loading, showing and their events.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected string adUnitId;
        bool loaded;

        public bool IsLoaded() { return loaded; }

        protected void Load(string unitId)
        {
            adUnitId = unitId;
            // Loading takes a moment, so handlers added right after the call still hear of it.
            Task.Delay(100).ContinueWith(t =>
            {
                if (string.IsNullOrEmpty(unitId))
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                else
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Task.Run(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Shown();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Shown() { }

        public void Destroy() { loaded = false; }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        /// <summary>
        /// The request is ignored here, as are the size and position given to the constructor,
        /// unlike the SDK, which sends the request's test devices and keywords with the fetch and
        /// uses size and position to lay out the banner.
        /// </summary>
        public void LoadAd(AdRequest request) { Load(adUnitId); }
    }

    public class NativeExpressAdView : Ad
    {
        public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Load(adUnitId); }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Load(adUnitId); }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { Load(adUnitId); }

        protected override void Shown()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is fixed here, type spin and amount one, unlike the SDK, which reports
            // the reward set up for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "spin", Amount = 1 });
        }
    }
}
