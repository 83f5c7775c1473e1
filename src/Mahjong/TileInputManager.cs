/*
 * Routes pointer input on the "Cards" layer to registered ITileInputHandler objects. In hover mode
 * Update raycasts from the mouse each frame and sends enter and leave events. Drag callbacks from
 * App.worldSelector drive touch begin, move and end, which become click, drag start, dragging,
 * finish or cancel events. Handlers hand back attached tiles on enter or touch begin; these are
 * merged, their poses relative to the touched tile are captured when a drag starts, and each
 * Update makes them follow it. A forbid counter gates all input, and an optional drop zone
 * together with canPlay decides whether a released drag finishes or cancels.
 */
using System;
using Components;
using Components.Attributes;
using Components.WorldInput;
using Cheers;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
  [PrettyLog.Provider("Tile", "inputManager", "yellow", "white")]
  public class TileInputManager : MonoBehaviour, IDragListener
  {
    static TileInputManager _instance;
    /// <summary>
    /// Number of outstanding disables, changed only through the canInteract setter and the reset
    /// methods; input is accepted while it is zero or below.
    /// </summary>
    [SerializeField]
    int _interactForbidCounter;
    /// <summary>
    /// Copied into every InputEventArgs, and required together with IsInDropZone for a released
    /// drag to finish instead of cancel.
    /// </summary>
    public bool canPlay;

    /// <summary>
    /// When set, inputMode returns _overridenInputMode instead of choosing by platform;
    /// ForceInputMode sets it and RestorePlatformInputMode clears it.
    /// </summary>
    bool _overridePlatformInput;
    InputMode _overridenInputMode;

    #region 拖拽出牌设置

    [Header("拖拽出牌设置"), AllowNone]
    public TileDropZone dropZone = null;
    public Vector2 dragTileOffset = Vector2.zero;
    public float dragSpeed = 30;
    public float dragAngularSpeed = 10;
    public float dragDistanceToCam = 1;
    /// <summary>
    /// Distance from the press position that turns a press into a drag, compared squared in
    /// IsMoveStarted.
    /// </summary>
    public float minDragDistance = 20;

    #endregion

    /// <summary>
    /// Tile under the pointer in hover mode, or the pressed tile in touch input; it also decides
    /// which handlers receive each event.
    /// </summary>
    Tile _touchingTile;
    /// <summary>
    /// Passed to OnClick so handlers can tell a press on a newly touched tile from a repeated press
    /// on the same one.
    /// </summary>
    bool _isTouchingTileChanged;

    #region Handles setups

    /// <summary>
    /// Pairs a registered handler with the tiles it asked to carry along with the touched tile.
    /// </summary>
    class Handle
    {
      public ITileInputHandler handler;
      public Tile[] attachedTiles;

      public Handle(ITileInputHandler handler)
      {
        this.handler = handler;
      }

      /// <summary>
      /// Stores the handler's answer as attachedTiles, with null or empty becoming an empty array,
      /// and returns isEqual only after comparing against a non-empty result; callers treat false
      /// as changed and mark the merged set dirty.
      /// </summary>
      public bool DiffAndUpdateAttachedTiles(IEnumerable<Tile> tiles)
      {
        if (attachedTiles == null
          || attachedTiles.Length > 0)
        {
          if (tiles != null)
          {
            attachedTiles = tiles.ToArray();
            PrintAttached();
            return false;
          }
        }
        if (tiles == null
          || tiles.Count() == 0)
        {
          attachedTiles = new Tile[0];
          PrintAttached();
          return false;
        }
        var diff = tiles.Except(attachedTiles);
        var isEqual = diff == null || diff.Count() == 0;
        if (!isEqual)
        {
          attachedTiles = tiles.ToArray();
        }
        PrintAttached();
        return isEqual;
      }

      void PrintAttached()
      {
      }
    }

    /// <summary>
    /// Registered handlers in registration order; Register skips a handler that is already present.
    /// </summary>
    List<Handle> _handles = new List<Handle>();

    #endregion

    /// <summary>
    /// Touching state
    /// </summary>
    Vector3 _beginTouchPosition = Utils.InvalidVector3;
    /// <summary>
    /// Pose of each merged attached tile in the touched tile's local space, captured at drag start
    /// and indexed in step with _mergedAttachedTiles.
    /// </summary>
    TileTransform[] _attachedRelativeTransforms;
    /// <summary>
    /// Set when a handler's attached tiles changed or were reset, so that UpdateMergedAttachedTiles
    /// rebuilds the union only when needed.
    /// </summary>
    bool _isAttachedDirty;
    Tile[] _mergedAttachedTiles;
    bool _isInDropZone;
    /// <summary>
    /// Becomes true once the press has travelled minDragDistance; it separates a click from a drag
    /// in OnTouchEnd.
    /// </summary>
    bool _isMoving;

    #region Static Members

    /// <summary>
    /// Looks up the scene instance on first use and caches it; OnDestroy clears the cache so a
    /// later lookup searches again.
    /// </summary>
    public static TileInputManager Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = FindObjectOfType<TileInputManager>();
        }
        return _instance;
      }
    }

    public static bool HasInstance
    {
      get { return Instance != null; }
    }

    /// <summary>
    /// Registers this object with App.worldSelector under the "Cards" layer name; OnDestroy removes
    /// the same registration.
    /// </summary>
    void Awake()
    {
      App.worldSelector.RegisterLayer("Cards", this);
    }

    void OnDestroy()
    {
      _instance = null;
      App.worldSelector.UnregisterLayer("Cards", this);
    }

    #endregion

    #region Interactions

    /// <summary>
    /// The setter never stores the value: true decrements the counter and false increments it, so
    /// nested calls balance. Two disables give 2, and one enable leaves 1, still false. Handlers
    /// get SetInteractable only when the resulting boolean flips.
    /// </summary>
    public bool canInteract
    {
      get
      {
        return _interactForbidCounter <= 0;
      }
      set
      {
        var prev = canInteract;
        _interactForbidCounter += value ? -1 : 1;
        PrettyLog.Log("canInteract: {0} ({1})",
          _interactForbidCounter,
          canInteract ? "<color=lime>true</color>" : "<color=red>false</color>");
        if (prev != canInteract)
        {
          ForeachHandler(_handles, (h, e) => {
            h.handler.SetInteractable(canInteract);
          });
        }
      }
    }

    /// <summary>
    /// Setting the counter to 1 first makes the following enable land on exactly 0 and flip from
    /// false to true, so every handler receives SetInteractable(true) whatever the previous count
    /// was.
    /// </summary>
    public void resetInteract()
    {
      _interactForbidCounter = 1;
      canInteract = true;
    }

    #endregion

    #region Input States

    public enum InputMode
    {
      Hover,
      Touch,
    }

    /// <summary>
    /// A forced mode takes priority; otherwise non-mobile builds use Hover and mobile builds use
    /// Touch.
    /// </summary>
    public InputMode inputMode
    {
      get
      {
        if (_overridePlatformInput)
          return _overridenInputMode;
        else if (!FeatureConfig.IsMobile)
          return InputMode.Hover;
        else
          return InputMode.Touch;
      }
    }

    public void ForceInputMode(InputMode inputMode)
    {
      _overridePlatformInput = true;
      _overridenInputMode = inputMode;
    }

    public void RestorePlatformInputMode()
    {
      _overridePlatformInput = false;
    }

    #endregion

    /// <summary>
    /// Without a drop zone it stays false, so a drag cannot finish. With one, every assignment,
    /// including the reset to false, is forwarded to dropZone.SetTileState together with the
    /// touched and merged attached tiles.
    /// </summary>
    bool IsInDropZone
    {
      get
      {
        return _isInDropZone;
      }
      set
      {
        if (dropZone == null)
        {
          _isInDropZone = false;
        }
        else
        {
          _isInDropZone = value;
          dropZone.SetTileState(_touchingTile, _mergedAttachedTiles, _isInDropZone);
        }
      }
    }

    public void Register(ITileInputHandler handler)
    {
      if (FindHandle(handler) == null)
      {
        _handles.Add(new Handle(handler));
      }
    }

    public void Unregister(ITileInputHandler handler)
    {
      var handle = FindHandle(handler);
      if (handle != null)
      {
        _handles.Remove(handle);
      }
    }

    Handle FindHandle(ITileInputHandler handler)
    {
      return _handles.FirstOrDefault(h => h.handler == handler);
    }

    /// <summary>
    /// Returns a lazy Where query, so IsTileInteractable runs again each time the result is
    /// enumerated, for example by both Count() and ForeachHandler in OnTouchBegin.
    /// </summary>
    IEnumerable<Handle> InteractingHandles(Tile tile)
    {
      if (tile == null || _handles.Count == 0)
        return new Handle[0];
      return _handles.Where(h => h.handler.IsTileInteractable(tile));
    }

    /// <summary>
    /// Handlers that accept the tile both as interactable and as draggable.
    /// </summary>
    IEnumerable<Handle> DraggingHandles(Tile tile)
    {
      if (tile == null || _handles.Count == 0)
        return new Handle[0];
      return InteractingHandles(tile).Where(h => h.handler.IsTileDraggable(tile));
    }

    /// <summary>
    /// Builds a single InputEventArgs snapshot before the loop, so all handlers in one dispatch see
    /// the same state.
    /// </summary>
    void ForeachHandler(IEnumerable<Handle> handles, Action<Handle, InputEventArgs> action)
    {
      if (handles == null)
        return;
      var args = MakeArgs();
      foreach (var h in handles)
      {
        if (action != null)
        {
          action(h, args);
        }
      }
    }

    /// <summary>
    /// Input is processed before attached tiles are moved, so the attached tiles follow the touched
    /// tile's state from the same frame.
    /// </summary>
    void Update()
    {
      UpdateInput();
      UpdateAttachedTiles();
    }

    Tile FindTile(RaycastHit hit)
    {
      // Searches from the hit collider upward, so a collider on a child object still resolves to
      // its Tile; the result is null when no Tile is found.
      return hit.collider.gameObject.GetComponentInParent<Tile>();
    }

    InputEventArgs MakeArgs()
    {
      var args = new InputEventArgs
      {
        canInteract = this.canInteract,
        canPlay = this.canPlay,
        inputMode = this.inputMode,
        isInDropZone = this.IsInDropZone
      };
      return args;
    }

    /// <summary>
    /// If interaction is turned off mid-drag, the drag is cancelled and the state is reset, but the
    /// touched tile is kept. Touch input arrives only through the IDragListener methods, so only
    /// hover needs polling here.
    /// </summary>
    void UpdateInput()
    {
      if (_handles == null || _handles.Count == 0)
      {
        return;
      }
      if (!canInteract)
      {
        if (_isMoving)
        {
          ForeachHandler(DraggingHandles(_touchingTile), (h, e) => {
            h.handler.OnDragCancel(_touchingTile, _mergedAttachedTiles, e);
          });
        }
        ResetTouchingStates(false);
        return;
      }
      if (inputMode == InputMode.Hover)
      {
        ProceedHoverInput();
      }
    }

    #region IDragListener

    /// <summary>
    /// Also true while hover tracking holds a tile, because both paths use _touchingTile.
    /// </summary>
    bool IDragListener.IsDragging { get { return _touchingTile != null; } }

    int IDragListener.LayerMaskOnDragging { get { return 0; } }

    /// <summary>
    /// Presses over UI or while input is disabled are refused. A press is accepted only when
    /// OnTouchBegin both recorded a begin position and left a tile held.
    /// </summary>
    bool IDragListener.StartDrag(Vector3 mousePos, Camera camera, RaycastHit hit, bool isOverUI)
    {
      if (isOverUI)
        return false;
      if (!canInteract)
        return false;
      OnTouchBegin(mousePos, hit);
      if (Utils.IsNaN(_beginTouchPosition))
        return false;
      if (_touchingTile == null)
      {
        OnInvalidTouch();
      }
      return _touchingTile != null;
    }

    void IDragListener.DoDragging(Vector3 mousePos, RaycastHit hit, bool isOverUI)
    {
      if (!canInteract)
        return;
      OnTouchMove(mousePos);
    }

    /// <summary>
    /// Returns true even when OnTouchEnd took the click path, since the touch is consumed either
    /// way.
    /// </summary>
    bool IDragListener.StopDrag(Vector3 mousePos)
    {
      if (!canInteract)
        return false;
      OnTouchEnd();
      return true;
    }

    #endregion

    /// <summary>
    /// Raycasts up to 10 units against the "Cards" layer. Moving from a tile to empty space sends
    /// leave and drops the attached tiles. Moving onto a different tile sends leave to the old
    /// tile's handlers and then enter to the new ones, unless the left button went down this frame.
    /// Staying on the same tile sends nothing, and so does staying over empty space.
    /// </summary>
    void ProceedHoverInput()
    {
      var oldTouchingTile = _touchingTile;
      Tile tile = null;
      var camera = Camera.main;
      if (camera != null)
      {
        RaycastHit hit;
        if (Physics.Raycast(
            camera.ScreenPointToRay(Input.mousePosition),
            out hit,
            10,  // Max Distance
            LayerMask.GetMask("Cards")))
        {
          tile = FindTile(hit);
        }
      }
      if (tile == null && oldTouchingTile != null)
      {
        ForeachHandler(InteractingHandles(_touchingTile), (h, e) => {
          h.handler.OnMouseLeave(_touchingTile, _mergedAttachedTiles, null, e);
        });
        ResetAttachedTiles();
        _touchingTile = null;
        return;
      }
      _touchingTile = tile;
      _isTouchingTileChanged = oldTouchingTile != _touchingTile;
      var handles = InteractingHandles(_touchingTile);
      var isPlayStep = false;
      // Leave events go to the handlers of the old tile and carry each handler's
      // current attached tiles.
      if (_isTouchingTileChanged)
      {
        ForeachHandler(InteractingHandles(oldTouchingTile), (h, e) => {
          h.handler.OnMouseLeave(oldTouchingTile, h.attachedTiles, _touchingTile, e);
        });
      }
      else
      {
        isPlayStep = true;
      }
      // Enter is skipped when the tile is unchanged (isPlayStep) and on a press frame, where touch
      // begin collects the attached tiles instead.
      if (!Input.GetMouseButtonDown(0) && !isPlayStep)
      {
        ForeachHandler(handles, (h, e) => {
          Tile[] attachedTiles;
          h.handler.OnMouseEnter(tile, out attachedTiles, e);
          if (!h.DiffAndUpdateAttachedTiles(attachedTiles))
          {
            _isAttachedDirty = true;
          }
        });
        UpdateMergedAttachedTiles();
      }
    }

    /// <summary>
    /// With minDragDistance 20, moving (12, 16) gives 144 + 256 = 400, which is at least 400, so
    /// the drag starts.
    /// </summary>
    bool IsMoveStarted(Vector3 touchPos)
    {
      return (touchPos - _beginTouchPosition).sqrMagnitude >= minDragDistance * minDragDistance;
    }

    /// <summary>
    /// Pressing a tile other than the held one cancels the old drag, drops its attached tiles and
    /// kills its tweens. If no handler accepts the new tile, it returns before recording a begin
    /// position. Otherwise it records the position and asks each handler which tiles to attach.
    /// </summary>
    void OnTouchBegin(Vector3 touchPos, RaycastHit hit)
    {
      var tile = FindTile(hit);
      _isTouchingTileChanged = tile != _touchingTile;
      if (_isTouchingTileChanged)
      {
        ForeachHandler(DraggingHandles(_touchingTile), (h, e) => {
          h.handler.OnDragCancel(_touchingTile, h.attachedTiles, e);
        });
        ResetAttachedTiles();
        ResetTouchingStates(true);
      }
      _touchingTile = tile;
      var handles = InteractingHandles(_touchingTile);
      if (handles.Count() == 0)
      {
        PrettyLog.Log("No interacting handles for TouchBegin");
        return;
      }
      if (_touchingTile)
      {
        _beginTouchPosition = touchPos;
        _isMoving = false;
        ForeachHandler(handles, (h, e) => {
          Tile[] attachedTiles;
          h.handler.OnTouchBegin(_touchingTile, out attachedTiles, e);
          if (!h.DiffAndUpdateAttachedTiles(attachedTiles))
          {
            _isAttachedDirty = true;
          }
        });
      }
    }

    /// <summary>
    /// Does nothing unless some handler can drag the tile. On the first move past the threshold it
    /// sends drag start, then rebuilds the merged set before capturing relative poses, because
    /// InitAttachedTiles reads that set. Later moves ease the tile toward the pointer, update the
    /// drop-zone state and send dragging.
    /// </summary>
    void OnTouchMove(Vector3 touchPos)
    {
      var draggingHandles = DraggingHandles(_touchingTile);
      if (draggingHandles.Count() == 0)
      {
        return;
      }
      if (!_isMoving)
      {
        _isMoving = IsMoveStarted(touchPos);
        if (_isMoving)
        {
          ForeachHandler(draggingHandles, (h, e) => {
            h.handler.OnDragStart(_touchingTile, h.attachedTiles, e);
          });
          UpdateMergedAttachedTiles();
          InitAttachedTiles();
        }
      }
      if (_isMoving)
      {
        // The z value is the distance in front of the camera at which ScreenToWorldPoint places
        // the point, so the dragged tile floats at dragDistanceToCam.
        touchPos.z = dragDistanceToCam;
        touchPos.x += dragTileOffset.x;
        touchPos.y += dragTileOffset.y;
        var pos = Camera.main.ScreenToWorldPoint(touchPos);
        // Points the tile's forward axis from the tile toward the camera so its face turns to the
        // viewer while dragged.
        var rot = Quaternion.LookRotation(Camera.main.transform.position - _touchingTile.transform.position);
        MoveAndRotateTile(_touchingTile.transform, pos, rot);
        if (dropZone)
        {
          IsInDropZone = dropZone.CheckInbound(_touchingTile);
        }
        ForeachHandler(DraggingHandles(_touchingTile), (h, e) => {
          h.handler.OnDragging(_touchingTile, h.attachedTiles, e);
        });
      }
    }

    /// <summary>
    /// Without movement this is a click: handlers and the tile's own OnClick are invoked, and the
    /// tile stays held so its state survives. After a drag, the release finishes only inside the
    /// drop zone while canPlay is true. A finish plays an animation that clears the attached tiles
    /// when it ends, while a cancel clears them at once.
    /// </summary>
    void OnTouchEnd()
    {
      if (!_isMoving)
      {
        ForeachHandler(InteractingHandles(_touchingTile), (h, e) => {
          h.handler.OnClick(_touchingTile, h.attachedTiles, _isTouchingTileChanged, e);
        });
        PrettyLog.Log("Click: {0}", _touchingTile);
        _touchingTile.OnClick?.Invoke();
        ResetTouchingStates(false);
        return;
      }
      var isFinished = IsInDropZone && canPlay;
      ForeachHandler(DraggingHandles(_touchingTile), (h, e) => {
        if (isFinished)
          h.handler.OnDragFinish(_touchingTile, h.attachedTiles, e);
        else
          h.handler.OnDragCancel(_touchingTile, h.attachedTiles, e);
      });
      if (isFinished)
      {
        PlayDragFinish();
      }
      else
      {
        ResetAttachedTiles();
      }
      ResetTouchingStates(true);
    }

    /// <summary>
    /// Clears all touch state for a press that did not resolve to a tile.
    /// </summary>
    void OnInvalidTouch()
    {
      ResetTouchingStates(true);
      ForeachHandler(DraggingHandles(_touchingTile), (h, e) => {
        h.handler.OnDragCancel(null, null, e);
      });
    }

    /// <summary>
    /// Assigning IsInDropZone also informs the drop zone. Passing false keeps the tile held, as
    /// after a click; passing true kills its DOTween tweens and releases it.
    /// </summary>
    void ResetTouchingStates(bool clearTouchingTile)
    {
      IsInDropZone = false;
      _beginTouchPosition = Utils.InvalidVector3;
      _isMoving = false;
      if (_touchingTile != null && clearTouchingTile)
      {
        _touchingTile.DOKill();
        _touchingTile = null;
      }
    }

    /// <summary>
    /// Unions each handle's attached tiles in registration order, dropping duplicates: A [t1, t2]
    /// with B [t2, t3] gives [t1, t2, t3]. With no handles the result is null.
    /// </summary>
    void UpdateMergedAttachedTiles()
    {
      if (!_isAttachedDirty)
      {
        return;
      }
      IEnumerable<Tile> mergedTiles = null;
      foreach (var h in _handles)
      {
        if (mergedTiles == null)
        {
          mergedTiles = h.attachedTiles;
        }
        else
        {
          mergedTiles = mergedTiles.Union(h.attachedTiles ?? new Tile[0]);
        }
      }
      if (mergedTiles == null)
        _mergedAttachedTiles = null;
      else
        _mergedAttachedTiles = mergedTiles.ToArray();
      _isAttachedDirty = false;
    }

    /// <summary>
    /// Records each attached tile's position in the touched tile's local space, a rotation offset
    /// and a per-axis scale ratio. An attached scale of 1 against a touched scale of 2 stores 0.5.
    /// </summary>
    void InitAttachedTiles()
    {
      _attachedRelativeTransforms = null;
      if (_mergedAttachedTiles == null
        || _mergedAttachedTiles.Length == 0)
      {
        return;
      }
      _attachedRelativeTransforms = new TileTransform[_mergedAttachedTiles.Length];
      for (int i = 0; i < _mergedAttachedTiles.Length; ++i)
      {
        var attachedT = _mergedAttachedTiles[i].transform;
        var touchingT = _touchingTile.transform;
        var info = new TileTransform
        {
          tile = _mergedAttachedTiles[i],
          position = touchingT.InverseTransformPoint(attachedT.position),
          rotation = attachedT.rotation * Quaternion.Inverse(touchingT.rotation),
          scale = new Vector3(
            attachedT.localScale.x / touchingT.localScale.x,
            attachedT.localScale.y / touchingT.localScale.y,
            attachedT.localScale.z / touchingT.localScale.z)
        };
        _attachedRelativeTransforms[i] = info;
      }
    }

    /// <summary>
    /// Runs every frame but only acts once drag start has captured relative poses. It re-derives
    /// each attached tile's target from the touched tile's current transform, so a stored ratio of
    /// 0.5 against a touched scale of 2 gives 1. Scale is tweened over 0.1 s while position and
    /// rotation are eased.
    /// </summary>
    void UpdateAttachedTiles()
    {
      if (_touchingTile == null
        || _mergedAttachedTiles == null
        || _mergedAttachedTiles.Length == 0
        || _attachedRelativeTransforms == null
        || _attachedRelativeTransforms.Length == 0)
      {
        return;
      }
      for (int i = 0; i < _mergedAttachedTiles.Length; ++i)
      {
        var relTrans = _attachedRelativeTransforms[i];
        var touchingT = _touchingTile.transform;
        var attachedT = relTrans.tile.transform;
        var newPos = touchingT.TransformPoint(relTrans.position);
        var newRot = touchingT.rotation * relTrans.rotation;
        var newScale = new Vector3(
          touchingT.localScale.x * relTrans.scale.x,
          touchingT.localScale.y * relTrans.scale.y,
          touchingT.localScale.z * relTrans.scale.z);
        MoveAndRotateTile(attachedT, newPos, newRot);
        attachedT.DOScale(newScale, 0.1f);
      }
    }

    /// <summary>
    /// Empties every handle's list and drops the merged set and relative poses, which stops
    /// UpdateAttachedTiles; the dirty flag makes the next merge rebuild from scratch.
    /// </summary>
    void ResetAttachedTiles()
    {
      foreach (var h in _handles)
      {
        h.attachedTiles = new Tile[0];
      }
      _mergedAttachedTiles = null;
      _isAttachedDirty = true;
      _attachedRelativeTransforms = null;
    }

    /// <summary>
    /// Covers a fraction of the remaining gap each frame, using unscaled time so dragging still
    /// works while Time.timeScale is 0. With dragSpeed 30 at 60 fps the fraction is 0.5, and Lerp
    /// clamps any fraction above 1 to the target.
    /// </summary>
    void MoveAndRotateTile(Transform tileT, Vector3 toPos, Quaternion toRot)
    {
      tileT.position = Vector3.Lerp(tileT.position, toPos, dragSpeed * Time.unscaledDeltaTime);
      tileT.rotation = Quaternion.Slerp(tileT.rotation, toRot, dragAngularSpeed * Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Pushes the tile 0.1 units along its negative forward axis, away from the camera that
    /// dragging turns it toward, over 0.2 s with a cubic ease-in, and drops the attached tiles when
    /// the tween completes.
    /// </summary>
    void PlayDragFinish()
    {
      if (_touchingTile == null)
        return;
      var tileT = _touchingTile.transform;

      var finalPos = tileT.position + tileT.forward * -0.1f;
      tileT.DOMove(finalPos, 0.2f)
      .SetEase(Ease.InCubic)
      .OnComplete(() => {
        ResetAttachedTiles();
      });
    }

    #region Methods to invoke by ClickMe

    [ClickMe] public void EnableInteract() { canInteract = true; }
    [ClickMe] public void DisableInteract() { canInteract = false; }
    /// <summary>
    /// Unlike resetInteract, this writes the counter directly and sends no SetInteractable to
    /// handlers.
    /// </summary>
    [ClickMe] public void ResetInteractState() { _interactForbidCounter = 0; }

    #endregion
  }
}
