/*
 * Gives the game a single singleton entry point for ads. Every public method gets the platform's
 * IAD implementation from GetAdInstance and forwards the call to it. The implementation is
 * AndroidAdImpl on Android and DummyAdImpl on any other platform. NeedShowNativeAd holds the only
 * decision logic here: it chooses banner visibility from the native ad's load state and from what
 * the native ad may be shown with.
 */
using UnityEngine;

namespace SolneDex.Advertisement
{
    public class AdvertisementManager : Singleton<AdvertisementManager>
    {
    	#region IAD 属性

    	IAD m_adInstance;

        public AdvertisementManager()
        {
            
        }

        /// <summary>
        /// The result is cached in m_adInstance, so the platform check happens once and every later
        /// call reuses the same object.
        /// </summary>
        public IAD GetAdInstance()
        {
            // The Android bridge serves Android only; elsewhere the DummyAdImpl is used.
            if(m_adInstance==null){
				if(Application.platform == RuntimePlatform.Android)
				m_adInstance = new AndroidAdImpl();
			if(m_adInstance==null){
				m_adInstance = new DummyAdImpl();
			}
			}
			return m_adInstance;
        }

    	#endregion

        #region Banner Interface

        public void HideBanner()
        {
            GetAdInstance().HideBanner();
        }

        public void ShowBanner()
        {
            GetAdInstance().ShowBanner();
        }
        #endregion

        #region Game Ad

        public void ShowGameAd(int order)
        {
            GetAdInstance().ShowInterstitial(order);
        }
        #endregion

        #region NativeAD
        public bool GetNativeLoaded()
        {
            return GetAdInstance().IsNativeLoaded();
        }

        public void NativeAdShow(int width, int height, int x, int y)
        {
            GetAdInstance().ShowNative(width, height, x, y);
        }

        public void NativeAdHide()
        {
            GetAdInstance().HideNative();
        }

        public bool GetNativeWithBanner()
        {
            return GetAdInstance().CanShowNativeWithBanner();
        }

        public bool GetNativeWithNgs()
        {
            return GetAdInstance().CanShowNativeWithInterstitial();
        }
        #endregion

        #region GiftBox
        public bool IsGiftboxAvailabled()
        {
            return GetAdInstance().IsGiftboxAvailable();
        }

        #endregion


		/// <summary>
		/// Returns whether a native ad should show. With requestNgs, the banner is always hidden
		/// and the result also needs GetNativeWithNgs. Otherwise the result is just the load state,
		/// and the banner is shown unless a loaded native ad cannot share the screen with it.
		/// </summary>
		public bool NeedShowNativeAd(bool requestNgs)
		{
			bool hasNativeAd = GetNativeLoaded();

			if (requestNgs)//无尽模式特例,当native ad和 NGS 准备好了时候显示NGS,其他情况均掩藏NGS
			{
				HideBanner();
				hasNativeAd = this.GetNativeWithNgs() && hasNativeAd;
				return hasNativeAd;
			}

			//以下NGS均不显示,当native ad 没准备好的时候显示banner,当native ad 准备好的时候根据banner支持与否决定是否隐藏banner
			if (hasNativeAd)
			{
				if (this.GetNativeWithBanner())
				{
					ShowBanner();
				}
				else
				{
					HideBanner();
				}
			}
			else//no nativeAD, show banner
			{
				ShowBanner();
			}

			return hasNativeAd;
		}
			
        /// <summary>
        /// The implementation decides what msg means; AndroidAdImpl runs its stored callback
        /// whatever msg holds.
        /// </summary>
        public void AdsVideoPlayCompletedCallback(string msg)
        {
            Debug.Log("AdsVideoPlayCompletedCallback:================>called msg =" + msg);
            GetAdInstance().OnVideoComplete(msg);
        }

        public void PlayVideo(System.Action cb)
        {
            GetAdInstance().PlayVideo(cb);
        }

        public bool IsVideoAdAvailable()
        {
            return GetAdInstance().IsVideoAvailable();
        }

		// for dev icon ad
		public void ShowDevIconAd(float screenX, float screenY, float pixelW = 96, float pixelH = 96)
		{
			// Moves the given centre point to the ad's corner by subtracting half the size. For
			// example, a centre of (200, 300) with the default 96x96 gives (152, 252).
			screenX -= pixelW * 0.5f;
			screenY -= pixelH * 0.5f;
			GetAdInstance().ShowIconPush(screenX, screenY, pixelW, pixelH);
		}

		public bool HaveIconAd()
        {
			return GetAdInstance().CanShowIconPush();
        }

        public void HideDevIconAd()
        {
            GetAdInstance().HideIconPush();
        }

        public void SetResumeAdOffNextTime()
        {
            GetAdInstance().SetResumeAdOffNextTime();
        }

        public void ShowExitDialog()
        {
            GetAdInstance().ShowExitDialog();
        }
    }
}
