/*
 * Shows one card face from an atlas of rowCount by lineCount cells on whichever renderer is
 * active: a skinned mesh that bends through 16 blend-shape weights, or a plain mesh. OnValidate
 * switches to the skinned renderer when any bend weight exceeds 1 and then pushes every weight
 * onto it. When GpuInstancingHelper reports instancing, the atlas offset and the tint go into a
 * per-renderer MaterialPropertyBlock. Otherwise cloned materials are taken from the "poker"
 * material cache and written into the renderer's shared material slots. Awake puts fallback
 * material 0 into slot 0, and Show fills slot 1.
 */
using Base.Modules.CardSkins;
using ChinesePokerAI;
using UnityEngine;
using Cheers;
using Components.Card;

namespace Components.Card
{
public class CardFlexHelper : MonoBehaviour, ICardMeshHelper
{

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("m_Renderer")]
    private SkinnedMeshRenderer mSkinnedRenderer;
    
    [SerializeField]
    private MeshRenderer mSimpleRenderer;
    
    /// <summary>
    /// Holds the renderer that SwitchRenderer last enabled; Show, SetColor, Awake and GetCardSize
    /// all act on it, so it must be assigned before any of them runs.
    /// </summary>
    [SerializeField]
    private Renderer mUsingRenderer;
    [SerializeField]
    private Mesh mMesh;
    
    /// <summary>
    /// Replaces only the z half-extent in GetMeshBounds, so with the default value the reported
    /// depth is 2 × 0.01311 = 0.02622.
    /// </summary>
    [SerializeField]
    private float boundsThickness = 0.01311f;
    
    [SerializeField]
    private GpuInstancingHelper gpuInstancingHelper;
    
    /// <summary>
    /// The integer value of this enum is used directly as the atlas cell index in Show.
    /// </summary>
    public TCardNo cardNum = TCardNo.crClub_A;
    /// <summary>
    /// These are the atlas grid divisions; Show divides by both, so neither may be zero.
    /// </summary>
    public int rowCount = 8;
    public int lineCount = 8;
    
    //for flex
    [Header("柔性卡牌设置:")]
    [Range(0, 100)]
    public float back_RightUp;
    [Range(0, 100)]
    public float back_LeftUp;
    [Range(0, 100)]
    public float back_LeftDown;
    [Range(0, 100)]
    public float back_RightDown;
    [Range(0, 100)]
    public float back_Right;
    [Range(0, 100)]
    public float back_Left;
    [Range(0, 100)]
    public float back_Up;
    [Range(0, 100)]
    public float back_Down;
    [Range(0, 100)]
    public float front_LeftDown;
    [Range(0, 100)]
    public float front_LeftUp;
    [Range(0, 100)]
    public float front_RightUp;
    [Range(0, 100)]
    public float front_RightDown;
    [Range(0, 100)]
    public float front_Left;
    [Range(0, 100)]
    public float front_Right;
    [Range(0, 100)]
    public float front_Up;
    [Range(0, 100)]
    public float front_Down;
    
    private void Awake()
    {
        // With instancing, the renderer keeps its configured materials and only per-renderer
        // properties change.
        if (!gpuInstancingHelper.IsUsingInstancing)
        {
            ChangeSharedMat(mUsingRenderer, 0, gpuInstancingHelper.GetMatByIndex(0));
        }
    }

    [ClickMe]
    private void SetCardUV()
    {
        // Reapplies the current cardNum, for example after it is edited by hand.
        Show();
    }

    public void SetFace(int cardFaceId)
    {
        // The id is cast without a range check, so any int becomes an enum value.
        cardNum = (TCardNo) cardFaceId;
        Show();
    }

    public void SetLayer(int layer)
    {
        // Both renderers receive the layer, not only the active one, so a later renderer switch
        // keeps the same layer.
        if (mSimpleRenderer != null && mSimpleRenderer.gameObject.layer != layer)
        {
            mSimpleRenderer.gameObject.layer = layer;
        }

        if (mSkinnedRenderer != null && mSkinnedRenderer.gameObject.layer != layer)
        {
            mSkinnedRenderer.gameObject.layer = layer;
        }
    }

    private void Show()
    {
        var cardId = (int) cardNum;
        float perRow = 1.0f / rowCount;
        float perLine = 1.0f / lineCount;
        // Worked example with rowCount 8 and cardId 19: whichRow = 3, whichLine = (19 - 3) / 8 =
        // 2, and the offset becomes (0.375, 0.25).
        int  whichRow =  cardId % rowCount;
        int whichLine =  (cardId - whichRow) / rowCount;


        if (gpuInstancingHelper.IsUsingInstancing)
        {
            var materialBlock = new MaterialPropertyBlock();
            // The existing block is read first so that a _Color set earlier by SetColor survives
            // this write.
            mUsingRenderer.GetPropertyBlock(materialBlock);
            materialBlock.SetVector("_Offset", new Vector2(perRow * whichRow, perLine * whichLine));
            mUsingRenderer.SetPropertyBlock(materialBlock);
        }
        else
        {
            // The key depends only on the card id, so every renderer showing the same card gets
            // the same material, built from fallback slot 1 with the cell offset.
            ChangeSharedMat(mUsingRenderer, 1, MaterialCacheMgr.Get("poker").GetCachedMat(string.Format("{0}_default", cardId), () =>
            {
                var newMat = new Material(gpuInstancingHelper.GetMatByIndex(1));
                newMat.SetTextureOffset("_MainTex", new Vector2(perRow * whichRow, perLine * whichLine));
                newMat.name = string.Format("poker_{0}", cardNum);
                return newMat;
            }));
        }
        
    }
    

    /// <summary>
    /// 加1
    /// </summary>
    [ClickMe("加1")]
    private void AddOne()
    {
        int num = (int)cardNum;
        num++;
        cardNum = (TCardNo)num;
        Show();
    }
    
    /// <summary>
    /// 减1
    /// </summary>
    [ClickMe("减1")]
    private void MinusOne()
    {
        int num = (int)cardNum;
        num--;
        cardNum = (TCardNo)num;
        Show();
    }

    private void OnValidate()
    {
        // The switch must run first so that the weights go to the renderer that was just enabled;
        // when the simple renderer is active, the method returns early.
        SwitchRenderer();
        if (mSkinnedRenderer == null || !mSkinnedRenderer.enabled)
            return;
        mSkinnedRenderer.SetBlendShapeWeight(0, back_RightUp);
        mSkinnedRenderer.SetBlendShapeWeight(1, back_LeftUp);
        mSkinnedRenderer.SetBlendShapeWeight(2, back_LeftDown);
        mSkinnedRenderer.SetBlendShapeWeight(3, back_RightDown);
        mSkinnedRenderer.SetBlendShapeWeight(4, back_Right);
        mSkinnedRenderer.SetBlendShapeWeight(5, back_Left);
        mSkinnedRenderer.SetBlendShapeWeight(6, back_Up);
        mSkinnedRenderer.SetBlendShapeWeight(7, back_Down);
        mSkinnedRenderer.SetBlendShapeWeight(8, front_LeftDown);
        mSkinnedRenderer.SetBlendShapeWeight(9, front_LeftUp);
        mSkinnedRenderer.SetBlendShapeWeight(10, front_RightUp);
        mSkinnedRenderer.SetBlendShapeWeight(11, front_RightDown);
        mSkinnedRenderer.SetBlendShapeWeight(12, front_Left);
        mSkinnedRenderer.SetBlendShapeWeight(13, front_Right);
        mSkinnedRenderer.SetBlendShapeWeight(14, front_Up);
        mSkinnedRenderer.SetBlendShapeWeight(15, front_Down);
    }


    public void SetColor(int index, Color color)
    {
        var cardId = (int) cardNum;

        // The instanced path ignores index and sets _Color in the property block, reading the
        // block first so that _Offset is kept.
        if (gpuInstancingHelper.IsUsingInstancing)
        {
            var materialBlock = new MaterialPropertyBlock();
            mUsingRenderer.GetPropertyBlock(materialBlock);
            materialBlock.SetColor(colorAttr, color);
            mUsingRenderer.SetPropertyBlock(materialBlock);
        }
        else
        {
            // Cache key is card id, slot index and color, and the new material copies whatever sits
            // in that slot when it is first created.
            ChangeSharedMat(mUsingRenderer, index, MaterialCacheMgr
                .Get("poker")
                .GetCachedMat(string.Format("{0}_{1}_{2}", cardId, index, color), () =>
            {
                // The index must be within the renderer's material array.
                var newMat = new Material(mUsingRenderer.sharedMaterials[index]);
                newMat.SetColor(colorAttr, color);
                return newMat;
            }));
        }
    }
    
    private static readonly int colorAttr = Shader.PropertyToID("_Color");

    public Bounds GetMeshBounds()
    {
        Bounds b = mMesh.bounds;
        b.extents = new Vector3(b.extents.x, b.extents.y, boundsThickness);
        return b;
    }

    public Vector3 GetCardSize()
    {
        // Passes the thickened bounds size and the active renderer's local scale through
        // ExpandedVector.Mul, then through SwitchYZ.
        return ExpandedVector.SwitchYZ(
            ExpandedVector.Mul(
                GetMeshBounds().size,
                mUsingRenderer.transform.localScale)
        );
    }

    private void SwitchRenderer()
    {
        Renderer dstRenderer = 
            HasFlexProperties() ? (Renderer)mSkinnedRenderer : mSimpleRenderer;
        // While mUsingRenderer is unset, the skinned renderer counts as current. With all weights
        // at or below 1, it is disabled and the simple renderer is enabled.
        Renderer current = mUsingRenderer != null ? mUsingRenderer : mSkinnedRenderer;
        if (current == dstRenderer)
            return;
        if (current != null)
            current.enabled = false;
        mUsingRenderer = dstRenderer;
        mUsingRenderer.enabled = true;
    }

    private void ChangeSharedMat(Renderer renderer, int index, Material mat)
    {
        // Unity's sharedMaterials getter returns a new array, so the edited array must be assigned
        // back before the change takes effect.
        Material[] mats = renderer.sharedMaterials;
        mats[index] = mat;
        renderer.sharedMaterials = mats;
    }

    private bool HasFlexProperties()
    {
        // The threshold is 1 on the 0 to 100 scale. For example, front_Up = 1.5 returns true,
        // while weights of 1 or less keep the simple renderer.
        const float range = 1.0f;
        return
            back_RightUp > range ||
            back_LeftUp > range ||
            back_LeftDown > range ||
            back_RightDown > range ||
            back_Right > range ||
            back_Left > range ||
            back_Up > range ||
            back_Down > range ||
            front_LeftDown > range ||
            front_LeftUp > range ||
            front_RightUp > range ||
            front_RightDown > range ||
            front_Left > range ||
            front_Right > range ||
            front_Up > range ||
            front_Down > range;
    }
}
}
