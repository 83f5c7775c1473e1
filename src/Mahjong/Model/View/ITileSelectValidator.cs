/*
 * A tile-selection check that reports its result by calling onSucceed or onFail, plus a delegate
 * that supplies tiles.
 */
using System;
using System.Collections.Generic;

namespace Mahjong.Model.View
{
    public delegate IEnumerable<Tile> GetTilesDelegate();

    public interface ITileSelectValidator
    {
        void Validate(Tile tile, Action onSucceed, Action onFail);
    }
}
