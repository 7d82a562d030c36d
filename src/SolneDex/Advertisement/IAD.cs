namespace SolneDex.Advertisement
{
    /// <summary>
    /// One ad network bridge: banner, interstitial, native, gift box, rewarded video and icon ads.
    /// </summary>
    public interface IAD
    {
        void ShowBanner();
        void HideBanner();
        void ShowInterstitial(int order);
        bool IsNativeLoaded();
        void ShowNative(int w, int h, int x, int y);
        void HideNative();
        bool CanShowNativeWithBanner();
        bool CanShowNativeWithInterstitial();
        bool IsGiftboxAvailable();
        bool IsVideoAvailable();
        void PlayVideo(System.Action cb);
        void OnVideoComplete(string msg);
        bool CanShowIconPush();
        void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH);
        void HideIconPush();
        void SetResumeAdOffNextTime();
        void ShowExitDialog();
    }
}
