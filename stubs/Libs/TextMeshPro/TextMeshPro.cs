// Stands in for TextMeshPro's TextMeshPro, the text shown in the world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
