using UnityEngine;

/// <summary>
/// Opens the platform's rating dialog.
/// </summary>
public static class HtRating
{
    public static void ShowRating()
    {
        new AndroidJavaClass("com.soldevo.main.lib.UnityRating").CallStatic("showRating");
    }
}
