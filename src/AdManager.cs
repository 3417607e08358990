using UnityEngine;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Scene singleton that owns the ad networks. Other scripts reach it through AdManager.ad once
/// Start has run.
/// </summary>
public class AdManager : MonoBehaviour {
    public string android_id;
    public string ios_id;
    public static AdManager ad;
    public AdMob admob;
    public AdNetwork[] ad_nets;
    private int c;

    // Use this for initialization
    void Start () {
        print("Ad manager number x load");
        // This must be set before new AdMob(), because the AdMob constructor reads
        // AdManager.ad.android_id.
        ad = this;
        admob = new AdMob();
        ad_nets = new AdNetwork[] {
            admob
        };
    }

    public void showAd(int n = 0)
    {
        // The index advances before the check, so each call starts at the network after the last
        // one tried. With one network it is always 0.
        c++;
        c = c % ad_nets.Length;
        if (ad_nets[c].isLoaded())
        {
            ad_nets[c].showBanner();
        }
        else
        {
            // Gives up after six checks (n = 0 to 5). If nothing is loaded by then, no ad is shown
            // for this call.
            if (n == 5) return;
            showAd(n + 1);
        }
    }

    /// <summary>
    /// Base network. The defaults report never loaded and show nothing, so a subclass must override
    /// both to take part.
    /// </summary>
    public class AdNetwork
    {
        public bool enabled;
        public AdNetwork()
        {

        }
        public virtual bool isLoaded()
        {
            return false;
        }
        public virtual void showBanner()
        {

        }
    }

    public class AdMob : AdNetwork
    {
        private InterstitialAd bannerView;

        public AdMob()
        {
            this.enabled = true;
            // Loading starts as soon as the network is constructed, so an ad can be ready by the
            // first round end.
            RequestBanner();
        }
        private void RequestBanner()
        {
            string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? AdManager.ad.ios_id : AdManager.ad.android_id;

            this.bannerView = new InterstitialAd(adUnitId);

            // Called when an ad request has successfully loaded.
            this.bannerView.OnAdLoaded += HandleAdLoaded;
            // Called when an ad request failed to load.
            this.bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            // Called when an ad is clicked.
            this.bannerView.OnAdOpening += HandleAdOpened;
            // Called when the user returned from the app after an ad click.
            this.bannerView.OnAdClosed += HandleAdClosed;
            // Called when the ad click caused the user to leave the application.
            this.bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

            AdRequest request = createAdRequest();
            // Load the banner with the request.
            this.bannerView.LoadAd(request);

        }

        public override void showBanner()
        {
            this.bannerView.Show();
        }

        private AdRequest createAdRequest()
        {
            return new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")         // Simulator.
                    .AddTestDevice("YOUR_TEST_DEVICE_ID")  // My test device.
                    .AddKeyword("game")
                    .SetGender(Gender.Male)
                    .SetBirthday(new DateTime(1985, 1, 1))
                    .TagForChildDirectedTreatment(false)
                    .AddExtra("color_bg", "9B30FF")
                    .Build();

        }

        public override bool isLoaded()
        {
            return this.bannerView.IsLoaded();
        }
        public void HandleAdLoaded(object sender, EventArgs args)
        {
            print("HandleAdLoaded event received.");
        }
        public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            print("HandleFailedToReceiveAd event received with message: " + args.Message);
        }

        public void HandleAdOpened(object sender, EventArgs args)
        {
            print("HandleAdOpened event received");
        }

        void HandleAdClosing(object sender, EventArgs args)
        {
            print("HandleAdClosing event received");
        }

        public void HandleAdClosed(object sender, EventArgs args)
        {
            print("HandleAdClosed event received");
            // An interstitial is shown once. It is released, and requesting a new one on close keeps
            // one loading for the next showAd.
            this.bannerView.Destroy();
            this.RequestBanner();
        }

        public void HandleAdLeftApplication(object sender, EventArgs args)
        {
            print("HandleAdLeftApplication event received");
        }
    }
}
