/*
 * Looks up a sprite by name using the index MapMingTang returns, so MingTangSprites must follow
 * that index order.
 */
using UnityEngine;
using GameBase;
using PHZ;

public class MingTangSpriteHelper : MonoBehaviour {
	public Sprite[] MingTangSprites;

	public Sprite GetMingTangSprite(string mingTangName)
	{ 
		return this.MingTangSprites[MapMingTang.GetSpriteByMingTangType(mingTangName )];
	}
}
