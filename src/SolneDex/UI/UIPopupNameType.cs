/*
 * Keys UIManager uses to find a popup prefab, taking the first list entry with that name, and to
 * cache the one instance made from it.
 */
namespace SolneDex.UI
{
    public enum UIPopupNameType
    {
        StartGame,
        Paused,
        Surrender,
        Lose,
        Win,
        HaveFun,
        RateSupplement,
        FreeVideoSupplement,
        RecoverHeart,
        NoneLifeHint,
        Setting,
        UnlockItem,
        FacebookLogin,
        BuyBooster,
        Toturial1,
        Toturial2,
        Toturial3,
        Toturial4,
        Toturial5,
        Toturial6,
        Toturial7,
        Other,
    }
}
