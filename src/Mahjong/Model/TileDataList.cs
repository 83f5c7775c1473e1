using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mahjong.Model
{
    /// <summary>
    /// The tiles a command moves, in the order the server sent them.
    /// </summary>
    public class TileDataList : IEnumerable<TileData>
    {
        private readonly List<TileData> _list = new List<TileData>();

        public static TileDataList MakeList(int[] codes, Func<int, object> makeContext = null)
        {
            var ret = new TileDataList();
            if (codes != null)
            {
                foreach (var code in codes)
                {
                    ret._list.Add(TileData.Make(code, makeContext));
                }
            }
            return ret;
        }

        public int Count => _list.Count;

        public TileData this[int index] => _list[index];

        public int[] TileCodes => _list.Select(d => d.code).ToArray();

        public void Add(TileData data)
        {
            _list.Add(data);
        }

        /// <summary>
        /// The list without its first count entries.
        /// </summary>
        public TileDataList Skip(int count)
        {
            var ret = new TileDataList();
            ret._list.AddRange(_list.Skip(count));
            return ret;
        }

        /// <summary>
        /// Reorders the list in place (UnityEngine.Random, so a seeded run repeats).
        /// </summary>
        public void Shuffle()
        {
            for (var i = _list.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var tmp = _list[i];
                _list[i] = _list[j];
                _list[j] = tmp;
            }
        }

        public IEnumerator<TileData> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
