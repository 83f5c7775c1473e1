/*
 * Fills one row of the win-pattern list with the pattern's image, name and total count, and
 * reports how long to wait before the next row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PHZ
{
    public class SingleMingTangInfo : MonoBehaviour
    {
        public List<Sprite> MingTangZiList;
        public Image MingTang;
        public Text MingTangTypeName;
        public Text Count;

        void Start()
        {

        }

        void Update()
        {

        }

        public float UpdateMingTangInfo(TSingleMingTangInfo data)
        {
            if (MingTang != null)
            {
                int spriteIdx = MapMingTang.GetSpriteByMingTangType(data.MingTangType);
                // An unknown pattern (index -1) or an index past the sprite list leaves the row
                // hidden and returns no delay.
                if (spriteIdx < 0 || spriteIdx >= MingTangZiList.Count)
                {
                    return 0;
                }
                MingTang.sprite = MingTangZiList[spriteIdx];
            }
            if(MingTangTypeName != null)
            {
                MingTangTypeName.text = PHZ.MapMingTang.FriendlyName(data.MingTangType);
            }
            // The count shown is base plus added, e.g. 2 + 1 shows 3.
            Count.text = (data.BaseFanCount + data.AddFanCount).ToString();
            gameObject.SetActive(true);
            // Fixed 0.5 s pause before the next row.
            return 0.5f;
        }
    }
}
