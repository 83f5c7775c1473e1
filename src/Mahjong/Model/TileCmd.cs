using System;

namespace Mahjong.Model
{
    /// <summary>
    /// One tile command for the tile view. The builders fill the fields an action needs; the
    /// view reads them back through the Get...Args of that action.
    /// wind is the seat acting (the dealer for MakeWalls and Deal, the winner for Win), wind2 the
    /// other seat the action names (where dealing starts, the loser, the winner of ShowHand).
    /// </summary>
    [Serializable]
    public class TileCmd
    {
        public TileAction action;
        public WindDirection wind;
        public WindDirection wind2;
        public int totalTileCount;
        /// <summary>
        /// Deal: the stack where dealing starts; Draw: 0 from the wall's head, negative from its
        /// end (with isStack, the number of stacks counted from the end).
        /// </summary>
        public int drawIndex;
        /// <summary>
        /// Deal: where the remaining tiles begin.
        /// </summary>
        public int remainIndex;
        public bool isStack;
        /// <summary>
        /// Draw and Discard: the own seat may play, so the hand is arranged.
        /// </summary>
        public bool playable;
        /// <summary>
        /// MakeGroup: the claimed tile first, then the fellow tiles out of the hand.
        /// </summary>
        public TileDataList tileDataList;
        public GangInfo.Type gangbuType;

        public static TileCmd BuildMakeWallsCmd(WindDirection wind, int totalTileCount)
        {
            return new TileCmd { action = TileAction.MakeWalls, wind = wind, totalTileCount = totalTileCount };
        }

        public static TileCmd BuildDealCmd(WindDirection wind, WindDirection beginDealWind, int diceMin,
            int remainCount, TileDataList datas)
        {
            return new TileCmd
            {
                action = TileAction.Deal,
                wind = wind,
                wind2 = beginDealWind,
                drawIndex = diceMin,
                remainIndex = remainCount,
                tileDataList = datas,
            };
        }

        public static TileCmd BuildDrawCmd(WindDirection wind, TileDataList data, int index, bool playable)
        {
            return new TileCmd
            {
                action = TileAction.Draw,
                wind = wind,
                tileDataList = data,
                drawIndex = index,
                // More than one tile drawn from the end comes as whole stacks.
                isStack = index < 0 && data != null && data.Count > 1,
                playable = playable,
            };
        }

        public static TileCmd BuildDiscardCmd(WindDirection wind, TileDataList data, bool playable)
        {
            return new TileCmd { action = TileAction.Discard, wind = wind, tileDataList = data, playable = playable };
        }

        public static TileCmd BuildMakeGroupCmd(TileAction action, WindDirection wind, TileData target,
            TileDataList fellows = null, GangInfo.Type type = GangInfo.Type.None)
        {
            var list = new TileDataList();
            list.Add(target);
            if (fellows != null)
            {
                foreach (var data in fellows)
                {
                    list.Add(data);
                }
            }
            return new TileCmd { action = action, wind = wind, tileDataList = list, gangbuType = type };
        }

        public static TileCmd BuildMakeGroupCmd(TileAction action, WindDirection wind, TileData target,
            GangInfo.Type type)
        {
            return BuildMakeGroupCmd(action, wind, target, null, type);
        }

        public static TileCmd BuildWinCmd(WindDirection winner, WindDirection loser, TileDataList data)
        {
            return new TileCmd { action = TileAction.Win, wind = winner, wind2 = loser, tileDataList = data };
        }

        public static TileCmd BuildShowHandCmd(WindDirection wind, WindDirection winWind, TileDataList data)
        {
            return new TileCmd { action = TileAction.ShowHand, wind = wind, wind2 = winWind, tileDataList = data };
        }

        public static TileCmd BuildArrangeWindCmd(WindDirection wind)
        {
            return new TileCmd { action = TileAction.ArrangeWind, wind = wind };
        }

        public MakeWallArgs GetMakeWallArgs()
        {
            return new MakeWallArgs { dealerWind = wind, totalTileCount = totalTileCount };
        }

        public DealArgs GetDealArgs()
        {
            return new DealArgs
            {
                dealerWind = wind,
                startWind = wind2,
                drawStackIndex = drawIndex,
                remainTileIndex = remainIndex,
                selfTileDataList = tileDataList,
            };
        }

        public DrawArgs GetDrawArgs()
        {
            return new DrawArgs
            {
                drawIndex = drawIndex,
                isStack = isStack,
                toWind = wind,
                tileDataList = tileDataList,
                needArrange = playable,
            };
        }

        public DiscardArgs GetDiscardArgs()
        {
            return new DiscardArgs { handWind = wind, tileDataList = tileDataList, needArrange = playable };
        }

        public MakeGroupArgs GetMakeGroupArgs()
        {
            return new MakeGroupArgs
            {
                action = action,
                handWind = wind,
                comeTileData = tileDataList != null && tileDataList.Count > 0 ? tileDataList[0] : null,
                fellowTileDataList = tileDataList != null ? tileDataList.Skip(1) : new TileDataList(),
                gangbuType = gangbuType,
            };
        }

        public WinArgs GetWinArgs()
        {
            return new WinArgs { winnerWind = wind, loserWind = wind2, winTileDataList = tileDataList };
        }

        public ShowHandArgs GetShowHandArgs()
        {
            return new ShowHandArgs { handWind = wind, winnerWind = wind2, tileDataListWithoutWinTiles = tileDataList };
        }

        public ArrangeWindArgs GetArrangeWindArgs()
        {
            return new ArrangeWindArgs { handWind = wind };
        }

        public override string ToString()
        {
            return string.Format("[TileCmd {0} {1}/{2} {3}]", action, wind, wind2,
                tileDataList == null ? "" : string.Join(",", tileDataList.TileCodes));
        }
    }
}
