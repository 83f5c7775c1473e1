/*
 * Rotates an image's texture in quarter turns by reassigning UVs. Each corner of the quad takes
 * the UV of the corner angleDiv90 steps further along, and vertex positions are left untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UVRotation : BaseMeshEffect
{
    static readonly int uv_index_Length = 4;
    static readonly int[] uv_index = new int[] { 0, 1, 2, 4 };

    static readonly int[] index = new int[] { 0, 1, 2, 2, 3, 4 };

    public int angleDiv90;

    public Image image;

    public override void ModifyMesh(VertexHelper vh)
    {
        var verList = new List<UIVertex>();
        vh.GetUIVertexStream(verList);
        var lstuv0 = verList.Select(v => v.uv0).ToList();
        for (int i = 0; i < verList.Count; i++)
        {
            // index maps the six stream vertices of a quad (corners 0, 1, 2, 2, 3, 0, with the
            // final 4 wrapping to 0) to corner numbers, and uv_index maps each corner to the
            // stream slot holding its UV. With angleDiv90 = 1, vertex 0 gets corner 1's UV and
            // vertex 4 gets (3+1)%4 = corner 0's UV. This holds for non-negative angleDiv90.
            verList[i] = setUV(verList[i], lstuv0[uv_index[(index[i] + angleDiv90) % uv_index_Length]]);
        }
        vh.Clear();
        vh.AddUIVertexTriangleStream(verList);
    }

    UIVertex setUV(UIVertex ver, Vector2 uv)
    {
        ver.uv0 = uv;
        return ver;
    }
}
