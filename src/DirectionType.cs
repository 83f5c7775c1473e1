/// <summary>
/// Directions whose values step by 45 through the eight sides and corners, plus negative Auto and
/// Null.
/// </summary>
public enum DirectionType
{
    Auto = -2,
    Null = -1,
    Bottom = 0,
    Left = 90,
    Top = 180,
    Right = 270,
    BottomLeft = 45,
    TopLeft = 135,
    TopRight = 225,
    BottomRight = 315,
}
