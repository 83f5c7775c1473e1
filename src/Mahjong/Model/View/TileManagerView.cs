/*
 * Plays mahjong table commands as Unity animations. UpdateModel takes each TileModel and either
 * resets the view or passes cmd.action to a Play method. That method starts coroutines on the
 * shared TileManager singleton (walls, hands, discards) and returns how long the step should take,
 * or 0 when replaying history. Each non-reset command gets a fresh _frameTilesFxArgs, which the
 * started coroutines fill with the tiles they touch; the effect event is then raised with it. Live
 * play also attaches message contexts to tiles, plays sounds, voice lines and bubbles, and locks
 * the player's own input while tiles move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components;
using Components.Avatar;
using DG.Tweening;
using GameBase;
using UnityEngine;

namespace Mahjong.Model.View
{
    public class TileManagerView : ModelingViewInTime<TileModel>
    {
        #region Time Settings
        /// <summary>
        /// Durations in seconds returned to the caller for live make-walls, deal and win steps; the
        /// same steps replayed as history report 0 instead.
        /// </summary>
        [Header("Time Settings")]
        public float makeWallTime = 2f;
        public float dealTime = 3f;
        public float winTime = 3f;
        #endregion

        #region Effect Settings
        /// <summary>
        /// Prefab cloned once per winning tile in WinCo; each clone is kept in _winTileFxList.
        /// </summary>
        [Header("效果设置")]
        [SerializeField] private WinTileFx _winTileFxPrefab;
        #endregion

        /// <summary>
        /// Shows action bubbles (peng, chi, gang, bu, pao, hupao) next to a seat; Reset clears it
        /// through an isReset model.
        /// </summary>
        [SerializeField] private TileBubblesView _bubblesView;
        /// <summary>
        /// Raised once per non-reset model with that model's _frameTilesFxArgs, from
        /// InvokeTilesEffectCo.
        /// </summary>
        [SerializeField] private TilesEffectEvent _tilesEffectEvent;

        /// <summary>
        /// Win effects spawned by WinCo; Reset hides them and empties the list, and
        /// ClearAllWinTileFxs also destroys their game objects.
        /// </summary>
        private List<WinTileFx> _winTileFxList = new List<WinTileFx>();

        #region Test Models
        /// <summary>
        /// Sample commands, each tagged with TestModel and a label, covering every action the
        /// UpdateModel switch handles except ShowHand. The draw samples show the drawIndex
        /// convention: -1 draws a single tile from the wall end, and -3 with isStack draws three
        /// stacks counted from the end.
        /// </summary>
        [TestModel("重置牌墙")]
        public TileModel testMakeWallsModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.MakeWalls
            }
        };
        
        [TestModel("发牌")]
        public TileModel testDealModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Deal,
                drawIndex = 3,
                wind2 = WindDirection.East,
                wind = WindDirection.South,
                tileDataList = TileDataList.MakeList(new int[] {5,6,7,8,9,10,
                    15,16,17,18,19,20,21,
                    26})
            }
        };
        
        [TestModel("抓牌（头部单张）")]
        public TileModel testDrawSingleFrontModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Draw,
                tileDataList = TileDataList.MakeList(new[] {10})
            }
        };
        
        [TestModel("抓牌（尾部单张）")]
        public TileModel testDrawSingleBackModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Draw,
                tileDataList = TileDataList.MakeList(new[] {10}),
                drawIndex = -1
            }
        };
        
        [TestModel("抓牌（尾部一墩）")]
        public TileModel testDrawStackBackModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Draw,
                isStack = true,
                tileDataList = TileDataList.MakeList(new[] {8, 9}),
                drawIndex = -3
            }
        };

        [TestModel("出牌")] 
        public TileModel testDiscardModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Discard,
                wind = WindDirection.East,
                tileDataList = TileDataList.MakeList(new[] {10})
            }
        };
        
        [TestModel("碰牌")]
        public TileModel testPengModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Peng,
                tileDataList = TileDataList.MakeList(new[] {10})
            }
        };
        
        [TestModel("吃牌")]
        public TileModel testEatModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Eat,
                tileDataList = TileDataList.MakeList(new[] {20, 19, 21})
            }
        };
        
        [TestModel("杠牌")]
        public TileModel testGangModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Gang,
                tileDataList = TileDataList.MakeList(new[] {15}),
                gangbuType = GangInfo.Type.Hidden
            }
        };
        
        [TestModel("补牌")]
        public TileModel testBuModel = new TileModel()
        {
            cmd = new TileCmd()
            {
                action = TileAction.Bu,
                tileDataList = TileDataList.MakeList(new[] {18}),
                gangbuType = GangInfo.Type.Hidden
            }
        };
        
        [TestModel("胡牌")]
        public TileModel testWin = new TileModel()
        {
            cmd = TileCmd.BuildWinCmd(WindDirection.South, WindDirection.East,
                TileDataList.MakeList(new[] {10}))
        };

        [TestModel("整理手牌")]
        public TileModel testArrange = new TileModel()
        {
            cmd = TileCmd.BuildArrangeWindCmd(WindDirection.South)
        };
        #endregion

        /// <summary>
        /// Raised once per dealt batch in DealTilesCo, with a fresh args object holding only that
        /// batch's tiles.
        /// </summary>
        [SerializeField] private TilesEffectEvent _tilesDealAnimEvent;

        /// <summary>
        /// When it holds a tile with the same code as a discarded self tile, DiscardTilesCo uses it
        /// instead of searching the hand; it is set back to null after each discarded tile.
        /// </summary>
        private Tile _lastSelfDiscardTile;

        /// <summary>
        /// Tiles touched by the current model. Coroutines that add to it after a yield write into
        /// whatever object the field holds by then, which may already belong to a later model.
        /// </summary>
        private TilesEffectArgs _frameTilesFxArgs;

        /// <summary>
        /// Empties the shared tile manager so a scene starts with no walls, hands or discards left
        /// over.
        /// </summary>
        void Start()
        {
            TileManager.Instance.Clear();
        }
        
        private void SetTileContext(Tile tile, TileData data)
        {
            tile.context = data.context;
        }

        /// <summary>
        /// Pairs tiles and data by index up to the shorter length; with 3 tiles and 2 data entries
        /// only the first two tiles get a context.
        /// </summary>
        private void SetTileContexts(Tile[] tile, TileDataList dataList)
        {
            var count = Mathf.Min(tile.Length, dataList.Count);
            for(int i = 0; i < count; i++)
            {
                tile[i].context = dataList[i].context;
            }
        }

        /// <summary>
        /// Gives every tile in a group the one message's context; used for peng, gang and bu groups
        /// whose tiles all share one code.
        /// </summary>
        private void SetTilesWithSameContext(Tile[] tile, TileData data)
        {
            for(int i = 0; i < tile.Length; i++)
            {
                tile[i].context = data.context;
            }
        }

        /// <summary>
        /// Clears transient visuals only: bubbles are reset and win effects are hidden, not
        /// destroyed, before the list is emptied.
        /// </summary>
        void Reset()
        {
            _bubblesView.UpdateModel(new TileBubbleModel(){isReset = true});
            foreach (var fx in _winTileFxList)
            {
                fx.Hide();
            }
            _winTileFxList.Clear();
        }

        /// <summary>
        /// timeTaken only ever grows here; it ends as the larger of the value passed in and this
        /// action's duration, so several views can report into one shared value.
        /// </summary>
        protected override void UpdateModel(TileModel model, ref float timeTaken)
        {
            // A reset model skips the switch, leaves timeTaken unchanged and raises no effect
            // event.
            if (model.isReset)
            {
                Reset();
                return;
            }

            float timeNeeded = 0f;
            // Created before dispatch because the Play methods and the coroutines they start add
            // tiles to this object.
            _frameTilesFxArgs = new TilesEffectArgs()
            {
                action = model.cmd.action,
                isHistory = model.isHistory,
                cmd = model.cmd
            };

            // Peng, Eat, Gang and Bu share one path; PlayMakeGroup splits them again. Actions not
            // listed leave timeNeeded at 0.
            switch (model.cmd.action)
            {
                case TileAction.MakeWalls:
                    timeNeeded = PlayMakeWalls(model.cmd.GetMakeWallArgs(), model.isHistory);
                    break;
                case TileAction.Deal:
                    timeNeeded = PlayDealTiles(model.cmd.GetDealArgs(), model.isHistory);
                    break;
                case TileAction.Draw:
                    timeNeeded = PlayDrawTiles(model.cmd.GetDrawArgs(), model.isHistory);
                    break;
                case TileAction.Discard:
                    timeNeeded = PlayDiscardTiles(model.cmd.GetDiscardArgs(), model.isHistory);
                    break;
                case TileAction.Peng:
                case TileAction.Eat:
                case TileAction.Gang:
                case TileAction.Bu:
                    timeNeeded = PlayMakeGroup(model.cmd.GetMakeGroupArgs(), model.isHistory);
                    break;
                case TileAction.Win:
                    timeNeeded = PlayWin(model.cmd.GetWinArgs(), model.isHistory);
                    break;
                case TileAction.ShowHand:
                    timeNeeded = PlayShowHand(model.cmd.GetShowHandArgs(), model.isHistory);
                    break;
                case TileAction.ArrangeWind:
                    timeNeeded = PlayArrangeWind(model.cmd.GetArrangeWindArgs(), model.isHistory);
                    break;
            }

            if (timeNeeded > timeTaken)
            {
                timeTaken = timeNeeded;
            }
            
            // Started after the Play coroutines, whose code before their first yield has already
            // added tiles. Even a zero wait makes the event fire on a later frame, not during this
            // call.
            StartCoroutine(InvokeTilesEffectCo(_frameTilesFxArgs, 0));
        }

        /// <summary>
        /// Waits, then raises _tilesEffectEvent with the given args.
        /// </summary>
        IEnumerator InvokeTilesEffectCo(TilesEffectArgs args, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            _tilesEffectEvent.Invoke(args);
        }

        //FRAME
        private float PlayMakeWalls(MakeWallArgs data, bool isHistory)
        {
            // Clears the whole table first, so a make-walls command always starts a fresh round.
            TileManager.Instance.Clear();

            // The last argument turns the wall-building animation on for live play only.
            StartCoroutine(TileManager.Instance.Walls.CreateWallsCo(data.totalTileCount, data.dealerWind, !isHistory));

            if (!isHistory) return makeWallTime;

            return 0;
        }

        //FRAME
        private float PlayDealTiles(DealArgs data, bool isHistory)
        {
            // Dealing runs as a coroutine; the returned dealTime is the fixed budget, not a
            // measure of the animation.
            StartCoroutine(DealTilesCo(data.dealerWind, data.startWind,
                data.drawStackIndex, data.selfTileDataList, isHistory));

            if (!isHistory) return dealTime;

            return 0;
        }

        //FRAME
        private IEnumerator DealTilesCo(WindDirection dealerWind, WindDirection startWind,
            int drawStackIndex, TileDataList selfTileDataList, bool isHistory)
        {
            // Sets up the wall position from which dealing starts, using the start wind and the
            // stack index.
            TileManager.Instance.InitTiles(startWind, drawStackIndex);

            // The shuffled order is used both for the queued face codes and for the contexts set
            // in processNewHand, so each tile's code and context stay paired.
            selfTileDataList.Shuffle();

            TileManager.Instance.QueueTileCodes(selfTileDataList.TileCodes);

            // This captured variable advances once per batch while the batches are built (16
            // times), then keeps advancing once per batch while they are moved, starting from
            // where the first pass left it.
            var wind = dealerWind;
            List<Tile[]> dealTilesSequence = new List<Tile[]>();
            //手牌索引
            int selfTileIndex = 0;
            // Records one batch, adds it to the frame effect args, and for the SELF seat gives
            // each tile the next context from selfTileDataList before passing the turn to the next
            // wind.
            Action<Tile[]> processNewHand = tiles => 
            {
                dealTilesSequence.Add(tiles);
                _frameTilesFxArgs.Tiles.AddRange(tiles);
                if (wind == WindDirection.SELF)
                {
                    foreach(var tile in tiles)
                    {
                        SetTileContext(tile, selfTileDataList[selfTileIndex++]);
                    }
                }
                wind = wind.NextWind();
            };

            //先轮流处理发完3-4次
            for (var i = 0; i < 3 * 4; i++)
            {
                // The draw is face up only when the batch goes to SELF, matching the codes queued
                // for that hand.
                processNewHand(TileManager.Instance.Draw2Stacks(wind == WindDirection.SELF).ToArray());
            }

            // One special draw follows the twelve two-stack draws, for whichever wind the turn has
            // reached.
            processNewHand(TileManager.Instance.DrawDealerSkippingTiles(wind == WindDirection.SELF).ToArray());
            
            //然后轮流处理剩下的三张
            for (var i = 0; i < 3; i++)
            {
                // Then three single tiles are drawn in turn order.
                processNewHand(new Tile[] { TileManager.Instance.DrawSingle(wind == WindDirection.SELF) });
            }

            // Input stays off for the whole move phase and comes back on only after the final
            // sort.
            TileInputManager.Instance.canInteract = false;
            foreach (var tiles in dealTilesSequence)
            {
                // History moves tiles straight to hands. Live play waits for each batch's move
                // coroutine, so the batches arrive one after another.
                if(isHistory)
                    DealTilesNoAnim(ref wind, tiles);
                else
                    yield return DoDealTilesCo(ref wind, tiles);
                var dealAnimArgs = new TilesEffectArgs();
                dealAnimArgs.Tiles.AddRange(tiles);
                _tilesDealAnimEvent.Invoke(dealAnimArgs);
            }

            // Sorts the player's own hand once after all batches have landed, animated only for
            // live play.
            TileManager.Instance.Hands[WindDirection.SELF].SortAndArrange(!isHistory, 
                TileManager.Instance.arrangeHandDuration, null, true);

            TileInputManager.Instance.canInteract = true;

            // Turns on the TrashTalkManager's Available flag after a deal, when that manager
            // exists; DoShowHand turns it off again.
            if (TrashTalkManager.Instance != null)
            {
                TrashTalkManager.Instance.Available = true;
            }
        }

        /// <summary>
        /// Places a batch standing in the hand at once and advances the wind for the next batch.
        /// </summary>
        private void DealTilesNoAnim(ref WindDirection handWind, Tile[] tiles)
        {
            _frameTilesFxArgs.Tiles.AddRange(tiles);
            TileManager.Instance.Hands.MoveTo(handWind, tiles,
                TileStatus.Stand, true, 0.3f); //历史消息直接整理到手上
            handWind = handWind.NextWind();
        }

        /// <summary>
        /// Starts the move-to-hand coroutine with deal sound and returns it so the caller can wait.
        /// The wind passed by ref advances, so the next batch goes to the next seat.
        /// </summary>
        private Coroutine DoDealTilesCo(ref WindDirection handWind, Tile[] tiles)
        {
            _frameTilesFxArgs.Tiles.AddRange(tiles);
            var coroutine = StartCoroutine(TileManager.Instance.Hands.MoveToCo(handWind, tiles,
                TileStatus.Stand, true, true,
                TileManager.Instance.moveToHandDuration, TileManager.Instance.arrangeHandDuration, false));
            MahjongAudioSourceManager.Instance.PlayDealTilesSfx();
            handWind = handWind.NextWind();
            return coroutine;
        }

        /// <summary>
        /// An empty or missing tile list does nothing and takes no time.
        /// </summary>
        private float PlayDrawTiles(DrawArgs data, bool isHistory)
        {
            if (data.tileDataList == null || data.tileDataList.Count == 0) return 0f;

            // Single draws treat any negative drawIndex as a draw from the wall end. Stack draws
            // need a negative index whose absolute value is the stack count from the end (-3 means
            // three stacks); positive stack indices only log an error.
            if(!data.isStack)
                StartCoroutine(DrawTileCo(data.toWind, data.tileDataList[0], data.drawIndex < 0,
                    data.needArrange, !isHistory));
            else if (data.drawIndex < 0)
                StartCoroutine(DrawStackFromBackTilesCo(data.toWind, data.tileDataList, -data.drawIndex,
                    data.needArrange, !isHistory));
            else
                PrettyLog.Error("目前还不支持从牌墙头拿第n墩牌的操作");

            if (!isHistory) return TileManager.Instance.moveToHandDuration;

            return 0;
        }
        
        /// <summary>
        /// Draws one tile for a seat and animates it into the hand; the tile is marked as drawn so
        /// discard and win handling can recognise it later.
        /// </summary>
        private IEnumerator DrawTileCo(WindDirection tohand, TileData tileData, bool isFromEnd, 
            bool needArrange, bool isAnim)
        {
            var isFaceUp = tohand == WindDirection.SELF;
            // Stops with a warning when the head index has reached the tile count, because the
            // wall has nothing left to draw.
            if (TileManager.Instance.HeadIndex >= TileManager.Instance.GetTiles().Count)
            {
                Debug.LogWarningFormat("no tile when draw {0}", tileData.code);
                yield break;
            }

            // Only the player's own draw is face up, so only that draw gets the real code queued
            // before drawing.
            if(isFaceUp)
                TileManager.Instance.QueueTileCodes(new[]{tileData.code});

            var drawTile = isFromEnd
                ? TileManager.Instance.DrawSingleFromBack(isFaceUp)
                : TileManager.Instance.DrawSingle(isFaceUp);

            SetTileContext(drawTile, tileData);
            TileManager.Instance.Hands[tohand].SetDrawnTiles(new[]{drawTile});

            _frameTilesFxArgs.Tiles.Add(drawTile);

            if (isAnim)
            {
                MahjongAudioSourceManager.Instance.PlayDrawTileSfx();
            }

            // Self input is locked only for the length of the move animation.
            LockInteractionDuringAnim(tohand, true);
            yield return TileManager.Instance.Hands.MoveToCo(tohand, new[] {drawTile}, TileStatus.Stand,
                needArrange, isAnim, TileManager.Instance.moveToHandDuration, TileManager.Instance.arrangeHandDuration);
            LockInteractionDuringAnim(tohand, false);
        }

        /// <summary>
        /// Same flow as DrawTileCo, but takes whole stacks from the wall end, and the move is
        /// flagged as coming from the wall end.
        /// </summary>
        private IEnumerator DrawStackFromBackTilesCo(WindDirection tohand, TileDataList tileDataList,
            int stacksCountFromBack, bool needArrange, bool isAnim)
        {
            var isFaceUp = tohand == WindDirection.SELF;

            // Face codes are queued only when the stacks go to SELF, the only face-up case.
            if (isFaceUp)
            {
                TileManager.Instance.QueueTileCodes(tileDataList.TileCodes);
            }

            var drawns = TileManager.Instance.DrawStackFromEnd(stacksCountFromBack, isFaceUp).ToArray();
            // Contexts are paired with the drawn tiles by position, up to the shorter of the two
            // lists.
            SetTileContexts(drawns, tileDataList);
            TileManager.Instance.Hands[tohand].SetDrawnTiles(drawns);
            _frameTilesFxArgs.Tiles.AddRange(drawns);

            if (isAnim)
            {
                MahjongAudioSourceManager.Instance.PlayDrawTileSfx();
            }

            LockInteractionDuringAnim(tohand, true);
            yield return
                TileManager.Instance.Hands.MoveToCo(tohand, drawns, TileStatus.Stand, needArrange, isAnim, 
                    TileManager.Instance.moveToHandDuration, TileManager.Instance.arrangeHandDuration, 
                    fromWallEnd: true);
            LockInteractionDuringAnim(tohand, false);
        }

        private float PlayDiscardTiles(DiscardArgs data, bool isHistory)
        {
            // needArrange is passed as selfCanPlay, which decides below whether a self hand is
            // fully sorted after the discard.
            StartCoroutine(DiscardTilesCo(data.handWind, data.tileDataList, !isHistory, data.needArrange));

            if (!isHistory) return TileManager.Instance.moveToHandDuration;

            return 0;
        }

        //FRAME
        private IEnumerator DiscardTilesCo(WindDirection handWind, 
            TileDataList tileDataList, bool isAnim, bool selfCanPlay, bool forceRearrange = true)
        {
            // Waits for any pending rearrangement of this seat's discard row before new tiles are
            // added to it.
            if (TileManager.Instance.Discards.IsArrangeNeeded(handWind))
            {
                yield return TileManager.Instance.Discards.ArrangeCo(handWind, isAnim);
            }

            var hand = TileManager.Instance.Hands[handWind];
            List<Tile> tiles = new List<Tile>();

            // Stays true only when every discarded tile was one of the hand's drawn tiles (an
            // empty list also leaves it true).
            bool isDrawnTile = true;
            
            foreach (var tileData in tileDataList)
            {
                Tile tile;
                // The own hand is searched by code; other seats' tiles are picked at random and
                // given the message's code.
                if (handWind == WindDirection.SELF)
                {
                    if(_lastSelfDiscardTile != null && _lastSelfDiscardTile.Code == tileData.code)
                    {
                        tile = _lastSelfDiscardTile;
                    }
                    else
                    {
                        tile = hand.FindTile(tileData.code);
                    }
                }
                else
                {
                    tile = hand.GetRandomTile();
                    if (tile != null)
                        tile.Code = tileData.code;
                }
                
                // Tiles that cannot be found are skipped, so they neither reach the discards nor
                // affect isDrawnTile.
                if(tile == null) continue;

                SetTileContext(tile, tileData);
                _frameTilesFxArgs.Tiles.Add(tile);

                _lastSelfDiscardTile = null;

                hand.RemoveTile(tile);
                hand.UnselectTiles(false, false);

                TileManager.Instance.Discards.AddTile(tile);

                tiles.Add(tile);

                // Checked after RemoveTile; a drawn tile is also dropped from the drawn set.
                bool isDrawn = hand.IsDrawnTile(tile);
                isDrawnTile &= isDrawn;
                if (isDrawn)
                    hand.RemoveDrawnTile(tile);
            }
            // If any discarded tile came from the main hand, the remaining drawn tiles are no
            // longer kept apart.
            if (!isDrawnTile)
                hand.ClearDrawnTiles();
            // Full sort unless the player discarded only drawn tiles. Example: SELF discards just
            // the drawn tile with selfCanPlay false, so the hand is only rearranged in place
            // without sorting.
            if (!(handWind == WindDirection.SELF && isDrawnTile) || selfCanPlay)
            {
                hand.SortAndArrange(isAnim, 0.1f, null, false);
            }
            else if (handWind == WindDirection.SELF && forceRearrange)
            {
                hand.ArrangeTiles(isAnim, 0.1f, forceRearrange: true);
            }
            
            // Live discards play the sound and then read out each tile name in order.
            if (isAnim)
            {
                MahjongAudioSourceManager.Instance.PlayDiscardTileSfx();
                StartCoroutine(PlayTileListVoiceCo(tiles, handWind));
            }
            // Finishes when the discarded tiles have moved into this seat's discard area.
            yield return TileManager.Instance.Discards.MoveToCo(handWind, tiles, isAnim);
        }

        /// <summary>
        /// Starts the coroutine for the group type. The result is the move duration for live play
        /// and 0 for history, whatever the action.
        /// </summary>
        private float PlayMakeGroup(MakeGroupArgs data, bool isHistory)
        {
            switch (data.action)
            {
                case TileAction.Peng:
                    StartCoroutine(PengPaiCo(data.handWind, data.comeTileData, isHistory));
                    break;
                case TileAction.Eat:
                    StartCoroutine(EatPaiCo(data.handWind, data.comeTileData, data.fellowTileDataList, isHistory));
                    break;
                case TileAction.Gang:
                case TileAction.Bu:
                    StartCoroutine(GangBuCo(data.handWind, data.comeTileData, data.action, data.gangbuType, isHistory));
                    break;
            }

            if (!isHistory) return TileManager.Instance.moveToHandDuration;

            return 0;
        }

        /// <summary>
        /// Takes the most recent discarded tile, moves it into the claiming hand and forms a peng
        /// from it plus two more tiles with the same code.
        /// </summary>
        private IEnumerator PengPaiCo(WindDirection handWind, TileData tileData, bool isHistory)
        {
            var tile = TileManager.Instance.GetRecentDiscardedTile();

            if (tile == null)
            {
                DebugWrapper.LogError("碰到的牌为空，请检查LastDiscardedTile");
                yield break;
            }

            // A code mismatch is only logged; the tile on the table is still used.
            if (tile.Code != tileData.code)
            {
                DebugWrapper.LogErrorFormat("碰的牌和收到的牌面不一样！桌面牌：{0}，消息牌：{1}",
                    tile.Code, tileData.code);
            }

            TileManager.Instance.RemoveDiscardedTile(tile);
            
            var pengHand = TileManager.Instance.Hands[handWind];

            pengHand.AddTile(tile);
            // The group is built around the claimed tile, and every tile it returns gets the
            // message's context.
            var pengTiles = pengHand.AddGroup(tile, new[] {tileData.code, tileData.code}, GroupType.Peng);
            _frameTilesFxArgs.Tiles.AddRange(pengTiles);
            SetTilesWithSameContext(pengTiles, tileData);

            // Live play plays the voice line and waits for the bubble, then sorts the hand with
            // self input locked.
            if (!isHistory)
            {
                MahjongAudioSourceManager.Instance.PlayActionVocal(MahjongActionVocalType.Peng, handWind);
                yield return _bubblesView.UpdateModelCo(new TileBubbleModel(){wind = handWind, id = "peng"});
                LockInteractionDuringAnim(handWind, true);
                yield return pengHand.SortAndArrangeCo(!isHistory, TileManager.Instance.moveToHandDuration);
                LockInteractionDuringAnim(handWind, false);
            }
        }

        /// <summary>
        /// Takes the most recent discarded tile as the claimed tile and builds a chi group from it
        /// and the fellow codes.
        /// </summary>
        private IEnumerator EatPaiCo(WindDirection handWind, TileData comeTileData, 
            TileDataList fellowTileDataList, bool isHistory)
        {
            var tile = TileManager.Instance.GetRecentDiscardedTile();

            if (tile == null)
            {
                DebugWrapper.LogError("吃到的牌为空，请检查LastDiscardedTile");
                yield break;
            }

            if (tile.Code != comeTileData.code)
            {
                DebugWrapper.LogErrorFormat("吃的牌和收到的牌面不一样！桌面牌：{0}，消息牌：{1}", 
                    tile.Code, comeTileData.code);
            }

            SetTileContext(tile, comeTileData);
            TileManager.Instance.RemoveDiscardedTile(tile);
            var eatHand = TileManager.Instance.Hands[handWind];
            
            // Eat plans are set on the hand before the claimed tile is added and the group is
            // formed.
            eatHand.SetEatPlans();
            eatHand.AddTile(tile);

            var eatTiles = eatHand.AddGroup(tile, fellowTileDataList.TileCodes, GroupType.Eat);
            _frameTilesFxArgs.Tiles.AddRange(eatTiles);
            // Fellow tiles are taken as all group tiles after the first, and get contexts from
            // fellowTileDataList by position.
            var fellowTiles = eatTiles.Skip(1).ToArray();
            SetTileContexts(fellowTiles, fellowTileDataList);

            if (!isHistory)
            {
                MahjongAudioSourceManager.Instance.PlayActionVocal(MahjongActionVocalType.Eat, handWind);
                yield return _bubblesView.UpdateModelCo(new TileBubbleModel(){wind = handWind, id = "chi"});
                LockInteractionDuringAnim(handWind, true);
                yield return eatHand.SortAndArrangeCo(!isHistory, TileManager.Instance.moveToHandDuration);
                LockInteractionDuringAnim(handWind, false);
            }
        }

        /// <summary>
        /// Handles gang and bu alike. The type picks how the four tiles are gathered: a claimed
        /// discard, an upgraded peng group, or four tiles from the hand; every resulting tile then
        /// shares the message's context.
        /// </summary>
        private IEnumerator GangBuCo(WindDirection handWind, TileData tileData, 
            TileAction action, GangInfo.Type type, bool isHistory)
        {
            // In live play, the voice line and bubble play before the hand changes.
            if (!isHistory)
            {
                MahjongAudioSourceManager.Instance.PlayActionVocal(action == TileAction.Gang?MahjongActionVocalType.Gang:MahjongActionVocalType.Bu,
                    handWind);
                yield return _bubblesView.UpdateModelCo(new TileBubbleModel(){wind = handWind, 
                    id = action == TileAction.Gang?"gang":"bu"});
            }
            
            var hand = TileManager.Instance.Hands[handWind];
            hand.SetGangBuPlan();

            Tile[] tiles;
            // A claimed discard plus three tiles of the same code forms a shown gang.
            if (type == GangInfo.Type.FromOthers)
            {
                var tile = TileManager.Instance.GetRecentDiscardedTile();

                if (tile == null)
                {
                    DebugWrapper.LogError("吃到的牌为空，请检查LastDiscardedTile");
                    yield break;
                }

                if (tile.Code != tileData.code)
                {
                    DebugWrapper.LogErrorFormat("吃的牌和收到的牌面不一样！桌面牌：{0}，消息牌：{1}", 
                        tile.Code, tileData.code);
                }
                TileManager.Instance.RemoveDiscardedTile(tile);

                hand.AddTile(tile);
                tiles = hand.AddGroup(tile,new[]{tileData.code, tileData.code, tileData.code}, 
                    GroupType.GangShown);
            }
            else if (type == GangInfo.Type.Shown)
            {
                // A shown gang needs an existing peng group with this code; without one the step
                // ends after logging.
                var groups = hand.FindGroups<PengTileGroup>(tileData.code, tileData.code, tileData.code);
                if (groups == null || groups.Length == 0)
                {
                    DebugWrapper.LogErrorFormat("没有找到已碰牌组：{0}", tileData.code);
                    yield break;
                }

                Tile buTile;
                // SELF uses a hand tile of that code that is not one of the drawn tiles; other
                // seats use a random tile relabelled with the code.
                if (handWind == WindDirection.SELF)
                {
                    buTile = hand.FindTile(tileData.code, returnDrawn: false);
                }
                else
                {
                    buTile = hand.GetRandomTile();
                    buTile.Code = tileData.code;
                }

                tiles = hand.ReplaceGroup(groups[0], new[]{buTile}, GroupType.GangShown);
            }
            else
            {
                // Any other type forms a hidden gang from four tiles of the code.
                tiles = hand.AddGroup(new[]{tileData.code, tileData.code, tileData.code,tileData.code},
                    GroupType.GangHidden);
            }

            _frameTilesFxArgs.Tiles.AddRange(tiles);
            SetTilesWithSameContext(tiles, tileData);
            // Drawn tiles are cleared after the group is formed, before the hand is re-sorted.
            hand.ClearDrawnTiles();

            LockInteractionDuringAnim(handWind, true);
            yield return hand.SortAndArrangeCo(!isHistory, TileManager.Instance.moveToHandDuration);
            LockInteractionDuringAnim(handWind, false);
        }

        /// <summary>
        /// Tidies the seat's discard row if needed, then sorts its hand. Returns
        /// arrangeHandDuration even when replaying history.
        /// </summary>
        private float PlayArrangeWind(ArrangeWindArgs data, bool isHistory)
        {
            var duration = TileManager.Instance.arrangeHandDuration;

            RearrangeDiscared(data.handWind, !isHistory);
            TileManager.Instance.Hands[data.handWind].SortAndArrange(!isHistory, duration, null, false);
            return duration;
        }

        /// <summary>
        /// Rearranges a seat's discard row only when the discard manager says it needs it.
        /// </summary>
        protected void RearrangeDiscared(WindDirection wind, bool isAnim)
        {
            if(TileManager.Instance.Discards.IsArrangeNeeded(wind))
                TileManager.Instance.Discards.Arrange(wind, isAnim);
        }
        
        //FRAME
        private float PlayWin(WinArgs data, bool isHistory)
        {
            // Starts the win sequence; the fixed winTime is returned for live play and 0 for
            // history.
            StartCoroutine(WinCo(data.winnerWind, data.loserWind, data.winTileDataList, isHistory));
            if (!isHistory) return winTime;

            return 0;
        }

        //FRAME
        private float PlayShowHand(ShowHandArgs data, bool isHistory)
        {
            // Runs at once and always reports 0 time.
            DoShowHand(data.handWind, data.winnerWind, data.tileDataListWithoutWinTiles, isHistory);

            return 0;
        }

        /// <summary>
        /// Takes each discarded winning tile off the table, pairs it with its message entry and
        /// collects it into winTiles.
        /// </summary>
        private void GetWinTilesIfNotZimo(List<Tile> winTiles, TileDataList winTileDataList)
        {
            for (int i = 0; i < winTileDataList.Count; i++)
            {
                Tile tile = null;
                //3D找回中有可能一炮多响，热返的时候选的牌不一定是桌面最新的牌
                if (AppController.GameSign == "3DMITEDEX")
                {
                    tile = TileManager.Instance.GetRecentDiscardedTile();
                    if (tile != null && tile.Code != winTileDataList[i].code)
                    {
                        PrettyLog.Error("胡的牌和收到的点炮牌面不一样！桌面牌：{0}，消息牌：{1}", tile.Code, winTileDataList[i].code);
                        tile = null;
                    }
                }
                else
                {
                    // Otherwise the lookup is by code and also gets the tiles already collected.
                    tile = TileManager.Instance.GetRecentDiscardedTile(winTileDataList[i].code, winTiles);
                }

                // Entries with no tile are logged and skipped, so winTiles can end up shorter than
                // the message list.
                if (tile == null)
                {
                    DebugWrapper.LogErrorFormat("胡到的第{0}张点炮牌，请检查TileManager.Instance._discardedTiles", i + 1);
                    continue;
                }

                if (tile.Code != winTileDataList[i].code)
                {
                    DebugWrapper.LogErrorFormat("胡的牌和收到的点炮牌面不一样！桌面牌：{0}，消息牌：{1}",
                        tile.Code, winTileDataList[i].code);
                }

                winTiles.Add(tile);
                _frameTilesFxArgs.Tiles.Add(tile);
                SetTileContext(tile, winTileDataList[i]);
                TileManager.Instance.RemoveDiscardedTile(tile);
            }
        }
        
        /// <summary>
        /// For a self-drawn win, collects the winning tiles from the winner's hand: for SELF from
        /// the drawn tiles by code, for other seats from the hand's last tiles relabelled with the
        /// message codes.
        /// </summary>
        private void GetWinTilesIfZimo(List<Tile> winTiles, 
            TileDataList winTileDataList, WindDirection winnerWind)
        {
            var hand = TileManager.Instance.Hands[winnerWind];
            
            if (winnerWind == WindDirection.SELF)
            {
                var winTileArray = hand.FindInDrawnTiles(winTileDataList.TileCodes);
                // Missing matches are dropped, and contexts are then paired with the remaining
                // tiles by position.
                var notNullTiles = winTileArray.Where(t => t != null).ToArray();
                if (AppController.GameSign != "3DMITEDEX" && winTileArray.Length != notNullTiles.Length)
                {
                    DebugWrapper.LogErrorFormat("FindInDrawnTiles [{0}] but [{1}]",
                        SysImport.printArray(winTileDataList.TileCodes), SysImport.printArray(winTileArray));
                }
                
                winTiles.AddRange(notNullTiles);
                _frameTilesFxArgs.Tiles.AddRange(notNullTiles);
                SetTileContexts(notNullTiles, winTileDataList);
            }
            else
            {
                // GetLastTile(i) is taken for each index. On the first null the method logs and
                // returns, keeping the tiles gathered so far.
                for (int i = 0; i < winTileDataList.Count; i++)
                {
                    var tile = hand.GetLastTile(i);
                    if (tile == null)
                    {
                        DebugWrapper.LogErrorFormat("winHand.GetLastTile = null, {0} in {1}",
                            winTileDataList.Count, hand.UngroupedTiles.Count());
                        return;
                    }
                    tile.Code = winTileDataList[i].code;
                    winTiles.Add(tile);
                    _frameTilesFxArgs.Tiles.Add(tile);
                    SetTileContext(tile, winTileDataList[i]);
                }
            }
        }

        /// <summary>
        /// Different winner and loser means a win on a discard: the loser gets a pao bubble and the
        /// claimed tiles move into the winner's hand laid down. Equal winds mean a self-drawn win,
        /// handled only when every message code is positive.
        /// </summary>
        protected IEnumerator WinCo(WindDirection winnerWind, WindDirection loserWind,
            TileDataList winTileDataList, bool isHistory)
        {
            var winTiles = new List<Tile>(winTileDataList.Count);
            if (winnerWind != loserWind)
            {
                _bubblesView.UpdateModel(new TileBubbleModel(){wind = loserWind, id = "pao"});
                GetWinTilesIfNotZimo(winTiles, winTileDataList);
                // An empty result is only logged; the sound and bubble steps further down still
                // run.
                if (winTiles.Count == 0)
                {
                    DebugWrapper.LogError("胡到的点炮牌为空，请检查TileManager.Instance._discardedTiles");
                }
                else
                {
                    TileManager.Instance.Hands[winnerWind].SetDrawnTiles(winTiles.ToArray());
                    yield return TileManager.Instance.Hands.MoveToCo(winnerWind, winTiles, TileStatus.Laid,
                        true, !isHistory, TileManager.Instance.moveToHandDuration,
                        TileManager.Instance.arrangeHandDuration);
                    yield return new WaitForSeconds(TileManager.Instance.arrangeHandDuration);
                }
            }
            else if (winTileDataList.All(data => data.code > 0))
            {
                var hand = TileManager.Instance.Hands[winnerWind];
                GetWinTilesIfZimo(winTiles, winTileDataList, winnerWind);
                if (winTiles.Count > 0)
                {
                    foreach (var tile in winTiles)
                    {
                        tile.Status = TileStatus.Laid;
                    }
                    // Self-drawn winning tiles are laid down in place and the hand is rearranged
                    // without sorting.
                    hand.ArrangeTiles(!isHistory, TileManager.Instance.arrangeHandDuration, forceRearrange:true);
                    yield return new WaitForSeconds(TileManager.Instance.arrangeHandDuration);
                }
            }

            // Spawns one win effect per winning tile, then tidies the loser's discard row.
            if (winTiles.Count > 0)
            {
                var winTileFxAction = new Action(()=>
                {
                    foreach (var tile in winTiles)
                    {
                        var fx = Instantiate(_winTileFxPrefab);
                        fx.Show(tile, winnerWind);
                        _winTileFxList.Add(fx);
                    }

                    RearrangeDiscared(loserWind, isHistory);
                });
                
                // With exactly one winning tile, an avatar animation available and a valid avatar
                // for the winner, the tile is taken out of the hand and the effects run in the
                // animation's callback. Otherwise they run at once.
                if (winTiles.Count == 1 && AvatarBuiltInAnim.Current != null)
                {
                    var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[(int) winnerWind];
                    if (avatar != null && avatar.isValid)
                    {
                        TileManager.Instance.Hands[winnerWind].RemoveTile(winTiles[0]);
                        yield return AvatarBuiltInAnim.Current.PaiMJ(winnerWind, avatar, winTiles[0],
                            ()=>
                            {
                                winTileFxAction.Invoke();
                                MahjongAudioSourceManager.Instance.PlayWinPutTileSfx();
                            });
                    }
                    else
                    {
                        winTileFxAction();
                    }
                }
                else
                {
                    winTileFxAction();
                }
            }

            // The win or lose sound depends only on whether SELF is the winner.
            if (winnerWind == WindDirection.SELF)
            {
                MahjongAudioSourceManager.Instance.PlayWinSfx();
            }
            else
            {
                MahjongAudioSourceManager.Instance.PlayLoseSfx();
            }

            // Live play adds the hupao or zimo voice line and a bubble listing the winning codes;
            // the list is empty when there are no winning entries.
            if (!isHistory)
            {
                MahjongAudioSourceManager.Instance.PlayActionVocal(winnerWind != loserWind
                    ? MahjongActionVocalType.Hupao
                    : MahjongActionVocalType.Zimo, winnerWind);
                yield return _bubblesView.UpdateModelCo(new TileBubbleModel()
                {
                    wind = winnerWind, id = "hupao",
                    tileCodes = winTileDataList != null && winTileDataList.Count > 0 ? winTileDataList.TileCodes : new int[0]
                });
            }
        }

        /// <summary>
        /// Hides and destroys every spawned win effect, then empties the list.
        /// </summary>
        private void ClearAllWinTileFxs()
        {
            foreach (var fx in _winTileFxList)
            {
                fx.Hide();
                Destroy(fx.gameObject);
            }
            _winTileFxList.Clear();
        }

        /// <summary>
        /// Reveals a seat's remaining hand at round end. Unknown tiles of other seats get codes and
        /// contexts from the message, and tiles with a positive code are laid down.
        /// </summary>
        private void DoShowHand(WindDirection wind, WindDirection winnner, 
            TileDataList notWinTileDataList, bool isHistory)
        {
            var hand = TileManager.Instance.Hands[wind];
            if (wind != WindDirection.SELF)
            {
                // others is a deferred query, so each use filters again by Code == 0. The context
                // and effect steps run before any code is written, and the loop stops once the
                // message entries run out.
                var others = hand.UngroupedTiles.Where(t => t.Code == 0);
                SetTileContexts(others.ToArray(), notWinTileDataList);
                _frameTilesFxArgs.Tiles.AddRange(others);

                var i = 0;
                foreach (var tile in others)
                {
                    if (i >= notWinTileDataList.Count) break;
                    tile.Code = notWinTileDataList[i].code;
                    i++;
                }
            }

            // Clears the drawn set, lays down every ungrouped tile with a positive code (others
            // keep their status) and rearranges the hand.
            Action arrangeAction = () =>
            {
                hand.ClearDrawnTiles();
                hand.UngroupedTiles.ToList()
                    .ForEach(tile => tile.Status = tile.Code > 0 ? TileStatus.Laid : tile.Status);
                hand.ArrangeTiles(!isHistory, 0.1f, null, true);
            };
            
            //自摸场景播放推牌动画
            if (!isHistory && wind == winnner && AvatarBuiltInAnim.Current != null)
            {
                var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[(int) wind];
                if (avatar != null && avatar.isValid)
                {
                    StartCoroutine(AvatarBuiltInAnim.Current.TuiMJ(avatar, () =>
                    {
                        arrangeAction();
                    }, wind == WindDirection.SELF, arrangeAction));
                }
                else
                {
                    arrangeAction();
                }
            }
            else
            {
                arrangeAction();
            }

            // Turns off the TrashTalkManager's Available flag once hands are shown, when that
            // manager exists.
            if (TrashTalkManager.Instance != null)
            {
                TrashTalkManager.Instance.Available = false;
            }
        }

        /// <summary>
        /// Has no effect in touch input mode or for seats other than SELF; otherwise a lock turns
        /// canInteract off and an unlock turns it back on.
        /// </summary>
        protected void LockInteractionDuringAnim(WindDirection wind, bool isLocked)
        {
            if (TileInputManager.Instance.inputMode == TileInputManager.InputMode.Touch)
            {
                return;
            }

            if (wind != WindDirection.SELF) return;

            TileInputManager.Instance.canInteract = !isLocked;
        }

        /// <summary>
        /// Plays each tile's voice line in turn, waiting the returned duration before the next one.
        /// </summary>
        IEnumerator PlayTileListVoiceCo(IEnumerable<Tile> tiles, WindDirection wind)
        {
            foreach (var tile in tiles)
            {
                var duration =  MahjongAudioSourceManager.Instance.PlayTileVocal(tile, wind);
                yield return new WaitForSeconds(duration);
            }
        }
    }
}
