/*
 * Holds one bird tile and shows a given tile code by setting it on the serialized Tile.
 */
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    public class CSMJBird : MonoBehaviour
    {
        [SerializeField]
        private Tile _tile;

        public void SetTile(int tileCode)
        {
            _tile.Code = tileCode;
        }
    }
}
