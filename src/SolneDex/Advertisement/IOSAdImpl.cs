/*
 * Maps each IAD member to MetaUnity.invokeMeta with an integer command and a JSON text payload
 * built by string concatenation. Queries parse the returned string with bool.TryParse, so anything
 * other than a true/false string, including null, yields false. The video callback sits in a
 * static field from PlayVideo until OnVideoComplete. OnVideoComplete runs it only for the message
 * "true" and clears it in both cases. Native-with-banner and native-with-interstitial always
 * report false.
 */
using UnityEngine;

namespace SolneDex.Advertisement
{
    public class IOSAdImpl : IAD
    {
        

        public IOSAdImpl()
        {

        }
        #region IAD Impl

        /// <summary>
        /// Shared by all instances, so a second PlayVideo replaces a callback that has not fired
        /// yet.
        /// </summary>
        static System.Action onVideoPlayCompeted = null;

        public bool CanShowMoreGame()
        {
            var tmpEnable = false;
            string tmpStr = MetaUnity.invokeMeta(17, "{\"page\":\"main\",\"entry\":\"\"}");
            bool.TryParse(tmpStr, out tmpEnable);
            return tmpEnable;
        }

        public bool CanShowNativeWithBanner()
        {
            return false;

        }

        public bool CanShowNativeWithInterstitial()
        {
            return false;
        }

        public void HideBanner()
        {  

            MetaUnity.invokeMeta(3, string.Empty);
        }

        public void HideNative()
        {
            MetaUnity.invokeMeta(11, string.Empty);
        }

        public bool IsGiftboxAvailable()
        {
            var tmpIsavailable = false;
            string tmpStr = MetaUnity.invokeMeta(32, "{\"page\":\"main\"}");
            bool.TryParse(tmpStr, out tmpIsavailable);
            return tmpIsavailable;
        }

        public bool IsNativeLoaded()
        {
            var tmpEnable = false;
            string tmpStr = MetaUnity.invokeMeta(9, "{\"page\":\"main\",\"entry\":\"\"}");
            bool.TryParse(tmpStr, out tmpEnable);
            return tmpEnable;
        }

        public bool IsVideoAvailable()
        {
            var tmpEnable = false;
            string tmpStr = MetaUnity.invokeMeta(6, "{\"page\":\"main\",\"entry\":\"\"}");
            bool.TryParse(tmpStr, out tmpEnable);
            return tmpEnable;
        }

		public void OnVideoComplete (string msg)
        {
            // The comparison is exact and case-sensitive, so "True" clears the callback without
            // running it.
            if (msg == "true")
            {
                if (onVideoPlayCompeted != null)
                {
                    onVideoPlayCompeted();
                }
                onVideoPlayCompeted = null;
            }
            else
            {
                onVideoPlayCompeted = null;
            }
        }

        public void PlayVideo(System.Action cb)
        {

            onVideoPlayCompeted = cb;
            MetaUnity.invokeMeta(7, "{\"page\":\"main\",\"entry\":\"\"}");
        }

        public void SetBannerSize(bool isSmall)
        {
        }

        /// <summary>
        /// Sets the skip interstitial if the application becomes inactive and then becomes active.
        /// </summary>
        public void SetResumeAdOffNextTime()
        {
        }

        public void ShowBanner()
        {
            MetaUnity.invokeMeta(2, "{\"page\":\"main\",\"entry\":\"\"}");
        }
        
        public void ShowExitDialog()
        {

        }
	
		public bool CanShowIconPush () {
			var tmpEnable = false;
			string tmpStr = MetaUnity.invokeMeta(13, "{\"page\":\"main\",\"entry\":\"\"}");
			bool.TryParse(tmpStr, out tmpEnable);
			return tmpEnable;
		}

		public void ShowIconPush(float screenX, float screenY, float pixelW, float pixelH)
        {
			// The numbers go in through their default ToString, so their format follows the
			// current culture. This positioning call is always made before the second command
			// below.
			MetaUnity.invokeMeta(12, "{\"x\":\"" + screenX + "\", \"y\":\"" + screenY + "\",\"width\":\"" 
				+ pixelW + "\", \"height\":\"" + pixelH + "\"}");

			MetaUnity.invokeMeta(14, "{\"page\":\"main\",\"entry\":\"\"}");
        }
        public void HideIconPush()
        {
            MetaUnity.invokeMeta(15, string.Empty);
        }


        public void ShowInterstitial(int order)
        {
			// A negative order sends a separate command that carries no position.
			if (order < 0)
			{
				MetaUnity.invokeMeta(33, "{\"page\":\"main\"}");
				return;
			}

			// Otherwise the position sent is one more than order: order 0 is sent as "1", and
			// order 2 as "3".
			++order;
			MetaUnity.invokeMeta(5, "{\"page\":\"main\",\"position\":\"" + order + "\",\"gapEnable\":\"false\"}");
        }
        
        #endregion
        #region IOS only Impl

        public void ShowMoreGame()
        {
            MetaUnity.invokeMeta(18, "{\"page\":\"main\",\"entry\":\"\"}");
        }

        public void ShowNative(int w,int h ,int x,int y)
        {
            // Unlike the Android bridge, this payload lists x and y before width and height, all
            // as quoted strings.
            MetaUnity.invokeMeta(10, "{\"page\":\"main\",\"entry\":\"\",\"x\":\"" + x + "\", \"y\":\"" + y + "\",\"width\":\"" + w + "\", \"height\":\"" + h + "\"}");
        }
        #endregion
    }
}
