// Stand-in for the Google Mobile Ads SDK (ad service): interstitials always load, and showing one uses it up.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // A shown interstitial is used up; it must be loaded again before the next show.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
        }
    }
}
