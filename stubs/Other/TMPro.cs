// Stand-in for TextMesh Pro (TMPro): text labels holding their string.
using System.Globalization;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";

        public void SetText(string sourceText) => text = sourceText;

        public void SetText(string sourceText, float arg0) =>
            text = sourceText.Replace("{0}", arg0.ToString(CultureInfo.InvariantCulture));
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
