/*
 * Shows a card by rewriting its mesh UVs so vertex groups map onto one cell of a six-column
 * texture atlas. ResetCardNo calls SetFace for numbers in the alive range. SetFace picks the large
 * or small vertex layout by submesh count and reads the original UVs once per layout into static
 * lists. It then takes the cell corners from getUV and lets SetUV move each corner's vertex group
 * there. Listed card numbers use a cell turned a quarter turn.
 */
using UnityEngine;
using Components.Card;
using ScripCardType;
using System.Collections.Generic;
using System.Linq;

public class ScripCardSprite : CardSpriteBase
{
    [SerializeField]
    private MeshFilter meshFilter;
    public Vector2 uv_scale;

    private const int uv_col_count = 6;//每行有几张图片
    private const float uv_width = 1.0f / uv_col_count;
    private const float uv_height = 0.27777776f;
    private const float x_dev = -0.00015f;
    private const int back_index = 0;
    private const int face_index = 1;
    private const int face_index_s = 0;
    /// <summary>
    /// For these numbers getUV swaps cell width and height and SetUV turns the vertex offsets.
    /// </summary>
    private static readonly TScripCardNo[] rotateUVs = new TScripCardNo[] { TScripCardNo.scDa_9, TScripCardNo.scDa_10, TScripCardNo.scBack };
    /// <summary>
    /// 需要放大的四个角，分正反两面
    /// 右上 121~124(背) 127~131 (正) 
    /// 左上 120(背) 124~125 135~132 (正)
    /// 右下 122,123(背) 126,127 (正)
    /// 左下 121,122(背) 124,125 (正)
    /// </summary>
    private static readonly int[]
        _top_right_vert_index_0 = new int[] { 121, 127, 128, 129, 130, 131 },
        _top_left_vert_index_0 = new int[] { 120, 124, 135, 134, 133, 132 },
        _bottom_right_vert_index_0 = new int[] { 122, 126 },
        _bottom_left_vert_index_0 = new int[] { 123, 125 },

        _top_right_vert_index_1 = new int[] { 137, 143, 144, 145, 146, 147 },
        _top_left_vert_index_1 = new int[] { 136, 140, 151, 150, 149, 148 },
        _bottom_right_vert_index_1 = new int[] { 138, 142 },
        _bottom_left_vert_index_1 = new int[] { 139, 141 };

    /// <summary>
    /// One group per corner of the single-submesh card, in the bottom-left, top-left, top-right,
    /// bottom-right order SetFace uses.
    /// </summary>
    private static readonly int[]
    _top_right_vert_index_s = new int[] { 2, 5, 16, 17, 18, 19 },
    _top_left_vert_index_s = new int[] { 1, 6, 23, 22, 21, 20 },
    _bottom_right_vert_index_s = new int[] { 3, 4, 12, 13, 14, 15 },
    _bottom_left_vert_index_s = new int[] { 0, 7, 8, 9, 10, 11 };


    [SerializeField]
    private int[] botleft, topleft, topright, botright;
    /// <summary>
    /// Shared by all instances: uvlist_* is the working copy written back to each mesh,
    /// original_uv_list_* the UVs of the first mesh read, so every mesh of one kind must have the
    /// same UV layout.
    /// </summary>
    private static List<Vector2> uvlist_big = new List<Vector2>();
    private static List<Vector2> uvlist_small = new List<Vector2>();
    private static List<Vector2> original_uv_list_big = new List<Vector2>();
    private static List<Vector2> original_uv_list_small = new List<Vector2>();
    private static bool m_meshBigModified = false;
    private static bool m_meshSmallModified = false;

    /// <summary>
    /// Cell insets in UV units; for rotated cells getUV reads the entries shifted by one place.
    /// </summary>
    [TooltipAttribute("left/top/right/bottom")]
    public float[] margin = new float[] { 0, 0, 0, 0 };

    void Awake()
    {
        // In play mode a card with number 0 starts showing the back.
        if (Application.isPlaying && m_CardNo == 0)
            SetFace(TScripCardNo.scBack);
    }

    private bool IsBigCard()
    {
        // More than one submesh marks the large two-sided mesh with eight back and face groups.
        return meshFilter.sharedMesh.subMeshCount > 1;
    }

    protected override void ResetCardNo()
    {
        TScripCardNo cardNo = (TScripCardNo)m_CardNo;
        // Numbers outside the alive range keep the current UVs; the base call still runs.
        if (cardNo >= TScripCardNo.scAliveBegin && cardNo <= TScripCardNo.scAliveEnd)
        {
            SetFace(cardNo);
        }
        base.ResetCardNo();
    }

    /// <summary>
    /// 求在原图中的uv
    /// </summary>
    /// <param name="cardNo">现实世界的字牌编号</param>
    /// <returns></returns>
    Vector2[] getUV(TScripCardNo cardNo, bool rotate)
    {
        // Number 1 is cell 0 and the back is cell 20 (row 3, column 2); number 8 gives cell 7, so
        // row 1, column 1.
        int realIndex = (cardNo == TScripCardNo.scBack) ? 20 : ((int)cardNo - 1);

        int row = realIndex / uv_col_count;
        int col = realIndex % uv_col_count;

        float top_edge = 1.0f - row * uv_height;
        int n = 0;
        float real_width = uv_width, real_height = uv_height;
        // n = 1 shifts which margin entry each side reads and which slot each corner goes to.
        if (rotate)
        {
            real_width = uv_height;
            real_height = uv_width;
            n = 1;
        }
        float left_edge = col * real_width;
        float x_dev_real = col * x_dev;
        left_edge += (margin[n] + x_dev_real);
        top_edge -= margin[n + 1];
        real_width -= (margin[n] + margin[n + 2]);
        real_height -= (margin[n + 1] + margin[(n + 3) % 4]);

        Vector2[] uv = new Vector2[4];
        // Corners go bottom-left, top-left, top-right, bottom-right from slot n; with n = 1 the
        // last wraps to slot 0, turning the order by one.
        uv[n++] = new Vector2(left_edge, top_edge - real_height);
        uv[n++] = new Vector2(left_edge, top_edge);
        uv[n++] = new Vector2(left_edge + real_width, top_edge);
        uv[n++ % 4] = new Vector2(left_edge + real_width, top_edge - real_height);
        return uv;
    }

    private void SetFace(TScripCardNo cardNo)
    {
        // Reading mesh gives this renderer its own mesh instance, so UV writes do not reach other
        // cards sharing the asset.
        Mesh m = meshFilter.mesh;
        bool isBig = IsBigCard();
        List<Vector2> uvlist = null;
        List<Vector2> original_uv_list = null;
        bool isMeshModified;
        if (isBig)
        {
            uvlist = uvlist_big;
            original_uv_list = original_uv_list_big;
            isMeshModified = m_meshBigModified;
        }
        else
        {
            uvlist = uvlist_small;
            original_uv_list = original_uv_list_small;
            isMeshModified = m_meshSmallModified;
        }

        if (!isMeshModified)
        {
            //读取mesh的uv
            m.GetUVs(0, uvlist);
            // Each face change starts from these untouched UVs, not from the previous face.
            original_uv_list.AddRange(uvlist); //缓存原始uv，用于重设正反面
            if (isBig) m_meshBigModified = true;
            else m_meshSmallModified = true;
        }

        if (uvlist.Count == 0)
        {
            DebugWrapper.LogError("Error: Card UVList is Null!" + name);
            return;
        }

        //把现实世界的字牌标号 转化为图片中的下标
        bool rotate = rotateUVs.Contains(cardNo);
        Vector2[] uv = getUV(cardNo, rotate);

        int[][] indexArray = null;
        if (isBig)
        {
            indexArray = new int[8][];
            indexArray[back_index * 4 + 0] = _bottom_left_vert_index_0;
            indexArray[back_index * 4 + 1] = _top_left_vert_index_0;
            indexArray[back_index * 4 + 2] = _top_right_vert_index_0;
            indexArray[back_index * 4 + 3] = _bottom_right_vert_index_0;

            indexArray[face_index * 4 + 0] = _bottom_left_vert_index_1;
            indexArray[face_index * 4 + 1] = _top_left_vert_index_1;
            indexArray[face_index * 4 + 2] = _top_right_vert_index_1;
            indexArray[face_index * 4 + 3] = _bottom_right_vert_index_1;
        }
        else
        {
            indexArray = new int[4][];
            indexArray[face_index_s * 4 + 0] = _bottom_left_vert_index_s;
            indexArray[face_index_s * 4 + 1] = _top_left_vert_index_s;
            indexArray[face_index_s * 4 + 2] = _top_right_vert_index_s;
            indexArray[face_index_s * 4 + 3] = _bottom_right_vert_index_s;
        }

        //计算出scale过并放到图片宽高的比例的数值，然后逐个set给uvlist中指定的index
        for (int i = 0; i < indexArray.GetLength(0); i++)
        {
            // i % uv.Length gives the back groups 0 to 3 and the face groups 4 to 7 the same four
            // corners.
            SetUV(original_uv_list, uvlist, indexArray[i], uv[i % uv.Length], uv_scale, rotate);
        }

        //计算后的uvlist塞回去
        m.SetUVs(0, uvlist);
        isMeshModified = true;
    }

    private void SetUV(List<Vector2> originalUvList, List<Vector2> uvlist, IEnumerable<int> viList, Vector2 uv, Vector2 scale, bool rotate)
    {
        // The group's first vertex is the pivot: it lands on the corner and the others keep their
        // scaled offsets from it.
        Vector2 pivotPoint = originalUvList[viList.First()];
        foreach (int index in viList)
        {
            if (index < uvlist.Count)
            {
                Vector2 nowUV = !rotate ? (originalUvList[index] - pivotPoint) : rotatePoint(originalUvList[index] - pivotPoint);
                uvlist[index] = Vector2.Scale(nowUV, scale) + uv;
            }
        }
    }

    private Vector2 rotatePoint(Vector2 point)
    {
        // Quarter turn counter-clockwise: (1, 0) becomes (0, 1).
        return new Vector2(-point.y, point.x);
    }

    public override int Point
    {
        get
        {
            // Values above 10 drop by 10: 13 gives 3, and 7 stays 7.
            if (Value > 10)
            {
                return Value - 10;
            }
            else
            {
                return Value;
            }
        }
    }

}
