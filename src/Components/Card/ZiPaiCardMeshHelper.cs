/*
 * Card mesh helper that hands the face to ScripCardSprite.Value and applies tints by swapping in a
 * cloned material with _Color set. The clone is cached under the sprite value, color and slot.
 */
using Base.Modules.CardSkins;
using ChinesePokerAI;
using UnityEngine;
using Cheers;
using Components.Card;

namespace Components.Card
{
public class ZiPaiCardMeshHelper : MonoBehaviour, ICardMeshHelper
{

    [SerializeField]
    private MeshFilter meshFilter;
    [SerializeField]
    private MeshRenderer meshRenderer;

    public ScripCardSprite scripCardSprite;


    public void SetLayer(int layer)
    {
        if (meshRenderer.gameObject.layer != layer)
        {
            meshRenderer.gameObject.layer = layer;
        }
    }

    public void SetFace(int cardFaceId)
    {
        scripCardSprite.Value = cardFaceId;
    }


    public Bounds GetMeshBounds()
    {
        return meshFilter.sharedMesh.bounds;
    }

    public Vector3 GetCardSize()
    {
        return ExpandedVector.SwitchYZ(
            ExpandedVector.Mul(
                GetMeshBounds().size,
                meshFilter.transform.localScale)
        );
    }


    public void SetColor(int materialIdx, Color color)
    {
        // The cache key combines the current sprite value, the color and the slot, so SetFace
        // should run first.
        ChangeSharedMat(meshRenderer, materialIdx, MaterialCacheMgr
                .Get("poker")
                .GetCachedMat(string.Format("{0}_{1}_{2}", scripCardSprite.Value, color, materialIdx), () =>
                              {
                var newMat = new Material(meshRenderer.sharedMaterials[materialIdx]);
                newMat.SetColor(colorAttr, color);
                return newMat;
            }));
    }

    void ChangeSharedMat(Renderer renderer, int index, Material mat)
    {
        Material[] mats = renderer.sharedMaterials;
        // The copied array is assigned back because editing the getter's array alone does not
        // change the renderer.
        mats[index] = mat;
        renderer.sharedMaterials = mats;
    }

    private static readonly int colorAttr = Shader.PropertyToID("_Color");
}
}
