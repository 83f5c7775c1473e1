/*
 * Builds a split versus screen from mesh pieces and animates it in and out with DOTween.
 * FitScreenAuto picks a canvas size, and BuildPieces asks the subclass for normalized edge
 * vertices, per-piece meshes and off-screen start positions. UpdatePieceMesh scales those vertices
 * and creates VersusPiece objects as needed. RefreshModel pushes player models into the info
 * panels and calls CutIn, which rebuilds the pieces, starts avatar animation loops and plays one
 * sequence sliding every piece from its out position to its in position. CutOut plays that
 * sequence backwards, and its rewind callback hides the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Generic;
using DG.Tweening;
using Cheers;
using Common;

using Components.Avatar;
using Common.GameModel.View;
using Components.PlayerInfo;

using TSex = GameBase.TSex;
using VecInt2 = UnityEngine.Vector2Int;
using Vector3 = UnityEngine.Vector3;
using GameBase;

namespace Components.UI.VersusScreen
{
    /// <summary>
    /// 拆分VS屏的实现基类。将屏幕先拆分成n个碎片，制作它们的入场动画。
    /// </summary>
    [PrettyLog.Provider("VS-Screen", "", "white", "white", ModuleColorString = "aqua")]
    public abstract class VersusScreenBase : MonoBehaviour
    {
        #region Fields
        [Header("通用设置")]
        [SerializeField] protected Canvas renderCanvas;
        [SerializeField] protected VersusInfo[] infos;
        [SerializeField] protected RoomPlayerAvatar avatars;
        [SerializeField] protected VersusPiece[] vsPieces;

        /// <summary>
        /// Anchored positions per piece, on screen and off screen, indexed like vsPieces and sized
        /// to the piece count by InitPieces.
        /// </summary>
        protected Vector2[] _pieceInPositions;
        protected Vector2[] _pieceOutPositions;

        [SerializeField] protected float tVSIn = 0.4f;
        [SerializeField] protected Ease InEase;

        /// <summary>
        /// Kept alive after it finishes, through SetAutoKill(false), so CutOut can play it
        /// backwards.
        /// </summary>
        protected Sequence _cutSeq;

        /// <summary>
        /// Loop condition for the avatar coroutines; it is cleared on rewind, so they stop after
        /// their current wait or animation.
        /// </summary>
        bool _isPlayAvatarAnims;
        /// <summary>
        /// Random wait range in seconds (x is the minimum, y the maximum) before each avatar
        /// animation loop.
        /// </summary>
        [SerializeField] protected Vector2 AnimDelay1 = new Vector2(0.5f, 3);
        [SerializeField] protected Vector2 AnimDelay2 = new Vector2(1, 4);

        /// <summary>
        /// When set, Update rebuilds the meshes every frame.
        /// </summary>
        public bool keepUpdateDebug = false;
        #endregion

        #region Abstract Content
        /// <summary>
        /// 子类必须实现的函数：定义经归一化的屏幕碎片顶点信息。
        /// <para>归一化：表示整个屏幕的比例按1进行归一化。例如vec(0, 0)对应画布中心点，vec(-0.5, -0.5)对应左下角，vec(0.5, 0.5)对应右上角。</para>
        /// <para>使用ScaleNormalizedVert()函数可将这些顶点转换为可视化的顶点。</para>
        /// </summary>
        /// <returns>碎片总数</returns>
        protected abstract int ArrangeEdgeVerts( out Vector2[] edgeVerts);

        /// <summary>
        /// 子类必须实现的函数：定义单片碎片的顶点及自动物体放置方式。
        /// </summary>
        /// <param name="index">开始分配的碎片索引</param>
        /// <param name="pieceCount">ArrangeEdgeVerts()函数的返回值</param>
        /// <param name="edgeVerts">ArrangeEdgeVerts()函数输出的归一化顶点</param>
        protected abstract PieceMeshInfo ComputePieceMeshInfo( int index, int pieceCount, Vector2[] edgeVerts);

        /// <summary>
        /// 子类必须实现的函数：定义每块碎片的出场位置。
        /// </summary>
        protected abstract Vector2 ComputePieceOutPosition( int index, Vector2 pieceInPos, Vector3[] verts, int width, int height);

        public RoomPlayerAvatar Avatars { get { return avatars; } }

        public int VersusInfoCount { get { return infos.Length; } }
        #endregion

        #region VS-Screen Build
        /// <summary>
        /// Maps a 0..1 coordinate to units centered on the canvas: with width 1920 and height 1080,
        /// (0,0) becomes (-960,-540) and (1,1) becomes (960,540).
        /// </summary>
        protected Vector3 ScaleNormalizedVert( Vector2 vert, int width, int height)
        {
            Vector2 center = vert + (Vector2.one * -0.5f);
            return new Vector3(center.x * width, center.y * height, 0);
        }

        protected virtual void BuildPieces( int width, int height)
        {
            Vector2[] edgeVerts;
            int pieceCount = ArrangeEdgeVerts( out edgeVerts);
            // With zero pieces the previous position arrays and meshes are left untouched.
            if (pieceCount == 0)
            {
                PrettyLog.Warn("碎片数量为0，请检查顶点设置");
                return;
            }
            // Arrays are reallocated before the loop because UpdatePieceMesh writes into them by
            // index.
            InitPieces( pieceCount);

            for (int i = 0; i < pieceCount; i++)
            {
                PieceMeshInfo meshInfo = ComputePieceMeshInfo( i, pieceCount, edgeVerts);
                UpdatePieceMesh( i, meshInfo, width, height);
            }

            OnPiecesBuilt( pieceCount, edgeVerts, width, height);
        }

        protected void InitPieces( int pieceCount)
        {
            _pieceInPositions = new Vector2[pieceCount];
            _pieceOutPositions = new Vector2[pieceCount];
        }

        protected void UpdatePieceMesh( int index, PieceMeshInfo meshInfo, int width, int height)
        {
            Vector3[] verts = meshInfo.verts.Select( v => ScaleNormalizedVert( v, width, height)).ToArray();
            VersusPiece piece;
            // A missing piece is created as a child with a Mask, and the array grows to index+1,
            // so indices must arrive in increasing order as BuildPieces supplies them. Pieces left
            // over from an earlier, larger build stay in vsPieces.
            if (index >= vsPieces.Length)
            {
                var piObj = new GameObject($"screen{index}", typeof(VersusPiece), typeof(Mask));
                piObj.transform.SetParent( transform, false);
                piece = piObj.GetComponent<VersusPiece>();
                Array.Resize( ref vsPieces, index + 1);
                vsPieces[index] = piece;
            }
            else
            {
                piece = vsPieces[index];
            }

            // RebuildPiece returns the piece's on-screen position, which becomes the cut-in
            // target; the subclass derives the start position from it.
            Vector2 pos = piece.RebuildPiece( verts, meshInfo.tris, width, height);
            _pieceInPositions[index] = pos;
            _pieceOutPositions[index] = ComputePieceOutPosition( index, pos, verts, width, height);
            PrettyLog.Log( "Mesh {0} generated (@ {1}):\nNormalized Verts: {2}\nScaled Verts: {3}\n",
                    index, pos, SysImport.printArray( meshInfo.verts, ","), SysImport.printArray( verts, ","));
        }

        protected virtual void OnPiecesBuilt( int pieceCount, Vector2[] edgeVerts, int width, int height) { }

        [ClickMe("Make meshes")]
        protected void FitScreenAuto()
        {
            int width, height;
            if (renderCanvas != null)
            {
                // Pixel size divided by scaleFactor gives canvas units: for example, 3840x2160 at
                // scale 2 gives 1920x1080.
                width = (int)(renderCanvas.pixelRect.width / renderCanvas.scaleFactor);
                height = (int)(renderCanvas.pixelRect.height / renderCanvas.scaleFactor);
            }
            else
            {
                // Without a canvas, width is fixed at 1920 and height follows the screen's aspect:
                // a 2560x1440 screen gives 1920*1440/2560 = 1080.
                width = 1920;
                height = width * Screen.height / Screen.width;
            }
            BuildPieces( width, height);
        }

        #endregion

        #region Animations
        [ClickMe]
        protected void CutIn()
        {
            // Meshes are rebuilt first so the tween targets below match the current canvas size.
            FitScreenAuto();
            gameObject.SetActive( true);
            avatars.SetCameraActive( true);
            _isPlayAvatarAnims = true;
            // Every avatar is snapped to standing before any animation coroutine starts.
            foreach (var actor in avatars.Avatars)
            {
                actor.anim.GotoStandingQuickly();
            }

            foreach (var actor in avatars.Avatars)
            {
                StartCoroutine( PlayAvatarVSAnimation( actor));
            }

            // Cancels an EnsureClose left pending by an earlier CutOut, so it cannot deactivate
            // the screen this cut-in has just shown.
            CancelInvoke( "EnsureClose");
            if (_cutSeq != null) _cutSeq.Kill();
            _cutSeq = DOTween.Sequence()
                             .OnStart(() => SetInfoAlpha( 0));

            // Only pieces that have both an object and stored positions are animated, so leftovers
            // from a larger build stay where they are.
            int count = _pieceInPositions == null ? 0 : Mathf.Min( vsPieces.Length, _pieceInPositions.Length);
            for (int i = 0; i < count; i++)
            {
                RectTransform rectTrans = vsPieces[i].rectTransform;
                // Each piece jumps to its out position at once, and Join makes all the slides run
                // in parallel.
                rectTrans.anchoredPosition = _pieceOutPositions[i];
                _cutSeq.Join( rectTrans.DOAnchorPos( _pieceInPositions[i], tVSIn).SetEase( InEase));
            }

            // The info panels stay hidden from OnStart until the callback appended after the
            // joined tweens sets them to 1. OnRewind fires when CutOut's backward play reaches the
            // start; it then hides the screen and ends the avatar loops.
            _cutSeq.SetAutoKill( false)
                   .Join( GetJoinedCutInAnim())
                   .AppendCallback(() => SetInfoAlpha( 1))
                   .OnRewind(() =>
                   {
                       _isPlayAvatarAnims = false;
                       SetInfoAlpha( 0);
                       gameObject.SetActive( false);
                       avatars.SetCameraActive( false);
                   });
        }

        protected virtual Tween GetJoinedCutInAnim() { return null; }

        IEnumerator PlayAvatarRandomGesture( AvatarPlayer avatar)
        {
            while (_isPlayAvatarAnims)
            {
                yield return new WaitForSeconds( UnityEngine.Random.Range( AnimDelay1.x, AnimDelay1.y));
                yield return avatar.anim.Play( AvatarAnimMix.Make( AvatarAnimation.RandomGesture())).WaitForCompletion();
            }
        }

        /// <summary>
        /// Repeats a random wait, then a waiting gesture followed by idle, until _isPlayAvatarAnims
        /// is cleared; the flag is checked only between iterations.
        /// </summary>
        IEnumerator PlayAvatarVSAnimation( AvatarPlayer avatar)
        {
            while (_isPlayAvatarAnims)
            {
                yield return new WaitForSeconds( UnityEngine.Random.Range( AnimDelay1.x, AnimDelay1.y));
                yield return avatar.anim.Play( AvatarAnimMix.Make( AvatarGesture.Waiting, AvatarStance.Standing))
                                   .Next( AvatarAnimMix.Make( AvatarGesture.Idle, AvatarStance.Standing))
                                   .WaitForCompletion();
            }
        }

        [ClickMe]
        protected void CutOut()
        {
            if (_cutSeq != null)
            {
                // EnsureClose is scheduled after the sequence's full duration, so the object is
                // deactivated once the backward play has had time to finish.
                float time = _cutSeq.Duration();
                _cutSeq.PlayBackwards();
                Invoke( "EnsureClose", time);
            }
            else
            {
                // With no sequence built yet, the screen is hidden at once.
                gameObject.SetActive( false);
            }
        }

        void EnsureClose()
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive( false);
            }
        }
        #endregion

        #region Utility
        void Update()
        {
            if (keepUpdateDebug)
            {
                FitScreenAuto();
            }
        }

        /// <summary>
        /// CanvasGroups of the info panels, looked up once on first use and kept in the same order
        /// as infos; SetInfoAlpha needs one on every info.
        /// </summary>
        protected CanvasGroup[] canvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = Array.ConvertAll( infos, i => i.GetComponent<CanvasGroup>());
                }
                return _canvas;
            }
        }

        CanvasGroup[] _canvas;

        protected void SetInfoAlpha( float a)
        {
            for (int i = 0; i < canvas.Length; i++)
            {
                canvas[i].alpha = a;
            }
        }

        PlayerViewHub players { get { return PlayerViewHub.Instance; } }

        public void RefreshModel( PlayerInfoViewModel[] models)
        {
            // A pending delayed Hide is cancelled first, so a refresh after HideAfterDelay keeps
            // the screen up.
            if (cDelay != null)
            {
                StopCoroutine( cDelay);
                cDelay = null;
            }
            if (models == null)
            {
                CutOut();
                return;
            }
            if (renderCanvas == null)
            {
                renderCanvas = UIUtils.getRootCanvas( transform);
            }
            // Models beyond the number of panels are ignored, and panels beyond the models keep
            // their old data.
            int infoCount = Mathf.Min( models.Length, infos.Length);
            for (int i = 0; i < infoCount; i++)
            {
                infos[i].UpdateModel( models[i]);
            }
            CutIn();
        }

        public void Hide()
        {
            RefreshModel( null);
        }

        public void HideAfterDelay( float delay = 0.3f)
        {
            // The coroutine handle is kept so RefreshModel can cancel it.
            cDelay = StartCoroutine( GameBase.EngineImport.PureCoroutine.Delay( Hide, delay));
		}
		Coroutine cDelay;

        public VersusPiece GetPiece( int index)
        {
            if (index < 0 || index >= vsPieces.Length)
            {
                return null;
            }
            return vsPieces[index];
        }

        public VersusInfo GetInfo( int index)
        {
            if (index < 0 || index >= infos.Length)
            {
                return null;
            }
            return infos[index];
        }
        #endregion

        #region Splitter Definition
        /// <summary>
        /// verts are 0..1 coordinates that ScaleNormalizedVert scales; tris index into verts in
        /// groups of three.
        /// </summary>
        public struct PieceMeshInfo
        {
            public Vector2[] verts;
            public int[] tris;
        }
        #endregion
	}
}
