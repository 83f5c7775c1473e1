/*
 * Builds the board of floor and block views from level data, and animates board changes that
 * arrive through a scene event hub. RegisterEventHub routes five event types to handlers. A plain
 * LevelMap rebuilds both grids at once. Move, remove and regenerate results first play tweens or
 * staged explosions, wait a fixed time, and then rebuild from the map carried in the result.
 * _floors and _blocks are jagged arrays indexed [y][x]. _mapOffset, set in UpdateData, centres
 * coordinates for every view created later, so views made during an animation use the offset of
 * the last full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Components.AnimationTool;
using Components.EventHubSystem;
using Components.Game.MatchThree.Events;
using Components.Game.MatchThree.LevelData;
using Components.Game.MatchThree.View.Config;
using DG.Tweening;
using Nornerio.Bamboo.Utils;
using UnityEngine;
using ViewComponents.Async;

namespace Components.Game.MatchThree.View
{
    /// <summary>
    /// 关卡地图显示
    /// 负责根据关卡数据搭建对应的视图结构
    /// </summary>
    public class LevelMapView : MonoBehaviour , IEventListenerInScene
    {
        /// <summary>
        /// Turns an already offset 2D grid coordinate into a local 3D position for floors and
        /// blocks.
        /// </summary>
        [SerializeField] LevelMapViewConfig LevelMapViewConfig=null!;
        [SerializeField] BlockView BlockViewPrefab=null!;
        [SerializeField] FloorView FloorViewPrefab=null!;
        [SerializeField] Transform BlockRoot=null!;
        [SerializeField] Transform FloorRoot=null!;
        [SerializeField] TransformAnimationConfig SourceBlockMoveAnim=null!;
        [SerializeField] TransformAnimationConfig TargetBlockMoveAnim=null!;
        [SerializeField] TransformAnimationConfig DropAnim=null!;
        /// <summary>
        /// Used as the tween duration for every ChangeBlock call, drops included, and as the wait
        /// in ShowMove.
        /// </summary>
        [SerializeField] float MoveSeconds=0.5f;
        /// <summary>
        /// Only the base wait in ShowRegenerate; the drop tweens themselves last MoveSeconds.
        /// </summary>
        [SerializeField] float DropSeconds=0.5f;
        /// <summary>
        /// Per-column and per-row start offsets for blocks that ShowRegenerate creates fresh.
        /// </summary>
        [SerializeField] float DropXDelaySeconds=0.01f;
        [SerializeField] float DropYDelaySeconds=0.01f;
        [SerializeField] FxViewCreator FxViewCreator=null!;
        /// <summary>
        /// Searched in order; the first prefab whose inclusive score range holds the added score is
        /// used.
        /// </summary>
        [SerializeField] AnimationNumberView[] AnimNumberPrefabs=null!;
        [SerializeField] Animator Animator=null!;
        Vector2 _mapOffset;
        /// <summary>
        /// Both start empty, so the first UpdateData has nothing to destroy.
        /// </summary>
        FloorView[][] _floors=new FloorView[][]{};
        BlockView[][] _blocks=new BlockView[][]{};
        
        private static readonly int Explosion = Animator.StringToHash("explosion");
        
        [System.Serializable]
        public struct BlockExplosionParams
        {
            public float Scale1; // 第一段放大尺度
            public float Scale1Duration; // 第一段放大持续时间
            public float Scale2; // 第二段缩小尺度
            public float Scale2Duration; // 第二段缩小持续时间
            public float FxShowTime; // 爆炸效果显示时间
            
            [Tooltip("每距离引爆点1单所延迟的时间")]
            public float DelayRemovePerUnit;
        }
        
        /// <summary>
        /// Read by RemoveAnimation and GetAnimationDuration to stage each block's explosion.
        /// </summary>
        [SerializeField, Tooltip("Block爆炸效果动画参数")] 
        private BlockExplosionParams BlockExpAnim;
        
        public void RegisterEventHub(IEventHubForScene hub)
        {
            // LevelMap is handled synchronously and wrapped in a completed task.
            hub.Register<LevelMap>(data => { UpdateData(data); return Task.CompletedTask; });
            hub.Register<MoveResult>(ShowMove);
            hub.Register<RemoveResult>(UpdateRemoveResultData);
            hub.Register<MapRegenerateResult>(ShowRegenerate);
            hub.Register<LevelMapShakeEvent>(OnLevelMapShake);
        }

        Task OnLevelMapShake(LevelMapShakeEvent arg)
        {
            Animator.SetTrigger(Explosion);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Effects run before the rebuild because UpdateData destroys the block views being
        /// animated.
        /// </summary>
        private async Task UpdateRemoveResultData(RemoveResult removeResult)
        {
            await ShowRemoveBlocksFx(removeResult.RemovedBlocks, removeResult.MatchSeeds, removeResult.GameScore.LastAddScore);
            UpdateData(removeResult.MapAfterRemoved);
        }
        
        /// <summary>
        /// The FxShowTime wait starts when the scale tween starts, not when it ends, so the effect
        /// fires delayTime + FxShowTime after the call. The tween is tagged with this view rather
        /// than the block.
        /// </summary>
        private async Task RemoveAnimation(BlockView blockView, Action playFx, float delayTime)
        {
            // 在Block 特效Fx播放之前，需要等待 delayTime 秒；需要在view那边直接控制控制，这是view的本质职责
            // 这是完全符合view职责的。
                await new WaitForSeconds(delayTime);
                DOTween.Sequence()
                    .SetId(this)
                    .Append(blockView.transform.DOScale(BlockExpAnim.Scale1, BlockExpAnim.Scale1Duration))
                    .Append(blockView.transform.DOScale(BlockExpAnim.Scale2, BlockExpAnim.Scale2Duration));
                
                await new WaitForSeconds(BlockExpAnim.FxShowTime);
                playFx();
        }

        float CalculateDelayRemoveByDistance(float distance)
        {
            // Linear ripple: with 0.05 per unit, a block 2 units from its nearest seed waits 0.1
            // seconds.
            return BlockExpAnim.DelayRemovePerUnit * distance;
        }

        float GetAnimationDuration(float delayTime)
        {
            // With scale durations 0.1 + 0.2, FxShowTime 0.25 and a delay of 0.1, the result is
            // max(0.3, 0.25) + 0.1 = 0.4 seconds.
            return Mathf.Max(BlockExpAnim.Scale1Duration + BlockExpAnim.Scale2Duration, BlockExpAnim.FxShowTime)+delayTime;
        }

        /// <summary>
        /// 播放方块移除特效
        /// </summary>
        /// <param name="removedBlocks"> 当次被移除的 Block 集合，如果一次性移除，这将是 removedBlocks 当次的移除数据 </param>
        /// <param name="matchSeeds"> 当次被移除的 Block 的源头 Block </param>
        async Task ShowRemoveBlocksFx(Block[] removedBlocks,Block[] matchSeeds,int addScore)
        {
            float maxAnimDuration = 0f;

            // 只保留 matchSeeds 中同时存在于 removedBlocks 的元素
            List<Block> newMatchSeeds = new List<Block>();

            // A seed is added once per removed block sharing its coordinate, so a seed can appear
            // more than once.
            foreach (var matchSeed in matchSeeds)
            {
                foreach (var removedBlock in removedBlocks)
                {
                    // 如果 matchSeed 在 removedBlocks 中存在，则添加到 newMatchSeeds 中
                    if (matchSeed.Coordinate.Equals(removedBlock.Coordinate))
                    {
                        newMatchSeeds.Add(matchSeed);
                    }
                }
            }
            // The loop below and the score position need at least one surviving seed.
            matchSeeds=newMatchSeeds.ToArray();

            // Each block's delay grows with its distance to the nearest seed, so explosions spread
            // outward from the seeds.
            foreach (var removedBlock in removedBlocks)
            {
                // 找到离 被销毁块 最近的 matchSeed
                float minDistance = matchSeeds.Min(x => Vector2.Distance(removedBlock.Coordinate, x.Coordinate));
                
                // 获取爆炸块
                BlockView blockView = GetBlockView(removedBlock);
                
                // 播放爆炸特效
                float delayTime = CalculateDelayRemoveByDistance(minDistance);
                // Not awaited: all removals run concurrently, and completion is tracked through
                // maxAnimDuration instead.
                RemoveAnimation(blockView, () =>
                {
                    FxViewCreator.ShowExplosionFx(blockView.transform.position);
                }, delayTime);
                
                // 记录最长的动画时间 
                maxAnimDuration = Mathf.Max(maxAnimDuration, GetAnimationDuration(delayTime));
            }
            
            // 等待所有动画播放完成
            await new WaitForSeconds(maxAnimDuration);
            
            // 显示爆炸数字
            var gameNumber = new GameNumber
            {
                Number = addScore,
                ShowPosition = GetBlockView(matchSeeds[0]).transform.position
            };
            
            // If no range matches, no number is shown.
            AnimationNumberView targetPrefab = AnimNumberPrefabs.FirstOrDefault(n => n.ScoreRangeMin <= gameNumber.Number && n.ScoreRangeMax >= gameNumber.Number);
            if (targetPrefab!=null)
            {
                // Spawned at the first seed's world position with no parent.
                var numberView = Instantiate(targetPrefab, gameNumber.ShowPosition, targetPrefab.transform.rotation);
                numberView.ShowNumber(gameNumber.Number.ToString());
            }
        }
        
        /// <summary>
        /// 在发生改变时调用，此方法可完全刷新地图
        /// </summary>
        public void UpdateData(LevelMap data)
        {
            Vector2Int size=data.GetSize();
            // A size of (8,10) gives (-4,-5), so coordinate (4,5) sits at the origin and the grid
            // is centred.
            _mapOffset=-new Vector2(size.x,size.y)/2;

            // Each call destroys every existing view and recreates the whole grid, including
            // blocks that ChangeBlock just moved.
            _floors=UpdateView(data.Floors,_floors,CreateView);
            _blocks=UpdateView(data.Blocks,_blocks,CreateView);
        }

        async Task ShowMove(MoveResult move)
        {
            // 根据移动数据播放动画
            BlockView sourceView=GetBlockView(move.SourceMove?.From);
            // Both views are looked up by their From coordinates before either ChangeBlock call,
            // because ChangeBlock overwrites _blocks slots at the To coordinates.
            BlockView targetView=GetBlockView(move.TargetMove?.From);

            // Join runs both tweens together; the sequence is not awaited, and the wait below
            // matches their MoveSeconds duration.
            DOTween.Sequence()
                .Append(ChangeBlock(move.SourceMove,sourceView,SourceBlockMoveAnim))
                .Join(ChangeBlock(move.TargetMove,targetView,TargetBlockMoveAnim));

            await new WaitForSeconds(MoveSeconds);

            // 移动完成时直接刷新地图省去掉落的显示
            UpdateData(move.ResultMap);
        }

        async Task ShowRegenerate(MapRegenerateResult regenerate)
        {
            Sequence regenerateSequence = DOTween.Sequence();

            // Existing block changes come first, then new ones. Any From coordinate without a view
            // gets a new view at scale zero, which ChangeBlock later grows to one.
            var tuples = regenerate.ExistedBlockChanges.Concat(regenerate.NewBlockChanges)
                .Select(change => {
                    BlockView blockView = GetBlockView(change.From);
                    float delay = 0f;
                    if (blockView == null) {
                        blockView = CreateView(change.From);
                        blockView.transform.localScale = Vector3.zero;
                        
                        Vector2Int coordinate = change.From.Coordinate;
                        // With both delays at 0.01, x=3 and y=2 gives 0.03 - 0.02 = 0.01 seconds.
                        // Higher columns start later and higher rows earlier, and the value can be
                        // negative. Existing blocks keep a delay of 0.
                        delay = coordinate.x * DropXDelaySeconds - coordinate.y * DropYDelaySeconds;
                    }
                    return (change, blockView, delay);
                }).ToArray();
            
            foreach (var (change, blockView, delay) in tuples)
            {
                // Join starts all tweens together, each shifted by its own delay.
                regenerateSequence.Join(ChangeBlock(change, blockView, DropAnim)
                                .SetDelay(delay));
            }

            if (tuples.Any())
            {
                // The wait is DropSeconds plus the largest delay.
                float delaySeconds = tuples.Max(item => item.delay);
                await new WaitForSeconds(DropSeconds+delaySeconds);
            }

            UpdateData(regenerate.LevelMap);
        }

        /// <summary>
        /// Returns null for a null block; the grid is indexed row first.
        /// </summary>
        BlockView GetBlockView(Block? block)
        {
            if (block != null)
            {
                var c = block.Coordinate;
                return _blocks.SafeGetWithDefault(c.y)?.SafeGetWithDefault(c.x);
            }

            return null;
        }

        /// <summary>
        /// Writes into the current grid at the block's own coordinate, so the coordinate must lie
        /// within _blocks.
        /// </summary>
        void SetBlockView(BlockView blockView)
        {
            var c = blockView.Block.Coordinate;
            _blocks[c.y][c.x] = blockView;
        }

        Tween ChangeBlock(BlockChange? change, BlockView blockView, TransformAnimationConfig anim)
        {
            Vector3 position = GetLocalPosition(change.To.Coordinate);
            blockView.UpdateData(change.To);
            SetBlockView(blockView);
            
            
            // Kills earlier tweens with this view's id so a new move does not fight one still
            // running.
            DOTween.Kill(blockView);
            // The target transform has scale one and zero rotation.
            return anim.DoLocalTransform(blockView.transform, new TransformConfig(position, Vector3.one, Vector3.zero), MoveSeconds)
                .SetId(blockView);
        }

        TView[][] UpdateView<TData, TView>(TData[][] data, TView[][] views, Func<TData, TView> creator)
            where TView : MonoBehaviour
        {
            // Destroys every non-null view of the old grid before building a new grid with the
            // same shape as data.
            Array.ForEach(views, r => Array.ForEach(r, v =>
                {
                    if (v != null)
                    {
                        Destroy(v.gameObject);
                    }
                }));

            return data
                .Select(r => r
                    .Select(creator)
                    .ToArray())
                .ToArray();
        }

        FloorView CreateView(Floor floor)
        {
            // One of two CreateView overloads; UpdateView picks it by element type. It uses the
            // same position formula as GetLocalPosition.
            var view = Instantiate(FloorViewPrefab, FloorRoot, false);
            view.transform.localPosition = LevelMapViewConfig.Get3DPositionFrom2DCoordinate((Vector2)floor.Coordinate+_mapOffset);
            view.UpdateData(floor);
            return view;
        }

        BlockView CreateView(Block block)
        {
            // Empty cells stay null in _blocks, and GetBlockView treats them as missing.
            if (block == null)
            {
                return null;
            }

            var view = Instantiate(BlockViewPrefab, BlockRoot, false);
            view.transform.localPosition = GetLocalPosition(block.Coordinate);
            view.UpdateData(block);
            return view;
        }

        Vector3 GetLocalPosition(Vector2Int coordinate)
        {
            return LevelMapViewConfig.Get3DPositionFrom2DCoordinate((Vector2)coordinate + _mapOffset);
        }
    }
}
