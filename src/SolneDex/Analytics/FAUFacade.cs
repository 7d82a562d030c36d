using UnityEngine;

namespace SolneDex.Analytics
{
    /// <summary>
    /// Hands analytics events to the native analytics library.
    /// </summary>
    public static class FAUFacade
    {
        private const string CLASS_NAME = "com.soldevo.main.lib.UnityAnalytics";

        private static AndroidJavaClass _class;

        /// <summary>
        /// Sends the event name followed by its parameters.
        /// </summary>
        public static void LogEvent(string eventName, params object[] args)
        {
            if (_class == null)
            {
                _class = new AndroidJavaClass(CLASS_NAME);
            }
            var callArgs = new object[args.Length + 1];
            callArgs[0] = eventName;
            args.CopyTo(callArgs, 1);
            _class.CallStatic("logEvent", callArgs);
        }
    }
}
