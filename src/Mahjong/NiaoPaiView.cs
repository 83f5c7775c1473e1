/*
 * Holds the references for one bird tile view: the tile, its background image and its hit effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class NiaoPaiView : MonoBehaviour
    {
        public Tile tile;
        public Image imgBg;
        public GameObject hitFx;
    }
}
