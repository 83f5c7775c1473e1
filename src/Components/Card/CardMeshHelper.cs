/*
 * Rewrites UV channel 0 of a card mesh so its quads show one cell of a 7-column atlas, or the card
 * back for crNone. getUV maps the card number through uv_index_map to a cell, trims the margins
 * and returns corner UVs. SetFace then places each vertex group at one of those corners, keeping
 * each vertex's original offset from the group's first vertex, scaled by uv_scale. The UV lists
 * and the modified flag are static and shared by all instances, so the UVs captured by the first
 * SetFace call serve as the originals that ResetFace restores.
 */
using System.Collections.Generic;
using ChinesePokerAI;
using UnityEngine;
using System.Linq;

namespace Components.Card
{
public class CardMeshHelper : MonoBehaviour
{
    [SerializeField]
    private MeshFilter meshFilter;
    [SerializeField]
    private MeshRenderer meshRenderer;

    //poker.prefab中quad的uv起点在左下角，得到uv时从左下角到右上角给出数据
    const float uv_margin_x = 0.0014648438f;
    const float uv_margin_y = 0.0009765625f;
    const int uv_col_count = 7;
    const float uv_width = 0.14160156f; //(1024.0f - 128.0f) / 7 / 1024
    const float uv_height = 0.10986328f; //(128.0f - 8.0f) / 7 / 128
    const float _back_left = 0.686f;
    const float _back_top = 0.216f;
    const float _back_right = 0.989f;
    const float _back_bottom = 0.008f;
    const float _back_center = 0.8375f;
    /// <summary>
    /// Scales each vertex's original distance from its group's first vertex. For crNone, SetFace
    /// passes Vector2.zero instead, so every vertex of a group collapses onto that group's corner
    /// UV.
    /// </summary>
    readonly static Vector2 uv_scale = new Vector2(0.14285715f, 0.111111112f);

    /// 比实际的uv坐标各方向加0.5个像素，避免左右出现露边
    /// <summary>
    /// left/top/right/bottom
    /// </summary>
    [Tooltip("left/top/right/bottom")] public float[] margin = {0.005f, 0.005f, 0.0045f, 0.005f};
    /// <summary>
    /// Indexed by (int)cardNo, this table gives an atlas cell index, which getUV splits into row =
    /// id / 7 and col = id % 7.
    /// </summary>
    readonly static int[] uv_index_map = {
        13,  0,  1,  2,  3,  4,  5,  6,  7,  8,  9, 10, 11, 12, 
        14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26,  
        28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40,  
        42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 
        59, 58, 56, 57,
    };


    /// <summary>
    /// SetFace picks corners with uv[i % uv.Length]. Back groups 0 to 3 take the first four
    /// entries, and face groups 4 to 7 take the last four; a 4-entry face result reuses the same
    /// corners for both sets.
    /// </summary>
    readonly static Vector2[] back_uvs = {
        new Vector2(_back_center, _back_bottom), new Vector2(_back_left, _back_bottom), new Vector2(_back_left, _back_top), new Vector2(_back_center, _back_top),
        new Vector2(_back_center, _back_top), new Vector2(0.989f, 0.216f), new Vector2(0.989f, 0.008f), new Vector2(0.8375f, 0.008f)
    };

    /// <summary>
    /// In every group list, the first index is the reference vertex whose original UV the other
    /// vertices are measured against.
    /// </summary>
    readonly static int[] _top_left_vert_index_0 =
    {
        /*0*/62, 1, 9,
        /*1*/75, 12, 17,
        /*2*/74, 16, 23,
        /*3*/73, 22, 27,
        /*4*/72, 30, 35,
        /*5*/71
    };
    readonly static int[] _top_right_vert_index_0 =
    {
        /*6*/63, 58, 66,
        /*7*/78, 52, 55,
        /*8*/67, 46, 53,
        /*9*/68, 42, 47,
        /*10*/69, 34, 39,
        /*11*/70
    };
    readonly static int[] _bottom_right_vert_index_0 = { /*12*/64, 65, 77 };

    readonly static int[] _bottom_left_vert_index_0 = { /*13*/61, 2, 76 };

    readonly static int[] _top_right_vert_index_1 =
    {
        /*14*/171, 8, 116,
        /*15*/173, 117, 122,
        /*16*/174, 123, 128,
        /*17*/175, 129, 134,
        /*18*/176, 135, 140,
        /*19*/177
    };
    readonly static int[] _top_left_vert_index_1 =
    {
        /*20*/170, 85, 163,
        /*21*/182, 162, 167,
        /*22*/181, 153, 166,
        /*23*/180, 147, 152,
        /*24*/179, 141, 146,
        /*25*/178
    };
    readonly static int[] _bottom_right_vert_index_1 = { /*26*/168, 172 };

    readonly static int[] _bottom_left_vert_index_1 = { /*27*/169, 183 };

    const float x_dev = 0.0f;
    const int back_index = 0;
    const int face_index = 0;

    /// <summary>
    /// uv_list is the working copy written to each mesh. Entries outside the vertex groups keep
    /// their captured values.
    /// </summary>
    static List<Vector2> uv_list = new List<Vector2>();
    static List<Vector2> original_uv_list = new List<Vector2>();

    static bool m_meshModified = false;



    public virtual void SetFace(int cardFaceId)
    {
        SetFace((TCardNo)cardFaceId);
    }

    public void SetFace(TCardNo cardNo)
    {

        // The mesh property gives this filter its own mesh instance, so the UV write does not
        // touch the shared asset.
        var mesh = meshFilter.mesh;

        if (!m_meshModified)
        {
            mesh.GetUVs(0, uv_list);
            original_uv_list.AddRange(uv_list);
            m_meshModified = true;
        }

        // This is reached when the captured mesh has no UVs; nothing is written in that case.
        if (uv_list.Count == 0)
        {
            DebugWrapper.LogError("Error: Card UVList is Null!" + name);
            return;
        }

        Vector2[] uv = getUV(cardNo);

        var vIndexLists = new[]
        {
            _bottom_left_vert_index_0, _top_left_vert_index_0, _top_right_vert_index_0, _bottom_right_vert_index_0,
            _bottom_left_vert_index_1, _top_left_vert_index_1, _top_right_vert_index_1, _bottom_right_vert_index_1
        };

        // Group i gets corner uv[i % uv.Length]. For a face, i = 5 (top-left of set 1) gets uv[1],
        // the top-left corner.
        for (int i = 0; i < vIndexLists.GetLength(0); i++)
        {
            SetUV(
                original_uv_list,
                uv_list,
                vIndexLists[i],
                uv[i % uv.Length],
                cardNo == TCardNo.crNone ? Vector2.zero : uv_scale);
        }

        mesh.SetUVs(0, uv_list);
        m_meshModified = true;

    }
    
    public void ResetFace()
    {
        if (!m_meshModified)
            return;
        meshFilter.mesh.SetUVs(0, original_uv_list);
    }

    /// <summary>
    /// origin_uv_list 保存的是mesh原始的uv信息。
    /// vIndexList是顶点索引,通过index在origin_uv_list中查找origin_uv信息，origin_uv作为偏移keep住mesh行列信息。
    /// given_uv是当前图片在大图散列中的真实偏移，在Scale的过程中不做更改。
    /// </summary>
    /// <param name="vIndexList"></param>
    /// <param name="given_uv"></param>
    /// <param name="scale"></param>
    private void SetUV(List<Vector2> originalUvList, List<Vector2> uvlist, IEnumerable<int> viList, Vector2 uv, Vector2 scale)
    {
        Vector2 origin_uv = originalUvList[viList.First()];

        foreach (var i in viList)
        {
            // Indices beyond the mesh's UV count are skipped.
            if (i < uvlist.Count)
            {
                Vector2 uv_distance = originalUvList[i] - origin_uv;
                // The corner UV is placed at the group's first vertex, and the others keep their
                // scaled original spacing from it.
                uvlist[i] = Vector2.Scale(uv_distance, scale) + uv;
            }
        }
    }

    private Vector2[] getUV(TCardNo cardNo)
    {
        if (cardNo == TCardNo.crNone)
        {
            return back_uvs;
        }
        int id = uv_index_map[(int)cardNo];
        int row = id / uv_col_count;
        int col = id % uv_col_count;
        // Worked example with id 15: row 2, col 1. Then y = 1 - 2 × 0.11083984 = 0.77832, minus
        // the top margin gives 0.77332, and x = 0.14306641 + 0.005 = 0.14807. The width becomes
        // 0.13210 and the height 0.09986, so the bottom-left corner is (0.14807, 0.67346).
        float uv_y_offset = 1 - row * (uv_height + uv_margin_y);

        //从左下角开始算路径
        //index_0 back || index_1 face
        int index_0 = 0;
        float originalWidth = uv_width;
        float originalheight = uv_height;

        float x_offset = col * (originalWidth + uv_margin_x);
        float x_dev = col * CardMeshHelper.x_dev;
        x_offset += margin[index_0] + x_dev;
        uv_y_offset -= margin[index_0 + 1];
        originalWidth -= margin[index_0] + margin[index_0 + 2];
        // (index_0 + 3) % 4 selects margin[3], the bottom margin.
        originalheight -= margin[index_0 + 1] + margin[(index_0 + 3) % 4];
        Vector2[] uvs = new Vector2[4];
        // The corners are written in the order bottom-left, top-left, top-right, bottom-right,
        // matching the group order in SetFace.
        uvs[index_0++] = new Vector2(x_offset, uv_y_offset - originalheight);
        uvs[index_0++] = new Vector2(x_offset, uv_y_offset);
        uvs[index_0++] = new Vector2(x_offset + originalWidth, uv_y_offset);
        uvs[index_0 % uvs.Length] = new Vector2(x_offset + originalWidth, uv_y_offset - originalheight);
        return uvs;
    }

    public virtual void SetCardColor(int index, Material mat)
    {
        // The materials property returns per-renderer material instances; the edited array is
        // assigned back to apply the change.
        var materials = meshRenderer.materials;
        materials[index] = mat;
        meshRenderer.materials = materials;
    }

    public virtual Bounds GetMeshBounds()
    {
        return meshFilter.sharedMesh.bounds;
    }

    public virtual Vector3 GetCardSize()
    {
        return ExpandedVector.SwitchYZ(
            ExpandedVector.Mul(
                GetMeshBounds().size, 
                meshFilter.transform.localScale)
        );
    }
}
}
