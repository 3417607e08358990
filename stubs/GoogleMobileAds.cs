// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): only the members that src/ calls. It reaches
// no ad server: an interstitial loads for any non-empty ad unit id, and the player closes it as soon
// as it shows. AdFailedToLoadEventArgs is the project's own, in src/.
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Male
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        private string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows the ad once: it opens, the player closes it, and it is no longer loaded.
        /// </summary>
        public void Show()
        {
            if (!loaded)
                return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases the ad: it is no longer loaded.
        /// </summary>
        public void Destroy()
        {
            loaded = false;
        }
    }
}
