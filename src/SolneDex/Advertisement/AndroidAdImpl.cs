/*
 * Bridges ad calls to Java on Android and supplies a do-nothing fallback. AndroidAdImpl turns each
 * IAD member into a static call on one Java class; queries return the Java method's result
 * directly. The AndroidJavaClass handle is created on the first call and then reused. PlayVideo
 * keeps the completion callback in a static field until OnVideoComplete runs it. AndroidUtility
 * holds standalone helpers that do nothing off Android and log caught exceptions as warnings; two
 * of them post the call to the activity's UI thread. DummyAdImpl answers every query with false,
 * except IsGiftboxAvailable, which returns true.
 */
using UnityEngine;

namespace SolneDex.Advertisement
{
    public class AndroidAdImpl : IAD
    {
        /// <summary>
        /// Java class name whose static methods receive every call made by AndroidAdImpl.
        /// </summary>
        readonly string CLASS_NAME = "com.soldevo.main.lib.UnityAdvertisement";

        private AndroidJavaClass m_mainClass;
        static System.Action onVideoPlayCompeted = null;
        static System.Action onExitGamePlay = null;

        /// <summary>
        /// Returns the Java static method's value converted to T. This overload and the void one
        /// below share the same lazily created class handle.
        /// </summary>
        T CallMethod<T>(string methodName,params object[] args)
        {
            if (m_mainClass == null)
            {
                m_mainClass = new AndroidJavaClass(CLASS_NAME);
            }
            return m_mainClass.CallStatic<T>(methodName, args);
        }

        void CallMethod(string methodName, params object[] args)
        {
            if (m_mainClass == null)
            {
                m_mainClass = new AndroidJavaClass(CLASS_NAME);
            }
            m_mainClass.CallStatic(methodName, args);
        }

        public bool CanShowIconPush()
        {
            return CallMethod<bool>("getDevAdSwtich");
        }

        public bool CanShowMoreGame()
        {
            return CallMethod<bool>("canShowMoreGame");
        }

        public bool CanShowNativeWithBanner()
        {
            return CallMethod<bool>("getNativeWithBanner");
        }

        public bool CanShowNativeWithInterstitial()
        {
            return CallMethod<bool>("getNativeWithNgs");
        }

        public void HideBanner()
        {
            CallMethod("hideBanner");
        }

        public void HideNative()
        {
            CallMethod("nativeAdHide");
        }

        public bool IsGiftboxAvailable()
        {
            return CallMethod<bool>("isGiftboxAdsAvailabled");
        }

        public bool IsNativeLoaded()
        {
            return CallMethod<bool>("getNativeLoaded");
        }

        public bool IsVideoAvailable()
        {
            return CallMethod<bool>("getVideoAdAvailable");
        }

        public void PlayVideo(System.Action cb)
        {
            // The static field is shared by every AndroidAdImpl, so a second PlayVideo before
            // completion replaces the first callback. The callback stays set after firing until
            // the next PlayVideo.
            onVideoPlayCompeted = cb;
            CallMethod("playVideoAds");
        }

        public void OnVideoComplete(string msg)
        {
            // Runs the stored callback every time it is called, whatever msg holds. Before any
            // PlayVideo it does nothing.
            if (onVideoPlayCompeted != null)
            {
                onVideoPlayCompeted();
            }
        }

        public void SetBannerSize(bool isSmall)
        {
            CallMethod("setSmallBanner",isSmall);
        }

        public void SetResumeAdOffNextTime()
        {
            CallMethod("setResumeAdOffNextTime");
        }

        public void ShowBanner()
        {
            CallMethod("showBanner");
        }

        public void ShowExitDialog()
        {
            CallMethod("showExitDialog");
        }

        /// <summary>
        /// The position and size arguments are not passed on; only the parameterless devAdClick is
        /// called.
        /// </summary>
        public void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH)
        {
			CallMethod("devAdClick");
        }

        public void HideIconPush()
        {
        }

        public void ShowInterstitial(int order)
        {
            CallMethod("showGameAd", order);
        }

        public void ShowMoreGame()
        {
            CallMethod("showMoreGameScene");
        }

        public void ShowNative(int w, int h, int x, int y)
        {
            // The Java side receives width, height, x, y in the same order as this method's
            // parameters.
            CallMethod("nativeAdShow", w,h,x,y);
        }

        public void ShowRate()
        {
           CallMethod("showRate");
        }
    }

    public static class AndroidUtility
    {
        /// <summary>
        /// Returns default(RetType) (false, 0 or null) off Android, or when creating the object or
        /// making the call throws. A new AndroidJavaObject is constructed on every call.
        /// </summary>
        public static RetType CallRetStatic<RetType>(string className, string methodName, params object[] args)
        {
            RetType retVal = default(RetType);

            if(Application.platform != RuntimePlatform.Android){
                return retVal;
			}


            try
            {
                AndroidJavaObject bridge = new AndroidJavaObject(className);
                return bridge.CallStatic<RetType>(methodName, args);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("CallRetStatic:============>" + e.Message);
            }

            return retVal;
        }

        public static void CallStatic(string className, string methodName, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            Debug.Log("AN: Using proxy for class: " + className + " method:" + methodName);
            // The try covers only creating the objects and posting the runnable. The Java call
            // runs later on the UI thread, after this method has returned, so exceptions it throws
            // are not caught here.
            try
            {
                AndroidJavaObject bridge = new AndroidJavaObject(className);

                AndroidJavaClass classPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject objActivity = classPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                objActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    bridge.CallStatic(methodName, args);
                }));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }

        /// <summary>
        /// Posts to the UI thread like CallStatic, but calls an instance method on a bridge object
        /// the caller already holds. The closure captures args, which are read only when the
        /// runnable runs.
        /// </summary>
        public static void Call(AndroidJavaObject bridge, string methodName, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            { 
                return;
            }

            try
            {
                AndroidJavaClass classPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject objActivity = classPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                objActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    bridge.Call(methodName, args);
                }));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }

    public class DummyAdImpl : IAD
    {
        public void ShowInterstitial(int order) { }
        public void ShowMoreGame() { }
        public void ShowBanner() { }
        public void HideBanner() { }
        public void SetBannerSize(bool isSmall) { }
        public void PlayVideo(System.Action cb) { }
        public void OnVideoComplete(string msg) { }
        public void SetResumeAdOffNextTime() { }
        public bool CanShowMoreGame()
        {
            return false;
        }

        public bool IsVideoAvailable()
        {
            return false;
        }
        public void ShowExitDialog() { }
        public void ShowRate() { }

        public bool IsNativeLoaded()
        {
            return false;
        }

        public void ShowNative(int w,int h,int x,int y) { }
        public void HideNative() { }

        public bool CanShowNativeWithBanner()
        {
            return false;
        }

        public bool CanShowNativeWithInterstitial()
        {
            return false;
        }

		public bool CanShowIconPush () {
			return false;
		}

		public void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH) { }
		public void HideIconPush() { }

        /// <summary>
        /// The only member of DummyAdImpl that reports anything as available.
        /// </summary>
        public bool IsGiftboxAvailable()
        {
            return true;
        }
    }
}
