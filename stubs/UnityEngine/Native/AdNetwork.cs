// Stand-in for the ad network's Java side ("com.soldevo.main.lib.UnityAdvertisement"): behaves like a device where ads
// load and show; a played video completes a few frames later through UnitySendMessage to the AdvertisementManager object.
namespace UnityEngine.Native
{
    public sealed class AdNetwork : NativeClass
    {
        public override string ClassName { get { return "com.soldevo.main.lib.UnityAdvertisement"; } }
        protected override string LogTag { get { return "ads"; } }

        public static bool VideoAvailable { get; set; } = true;
        public static bool NativeLoaded { get; set; } = true;
        public static bool IconAdAvailable { get; set; } = true;
        public static bool GiftboxAvailable { get; set; } = true;
        public static bool NativeWithBanner { get; set; } = true;
        public static bool NativeWithInterstitial { get; set; } = true;
        public static int VideoFrames { get; set; } = 2;

        public bool BannerShown { get; private set; }
        public bool NativeShown { get; private set; }
        // Where the native ad was last shown, in screen pixels.
        public Rect NativeRect { get; private set; }
        public int InterstitialsShown { get; private set; }
        public int VideosCompleted { get; private set; }
        int m_videoEndFrame = -1;

        public AdNetwork()
        {
            VideoAvailable = NativeLoaded = IconAdAvailable = GiftboxAvailable = true;
            NativeWithBanner = NativeWithInterstitial = true;
            VideoFrames = 2;
        }

        public bool getDevAdSwtich() { return IconAdAvailable; }
        public bool getNativeWithBanner() { return NativeWithBanner; }
        public bool getNativeWithNgs() { return NativeWithInterstitial; }
        public bool isGiftboxAdsAvailabled() { return GiftboxAvailable; }
        public bool getNativeLoaded() { return NativeLoaded; }
        public bool getVideoAdAvailable() { return VideoAvailable; }
        public void showBanner() { BannerShown = true; }
        public void hideBanner() { BannerShown = false; }
        public void nativeAdShow(int w, int h, int x, int y) { NativeShown = NativeLoaded; NativeRect = new Rect(x, y, w, h); }
        public void nativeAdHide() { NativeShown = false; }
        public void showGameAd(int order) { InterstitialsShown++; }
        public void playVideoAds() { if (VideoAvailable) m_videoEndFrame = Time.frameCount + VideoFrames; }
        public void setResumeAdOffNextTime() { }
        public void devAdClick() { }

        internal override void Update()
        {
            if (m_videoEndFrame < 0 || Time.frameCount < m_videoEndFrame) return;
            m_videoEndFrame = -1;
            VideosCompleted++;
            NativeServices.SendMessage("AdvertisementManager", "AdsVideoPlayCompletedCallback", "true");
        }
    }
}
