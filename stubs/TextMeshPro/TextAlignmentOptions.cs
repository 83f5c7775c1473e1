// Stand-in for TextMeshPro (TMPro): the part files import the namespace and take nothing from it yet; it holds
// TMPro's TextAlignmentOptions. (TMP_Text and TextMeshProUGUI derive from Unity UI's MaskableGraphic and come with
// the UI stand-in when a file calls them.)
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028,
    }
}
