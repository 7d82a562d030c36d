// Stands in for TextMeshPro's TextMeshProUGUI, the text shown on a UI canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
