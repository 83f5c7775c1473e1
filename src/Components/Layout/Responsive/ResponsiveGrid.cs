/*
 * Lays out the child GridCard components of a RectTransform on a grid of rows and columns. Layout
 * rebuilds the UI, collects the child cards, and runs CalculateDimensions to get the cell size and
 * counts. ReAlign then places the used area inside the padded rect, and LayoutChildren sizes each
 * card over its cell range. Nested ResponsiveGrid children are laid out recursively from
 * PlaceCard. A grid flagged as main stores its cell size in a static field and broadcasts it so
 * Inherit grids lay out again. A static reapplyDrivenProperties hook queues changed cards on their
 * parent grid, and Update re-places the queued cards once per frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Components.Layout.Responsive
{
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	[AddComponentMenu("4A Layout/Responsive Grid")]
	public class ResponsiveGrid : GridCard
	{
		/// <summary>
		/// Each bit is one horizontal or one vertical position. Every Alignment value joins one of
		/// each, and ReAlign tests the bits to choose its factors.
		/// </summary>
		[Flags]
		private enum AlignmentFlags
		{
			Left   = 1 << 0,
			Center = 1 << 1,
			Right  = 1 << 2,
			Top    = 1 << 3,
			Middle = 1 << 4,
			Bottom = 1 << 5
		}

		/// <summary>
		/// The values are bit unions, e.g. MiddleCenter = 16 | 2 = 18.
		/// </summary>
		public enum Alignment
		{
			TopLeft      = (int)(AlignmentFlags.Top | AlignmentFlags.Left),
			TopCenter    = (int)(AlignmentFlags.Top | AlignmentFlags.Center),
			TopRight     = (int)(AlignmentFlags.Top | AlignmentFlags.Right),
			MiddleLeft   = (int)(AlignmentFlags.Middle | AlignmentFlags.Left),
			MiddleCenter = (int)(AlignmentFlags.Middle | AlignmentFlags.Center),
			MiddleRight  = (int)(AlignmentFlags.Middle | AlignmentFlags.Right),
			BottomLeft   = (int)(AlignmentFlags.Bottom | AlignmentFlags.Left),
			BottomCenter = (int)(AlignmentFlags.Bottom | AlignmentFlags.Center),
			BottomRight  = (int)(AlignmentFlags.Bottom | AlignmentFlags.Right)
		}

		public enum DimensionStrategy
		{
			//proporcional to content, flexible based on content
			Flexible,
			//defined by screen size and DPI
			ByScreenSize,
			//uses fixed array size
			Fixed
		}

		public enum CellSizeStrategy
		{
			//ignores cellSize property and calculates the final cell size using the contentSize and childrenSize
			Auto,
			//uses the "cellSize" value always
			Preferred,
			//same auto but using first parent size
			Inherit
		}

		public bool showGizmos = true;

		public Vector2 spacing;

		public RectOffset padding = new RectOffset();
		public Alignment alignment = Alignment.MiddleCenter;
		
		[SerializeField] private bool _isMainGrid;

		public DimensionStrategy dimensionStrategy;

		public CellSizeStrategy cellSizeStrategy;
		
		/// <summary>
		/// Setting true is ignored while another grid is already main. MainGrid scans every loaded
		/// ResponsiveGrid on each call. Setting false is always accepted.
		/// </summary>
		public bool isMainGrid
		{
			get => _isMainGrid;
			set
			{
				if (value)
				{
					if (MainGrid == null || MainGrid == this)
					{
						_isMainGrid = value;
					}
				}
				else
				{
					_isMainGrid = value;
				}
			}
		}

		public bool stretchCells;

		public GridDimensions fixedDimensions = new GridDimensions(2, 2);

		private GridDimensions _dimensions;
		/// <summary>
		/// afterLayout fires only when SetProperty reports a change and the grid is visible,
		/// meaning it is active with both counts above zero.
		/// </summary>
		public GridDimensions Dimensions
		{
			get => _dimensions;
			private set
			{
				if (SetProperty(ref _dimensions, value, "Dimensions") && IsVisible)
				{
					afterLayout?.Invoke(this);	
				}
			}
		}

		public Vector2 preferredCellSize = new Vector2(128, 128);

		/// <summary>
		/// Shared by all grids. It holds the last cell size computed by the main grid, and Inherit
		/// grids start from it. It stays zero until a main grid has laid out.
		/// </summary>
		private static Vector2 MainGridCellSize = Vector2.zero;

		private Rect _actualContentRect;

		private readonly List<GridCard> _childCards = new List<GridCard>();

		public bool IsVisible => IsActive() && Dimensions.rows > 0 && Dimensions.columns > 0;

		/// <summary>
		/// Returns the first grid found with the flag set, or null.
		/// </summary>
		public static ResponsiveGrid MainGrid
		{
			get
			{
				var grids = FindObjectsOfType<ResponsiveGrid>();
				foreach (var grid in grids)
				{
					if (grid.isMainGrid)
					{
						return grid;
					}
				}

				return null;
			}
		}

		public IEnumerable<GridCard> Cards => _childCards;

		private DrivenRectTransformTracker _tracker;

		public bool suspendLayout { get; set; }

		public Vector2 finalCellSize { get; private set; }

		private RectTransform RectT => (RectTransform) transform;

		/// <summary>
		/// The padded area in local space, with y measured downward from the top as negative
		/// numbers. A 400x300 rect with padding 10 gives (10, -10, 380, 280).
		/// </summary>
		private Rect ExpectedContentRect => new Rect(
			padding.left,
			-padding.top,
			RectT.rect.width - padding.horizontal,
			RectT.rect.height - padding.vertical);

		/// <summary>
		/// In edit mode every grid lays itself out. In play mode only root grids do, because nested
		/// grids are laid out by their parent's PlaceCard.
		/// </summary>
		private bool shouldAutoLayout => !Application.isPlaying || ParentGrid == null;

		static ResponsiveGrid()
		{
			//The reapplyDrivenProperties callback is called when OnRectTransformDimensionsChange is sent and no automatic driven property reapplication is done.
			RectTransform.reapplyDrivenProperties += AddToLayoutRequest;
		}

		public static Action<Vector2> MainGridCellSizeNotifier;
		
		/// <summary>
		/// Skips rects with no GridCard or no parent grid. It adds a card only once per pending
		/// batch by comparing instance IDs, so repeated notifications in a frame cause one
		/// re-placement.
		/// </summary>
		public static void AddToLayoutRequest(RectTransform driven)
		{
			var gridCard = driven.GetComponent<GridCard>();

			if (gridCard == null)
			{
				return;
			}

			var parentGrid = gridCard.ParentGrid;
			
			if (parentGrid == null)
			{
				return;
			}

			if (parentGrid._layoutRequests.Any(c => c.GetInstanceID() == gridCard.GetInstanceID()))
			{
				return;
			}

			parentGrid._layoutRequests.Add(gridCard);
		}

		private readonly List<GridCard> _layoutRequests = new List<GridCard>();
		
		/// <summary>
		/// In edit mode the grid lays out at once. In play mode layout waits for OnEnable or
		/// another trigger.
		/// </summary>
		protected override void Awake()
		{
			// Non-main grids using Inherit relayout when the main grid's cell size changes.
			MainGridCellSizeNotifier += OnMainGridCellSizeChanged;
			
			if (!Application.isPlaying)
			{
				Layout();
			}
		}

		protected override void Start() { }

		protected override void OnDestroy()
		{
			Clear();
			
			MainGridCellSizeNotifier -= OnMainGridCellSizeChanged;
		}

		/// <summary>
		/// Only non-main grids using Inherit respond. Layout(false) keeps the current child list
		/// and just recomputes sizes.
		/// </summary>
		private void OnMainGridCellSizeChanged(Vector2 mainGridCellSize)
		{
			if (isMainGrid)
			{
				return;
			}

			if (cellSizeStrategy != CellSizeStrategy.Inherit)
			{
				return;
			}
			
			Layout(false);
		}

		public void AddCard(GridCard card)
		{
			_childCards.Add(card);
			card.transform.SetParent(transform, false);
		}

		/// <summary>
		/// The range is assigned before parenting, so a layout started by the hierarchy change
		/// already sees the new cell range.
		/// </summary>
		public void AddCard(GridCard card, CellRange range)
		{
			card.Range = range;
			AddCard(card);
		}

		/// <summary>
		/// Detaches the card to the scene root, keeping its world position, and does not destroy
		/// it. Returns whether the card was in the list.
		/// </summary>
		public bool RemoveCard(GridCard card)
		{
			card.transform.SetParent(null, true);
			return _childCards.Remove(card);
		}

		/// <summary>
		/// Releases driven properties, then destroys every listed card from back to front. Play
		/// mode uses deferred Destroy and edit mode uses DestroyImmediate. Entries already
		/// destroyed compare equal to null and are skipped.
		/// </summary>
		public void Clear()
		{
			_tracker.Clear();

			for (var i = _childCards.Count - 1; i >= 0; i--)
			{
				var card = _childCards[i];

				if (card == null)
				{
					continue;
				}

				if (Application.isPlaying)
				{
					Destroy(card.gameObject);
				}
				else
				{
					DestroyImmediate(card.gameObject);
				}
			}
			
			_childCards.Clear();
		}

		protected override void AfterRangeChanged() { }

		public override void RequestLayout(bool forceLayoutParent = false)
		{
			base.RequestLayout(forceLayoutParent);

			if (shouldAutoLayout)
			{
				Layout();
			}				
		}

		/// <summary>
		/// The forced rebuild runs first so RectT.rect has its current size before cell sizes are
		/// computed. suspendLayout lets a parent block this grid's own layout while the parent sets
		/// the grid's rect.
		/// </summary>
		public void Layout(bool remakeChildrenList = true)
		{
			if (!IsActive())
			{
				return;
			}

			if (suspendLayout)
			{
				return;
			}
			
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
			
			if (remakeChildrenList)
			{
				MakeChildrenList();
			}

			CalculateDimensions();
			ReAlign();
			LayoutChildren();
		}

		/// <summary>
		/// Only direct children that carry a GridCard are collected. The tracker is cleared because
		/// LayoutChildren adds every card again.
		/// </summary>
		private void MakeChildrenList()
		{
			_childCards.Clear();
			
			foreach (Transform child in transform)
			{
				var comp = child.GetComponent<GridCard>();

				if (comp == null)
				{
					continue;
				}

				_childCards.Add(comp);
			}
			
			_tracker.Clear();
		}

		/// <summary>
		/// Example: Fixed 2x2, Auto, no stretch, content 380x280, spacing 10. Each column is
		/// (380-10)/2 = 185 and each row is (280-10)/2 = 135. The smaller value gives square
		/// 135x135 cells.
		/// </summary>
		private void CalculateDimensions()
		{
			finalCellSize = cellSizeStrategy == CellSizeStrategy.Inherit
				? MainGridCellSize
				: preferredCellSize;

			//the final cell size is the cell size calculated using the size of the first grid parent when using dimensionStrategy = Flexible
			//using this combined with ByScreenSize the number of columns and rows would be the same for every screen because the grid
			//will be proporcional to the ResponsiveGrid size
			//ByScreenSize = 8 columns, 3 rows + inherit cell size should produce 8 and 3 cells always
			if (dimensionStrategy == DimensionStrategy.ByScreenSize)
			{
				Dimensions = ScreenParams.SuggestedGridDimensions();
			}

			if (dimensionStrategy == DimensionStrategy.Fixed)
			{
				Dimensions = fixedDimensions;
			}

			//if auto cellSize and dimensionStrategy = Flexible then set number of columns/rows using the value of the first grid parent range width & height
			if (cellSizeStrategy == CellSizeStrategy.Auto && dimensionStrategy == DimensionStrategy.Flexible && ParentGrid != null)
			{
				// A nested Auto grid with Flexible dimensions takes its own cell range as its
				// counts. A card spanning 3x2 parent cells becomes a 3-column, 2-row grid.
				Dimensions = new GridDimensions(Range.width, Range.height);
			}

			if (Dimensions != GridDimensions.flexible && cellSizeStrategy == CellSizeStrategy.Auto)
			{
				if (!stretchCells)
				{
					var size = Mathf.Min(
						(ExpectedContentRect.width - spacing.x * (Dimensions.columns - 1)) / Dimensions.columns,
						(ExpectedContentRect.height - spacing.y * (Dimensions.rows - 1)) / Dimensions.rows
					);

					finalCellSize = new Vector2(size, size);
				}
				else
				{
					var width = (ExpectedContentRect.width - spacing.x * (Dimensions.columns - 1)) / Dimensions.columns;
					var height = (ExpectedContentRect.height - spacing.y * (Dimensions.rows - 1)) / Dimensions.rows;

					finalCellSize = new Vector2(width, height);
				}
			}

			//if dimensionStrategy == Flexible then the number of columns and rows should be calculated using the cell size and the contentRect (nested Auto grids keep their range)
			if ((dimensionStrategy == DimensionStrategy.Flexible || Dimensions == GridDimensions.flexible)
			    && !(cellSizeStrategy == CellSizeStrategy.Auto && dimensionStrategy == DimensionStrategy.Flexible && ParentGrid != null))
			{
				// Counts are the floor of content size over cell size, and spacing is not
				// subtracted. With 128 cells in 380x280 this gives 2 columns (2.97) and 2 rows
				// (2.19).
				var columns = Mathf.FloorToInt(ExpectedContentRect.width / finalCellSize.x);
				var rows = Mathf.FloorToInt(ExpectedContentRect.height / finalCellSize.y);
				Dimensions = new GridDimensions(columns, rows);
			}

			// The static value is overwritten every time, but listeners are notified only when the
			// size actually changed. This keeps Inherit grids from laying out again for nothing.
			if (isMainGrid)
			{
				var changed = finalCellSize != MainGridCellSize;
				MainGridCellSize = finalCellSize;
				if (changed)
				{
					MainGridCellSizeNotifier?.Invoke(finalCellSize);
				}
			}
			
			// Size of the area the cells really fill. For 2x2 cells of 135 with spacing 10 it is
			// 280x280.
			_actualContentRect = new Rect(
				Vector2.zero,
				new Vector2(
					finalCellSize.x * Dimensions.columns + spacing.x * (Dimensions.columns - 1),
					finalCellSize.y * Dimensions.rows + spacing.y * (Dimensions.rows - 1)
				)
			);
		}

		/// <summary>
		/// The y factors are negative because y grows upward while content hangs down from the top
		/// edge. Example: with 380 available and 280 used, Center gives x = 10 + 100 * 0.5 = 60.
		/// </summary>
		private void ReAlign()
		{
			float alignmentX = 0, alignmentY = 0;

			if (((AlignmentFlags)this.alignment & AlignmentFlags.Left) == AlignmentFlags.Left)
			{
				alignmentX = 0;
			}
			else if (((AlignmentFlags)this.alignment & AlignmentFlags.Center) == AlignmentFlags.Center)
			{
				alignmentX = 0.5f;
			}
			else if (((AlignmentFlags)this.alignment & AlignmentFlags.Right) == AlignmentFlags.Right)
			{
				alignmentX = 1.0f;
			}

			if (((AlignmentFlags)this.alignment & AlignmentFlags.Top) == AlignmentFlags.Top)
			{
				alignmentY = 0;
			}
			else if (((AlignmentFlags)this.alignment & AlignmentFlags.Middle) == AlignmentFlags.Middle)
			{
				alignmentY = -0.5f;
			}
			else if (((AlignmentFlags)this.alignment & AlignmentFlags.Bottom) == AlignmentFlags.Bottom)
			{
				alignmentY = -1f;
			}

			_actualContentRect.x = ExpectedContentRect.x + (ExpectedContentRect.width - _actualContentRect.width) * alignmentX;
			_actualContentRect.y = ExpectedContentRect.y + (ExpectedContentRect.height - _actualContentRect.height) * alignmentY;
		}

		
		/// <summary>
		/// Starts at the content rect's corner with a size of w cells plus w-1 gaps. With w=2, cell
		/// 135 and spacing 10 that is 280 wide. It then moves right 145 per column index and down
		/// 145 per row index.
		/// </summary>
		public CellRect CalculateCellRect(int x, int y, int w, int h)
		{
			var spacingX = spacing.x * (w - 1);
			var spacingY = spacing.y * (h - 1);
			
			var result = new CellRect(
				_actualContentRect.min,
				new Vector2(
					finalCellSize.x * w + spacingX,
					finalCellSize.y * h + spacingY
				));
			
			result.x += (finalCellSize.x + spacing.x) * x;
			result.y -= (finalCellSize.y + spacing.y) * y;

			return result;
		}
		
		private void LayoutChildren()
		{
			for (var i = _childCards.Count - 1; i >= 0; i--)
			{
				var card = _childCards[i];
				
				PlaceCard(card, true);
			}
		}

		/// <summary>
		/// needToTrack is true on a full layout. Queued re-placements from Update pass false,
		/// because the tracker already drives those cards.
		/// </summary>
		private void PlaceCard(GridCard card, bool needToTrack)
		{
			var point = CalculateCellRect(
				card.Range.startX,
				card.Range.startY,
				card.Range.width,
				card.Range.height);

			var rectT = card.transform as RectTransform;

			if (needToTrack)
			{
				_tracker.Add(this, rectT, DrivenTransformProperties.AnchoredPosition |
				                          DrivenTransformProperties.Anchors |
				                          DrivenTransformProperties.SizeDeltaX |
				                          DrivenTransformProperties.SizeDeltaY);
			}

			// While its rect is being set, the child grid's own dimension-change layout returns
			// early. It is then laid out once below.
			if (card is ResponsiveGrid child)
			{
				//avoids calling Layout() with no params to every child that has it's own parent set as this Grid
				child.suspendLayout = true;
			}

			rectT.pivot = Vector2.one * 0.5f;
			// The left inset is the cell x plus the card's left margin, and the width shrinks by
			// both side margins.
			rectT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, point.x + card.Margin.left, point.width - card.Margin.horizontal);
			// point.y is zero or negative going down, so it is negated to get a positive top
			// inset.
			rectT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -point.y + card.Margin.top, point.height - card.Margin.vertical);
			rectT.localPosition = new Vector3(rectT.localPosition.x, rectT.localPosition.y, -0.001f);

			if (card is ResponsiveGrid childGrid)
			{
				childGrid.suspendLayout = false;
				childGrid.Layout();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (shouldAutoLayout)
			{
				Layout();
			}
		}

		/// <summary>
		/// Releasing the tracker makes the cards' anchors, positions and sizes editable again while
		/// the grid is off.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			_tracker.Clear();
		}

		private GridCard[] _workingLayoutRequests;
		private bool isProcessingLayoutRequests;

		/// <summary>
		/// Works on a snapshot array and skips destroyed cards. The flag keeps a nested call from
		/// starting a second pass.
		/// </summary>
		protected virtual void Update()
		{
			if (isProcessingLayoutRequests)
			{
				return;
			}

			isProcessingLayoutRequests = true;
			_workingLayoutRequests = _layoutRequests.ToArray();
			foreach (var request in _workingLayoutRequests)
			{
				if (request.IsDestroyed())
				{
					continue;
				}
				PlaceCard(request, false);
			}

			_layoutRequests.Clear();

			isProcessingLayoutRequests = false;
		}

		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();

			if (shouldAutoLayout)
			{
				Layout();
			}
		}

		/// <summary>
		/// Runs whenever children are added or removed, whatever shouldAutoLayout says.
		/// </summary>
		protected virtual void OnTransformChildrenChanged()
		{
			Layout();
		}

		/// <summary>
		/// Formats the name's hash as hex (at least six digits) and reads its first three digit
		/// pairs as red, green and blue.
		/// </summary>
		private Color GetNameColor(float alpha)
		{
			var hash = name.GetHashCode().ToString("X6");
			int[] rgb = {
				Convert.ToInt32(hash.Substring(0, 2), 16),
				Convert.ToInt32(hash.Substring(2, 2), 16),
				Convert.ToInt32(hash.Substring(4, 2), 16)
			};

			return new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f, alpha);
		}
	}
}
