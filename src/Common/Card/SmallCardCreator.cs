/*
 * Builds UI Image objects for cards by cutting sprites out of one atlas texture laid out as a grid
 * ten cells wide. Rows 0 to 4 hold upright cards, and later rows hold sideways cards, which get a
 * UVRotation component with angleDiv90 set to 3. Each card number maps to a cell index, and the
 * sprite made for a cell is cached in a 55-slot array so later calls reuse it. Cell size is
 * derived from the atlas width alone, and the size helpers scale it while keeping its aspect
 * ratio.
 */
using UnityEngine;
using Components.Card;
using ChinesePokerAI;

namespace Common.Card
{
	public class SmallCardCreator {

		 UnityEngine.Texture2D _atlas;
		UnityEngine.Sprite[] _spriteCaches = new  UnityEngine.Sprite[54 + 1];

		public SmallCardCreator (UnityEngine.Texture2D atlas) {
		
			_atlas = atlas;
		}

		static int  cardNoToImageIndex (TCardNo card) {

			int cardv =  (int)card;
			// Numbers 1 to 13 map to cells 13 to 25, and 14 to 26 map to cells 0 to 12; for
			// example, card 1 goes to cell 13. Other numbers up to 54 map to number minus 1, and
			// anything else maps to spare cell 54.
			if (cardv >= 1 && cardv <= 13) {
				return cardv + 12;
			}
			if (cardv >= 14 && cardv <= 26) {
				return cardv - 14;
			}
			if (1 <= cardv && cardv <= 54) {
			
				return cardv - 1;
			}
			return 54;

		}

		bool sub (int cardIndex,out Rect rect) {
		
			Vector2 size = GetSpriteSize ();
			// Cell 23 gives row 2, column 3. From row 5 on, width and height swap and the cells
			// sit below the five upright rows.
			int y = (cardIndex / 10);
			int x = (cardIndex - (y * 10));
			bool isHor = y >= 5;
			if (!isHor) {
				rect = new Rect (size.x * x, _atlas.height - size.y * (y + 1), size.x, size.y - 1);	
			} else {
			
				rect = new Rect (size.y * x + 1f, _atlas.height - size.y * 5 - size.x + 1, size.y - 1, size.x);	
			}

			return isHor;



		}

		public UnityEngine.GameObject CreateSprite (TCardNo card, UnityEngine.Transform parent) {
			
			int index = cardNoToImageIndex (card);
			UnityEngine.Sprite sp = _spriteCaches [index];
			bool isHor;
			if (sp != null) {
			
				// A cached sprite carries its orientation in its rect shape, so sub is not run
				// again.
				isHor = sp.rect.width > sp.rect.height;
			
			} else {
				Rect rect;
				isHor = sub (index,out rect) ;
				sp = UnityEngine.Sprite.Create (_atlas,rect,new Vector2(0.5f,0.5f));
				_spriteCaches [index] = sp;
			}
			var go = new UnityEngine.GameObject (card.ToString (), typeof(UnityEngine.UI.Image));
			go.transform.SetParent (parent, false);
			var image = go.GetComponent<UnityEngine.UI.Image> ();
			image.sprite = sp;
			if (isHor) {
			
				UVRotation rotation = go.AddComponent<UVRotation> ();
				rotation.angleDiv90 = 3;
				rotation.image = image;

			}
			return go;

		}
		public UnityEngine.Vector2 GetSpriteSize ()
		{
			return new Vector2 (_atlas.width * 0.099609375f, _atlas.width * 0.099609375f * 1.8039216f);
		}

		public Vector2 GetSpriteSizeByWidth (float preferredWidth)
		{
			Vector2 size = GetSpriteSize ();
			return new Vector2 (preferredWidth, size.y / size.x * preferredWidth);
		}

		public Vector2 GetSpriteSizeByHeight (float preferredHeight)
		{
			Vector2 size = GetSpriteSize ();
			return new Vector2 (size.x / size.y * preferredHeight, preferredHeight);
		}
	}

}
