// Stands in for DOTween's PathOptions, the plug-in options type named by path tweeners.
namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
    }
}
