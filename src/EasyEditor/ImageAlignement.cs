/*
 * Declares three alignments, left, center and right, in that order.
 */
namespace EasyEditor
{
    public enum ImageAlignement
    {
        Left,
        Center,
        Right,
    }
}
