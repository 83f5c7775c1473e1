/*
 * Maps a DirectionType to a normalized anchor point, with x running from left 0 to right 1 and y
 * from bottom 0 to top 1.
 */
using UnityEngine;

public static class DirectionTypeHelper
{    
    public static Vector2 ToAnchor(this DirectionType type)
    {    
        if (type == DirectionType.Left)
            return new Vector2(0, 0.5f);
        else if (type == DirectionType.Right)
            return new Vector2(1, 0.5f);
        else if (type == DirectionType.Top)
            return new Vector2(0.5f, 1);
        else if (type == DirectionType.Bottom)
            return new Vector2(0.5f, 0);
        else if (type == DirectionType.TopLeft)
            return new Vector2(0, 1);
        else if (type == DirectionType.TopRight)
            return new Vector2(1, 1);
        else if (type == DirectionType.BottomLeft)
            return new Vector2(0, 0);
        else if (type == DirectionType.BottomRight)
            return new Vector2(1, 0);
        
        // Any value not matched above gets the middle point (0.5, 0.5).
        return new Vector2(0.5f, 0.5f);
    }    
}
