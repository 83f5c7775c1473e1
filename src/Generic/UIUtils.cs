/*
 * Helpers for Unity UI: collecting graphics and their alphas, converting between colours and hex
 * strings, wrapping text in colour tags and finding the outermost canvas. UnicodeRange is an
 * inclusive code-point range that sorts by min and then by max.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Generic
{
    public class UIUtils
    {
        /// <summary>
        /// Depth-first: the root's own Graphics come first, then each child's subtree in sibling
        /// order, inactive children included.
        /// </summary>
        public static List<Graphic> GetAllGraphics(Transform root)
        {
            List<Graphic> graphics = new List<Graphic>();
            
            Graphic[] currentGraphics = root.GetComponents<Graphic>();
            graphics.AddRange(currentGraphics);

            foreach (Transform child in root)
            {
                graphics.AddRange(GetAllGraphics(child));
            }

            return graphics;
        }

        /// <summary>
        /// The result matches the input index for index, so alphas[i] belongs to graphics[i].
        /// </summary>
        public static float[] GetOriginalAlphas(Graphic[] graphics)
        {
            float[] alphas = new float[graphics.Length];
            for (int index = 0; index < alphas.Length; ++index)
            {
                alphas[index] = graphics[index].color.a;
            }
            return alphas;
        }

        public static string Color2Hex(Color c)
        {
            // Each channel is scaled to 0–255 and truncated, not rounded: 0.5 gives 127, "7F".
            // Alpha is always included, so opaque white is "#FFFFFFFF".
            return string.Format("#{0}{1}{2}{3}", ((int)(c.r * 255)).ToString("X2")
                , ((int)(c.g * 255)).ToString("X2"), ((int)(c.b * 255)).ToString("X2")
                , ((int)(c.a * 255)).ToString("X2"));
        }
        /// <summary>
        /// Returns the parsed colour, or white if parsing fails.
        /// </summary>
        public static Color Hex2Color(string s, Color c)
        {
            Hex2Color(s, out c);
            return c;
        }
        
        public static bool Hex2Color(string s, out Color c)
        {
            // Needs at least seven characters, "#RRGGBB". Alpha is read only from nine or more, so
            // an eighth character alone is ignored.
            if (s.StartsWith("#", StringComparison.Ordinal) && s.Length > 6)
            {
                try
                {
                    // For example, "#FF800080" gives r 1, g 128/255, b 0 and a 128/255.
                    float r = Convert.ToInt32(s.Substring(1, 2), 16) / 255f;
                    float g = Convert.ToInt32(s.Substring(3, 2), 16) / 255f;
                    float b = Convert.ToInt32(s.Substring(5, 2), 16) / 255f;
                    float a = 1;
                    if (s.Length > 8)
                    {
                        a = Convert.ToInt32(s.Substring(7, 2), 16) / 255f;
                    }

                    c = new Color(r, g, b, a);
                    return true;
                }
                catch
                {
                }
            }
            
            // Any non-hex digit or too-short string ends here with white and false.
            c = Color.white;
            return false;
        }

        public static string WrapColor(string str, Color c) {
		    if (string.IsNullOrEmpty(str)) {
			    return string.Empty;
		    }
		    // Wraps the text in a rich-text colour tag; for example, red gives
		    // <color="#FF0000FF">text</color>.
		    return string.Format("<color=\"{0}\">{1}</color>", Color2Hex(c), str);
	    }

        public static Canvas getRootCanvas(Transform tf) {
		    Canvas rt_canvas = null;
		    Canvas cur_canvas = null;
		    // Walks all the way up without stopping, so the result is the topmost Canvas found, or
		    // null if there is none.
		    while (tf != null) {
			    cur_canvas = tf.GetComponent<Canvas> ();
			    if (cur_canvas != null) {
				    rt_canvas = cur_canvas;
			    }
			    tf = tf.parent;
		    }
		    return rt_canvas;
	    }

    }

    [Serializable]
    public struct UnicodeRange : IComparable<UnicodeRange>
    {
        public UnicodeRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public bool IsInRange(int code)
        {
            // Both ends are inclusive.
            return code >= min && code <= max;
        }
        
        /// <summary>
        /// Returns whether range a is larger than range b
        /// </summary>
        public static bool operator >(UnicodeRange a, UnicodeRange b)
        {
            // Orders by min first and uses max only to break ties.
            if (a.min != b.min)
                return a.min > b.min;

            return a.max > b.max;
        }
        
        /// <summary>
        /// Returns whether range a is smaller than range b
        /// </summary>
        public static bool operator <(UnicodeRange a, UnicodeRange b)
        {
            if (a.min != b.min)
                return a.min < b.min;

            return a.max < b.max;
        }

        public override string ToString()
        {
            return string.Format("{0:X}..{1:X}", min, max);
        }

        public int min;
        public int max;

        public int CompareTo(UnicodeRange other)
        {
            if (this < other)
                return -1;
            // Returns 0 only when both min and max are equal.
            return this > other ? 1 : 0;
        }
    }
}
