/*
 * Arranges the active, non-ignored children of a RectTransform on a circle or arc around an anchor
 * chosen by childAlignment. In Unity's layout pass, CalculateLayoutInput* runs first and rebuilds
 * the cached child list, and SetLayout* then places the children. CalculateRadial reads only that
 * cached list, so after hierarchy changes a manual Layout call needs RefreshChildren first. Each
 * child is moved by rewriting its pivot rather than its position, and its anchors, pivot, position
 * and scale are marked as driven through the tracker. With AutoLayout off, placement happens only
 * on OnEnable, Layout or a ChildScale change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using GameBase;

namespace Components.Layout {
	[AddComponentMenu("Layout/Radial Layout")]
	public class RadialLayout : LayoutGroup {

		public enum SymmetryType 
		{
			Right,
			Top,
			Left,
			Bottom,
			None
		}

		/// <summary>
		/// Radius of the circle in the parent's local units, measured from the anchor to each
		/// child's centre before scaling.
		/// </summary>
		public float fDistance;
		[Range(0f, 360f)]
		[SerializeField] private float StartAngle;

		[Tooltip("是否自动布局。关闭后需要主动调用刷新接口才能刷新布局。")]
		[SerializeField] private bool AutoLayout = true;

		/// <summary>
		/// Span of the arc the children share; it is split into childCount + 1 equal steps.
		/// </summary>
		[SerializeField] private float MaxUsingAngle = 360f;

		/// <summary>
		/// None puts the first child at StartAngle; any other value centres the arc on that side
		/// (Right 0°, Top 90°, Left 180°, Bottom 270°).
		/// </summary>
		public SymmetryType Symmetry;

		[Range(0f, 2f)]
		[SerializeField] private float m_childScale = 1f;

		private List<RectTransform> m_trackChildren = new List<RectTransform>();

		protected override void OnEnable () {
			base.OnEnable ();

			RefreshChildren ();
			CalculateRadial ();
		}



		public override void SetLayoutHorizontal()
		{
			if (AutoLayout) {
				CalculateRadial ();
			}
		}


		public override void SetLayoutVertical()
		{
			if (AutoLayout) {
				CalculateRadial ();
			}
		}


		public override  void CalculateLayoutInputVertical ()
		{
			RefreshChildren ();
		}

		public override void CalculateLayoutInputHorizontal () {
			RefreshChildren ();
		}


		public float ChildScale {
			get {
				return m_childScale;
			}
			set {
				m_childScale = value;
				CalculateRadial ();
			}
		}

		public void Layout() {
			CalculateRadial ();
		}

        /// <summary>
        /// When set, it receives each child's index, transform and target scale, and localScale is
        /// not assigned directly.
        /// </summary>
        public Action<int, Transform, Vector3> SetScaleHandler;

        private void SetScale(int index, Transform tf, Vector3 scale)
        {
            if(SetScaleHandler != null)
            {
                SetScaleHandler(index, tf, scale);
            }
            else
            {
                tf.localScale = scale;
            }
        }

        private void CalculateRadial() {
			List< RectTransform > children = getTrackChildren ();
			int childCount = children.Count;
			// Releases the previous pass's driven properties before they are re-added for the
			// current children; with no children the method returns and nothing stays driven.
			m_Tracker.Clear ();

			if (childCount == 0)
				return;
			
			//子节点的扇形角度
			float offsetAngle = MaxUsingAngle / (childCount + 1);
			//扇形起始位置，由于扇形有偏移角度，所以扇形起始位置需要计算
			float startAngle = calcStartAngle (Symmetry, offsetAngle);

			// Example: three children, MaxUsingAngle 360 and Symmetry Top give a step of 90 and a
			// start of 90 - 180 + 90 = 0, so the children sit at 0°, 90° and 180°, mirrored about
			// the top.
			for (int i = 0; i < childCount; i++) {
				RectTransform child = children [i];

				float currentAngle = startAngle + offsetAngle * i;

				m_Tracker.Add (this, child, 
					DrivenTransformProperties.Anchors |
					DrivenTransformProperties.AnchoredPositionY |
					DrivenTransformProperties.AnchoredPositionX |
					DrivenTransformProperties.Scale |
					DrivenTransformProperties.Pivot);

				Vector3 childPosition = new Vector3 (Mathf.Cos (currentAngle * Mathf.Deg2Rad), Mathf.Sin (currentAngle * Mathf.Deg2Rad), 0) * fDistance;

				Vector2 v2Pivot = getBasePivot ();

				// The anchors coincide, so sizeDelta is the child's size. A pivot of 0.5 -
				// dx/width puts the rect's centre dx away from the anchor. Scale is applied about
				// the pivot, so ChildScale also scales that distance.
				Vector2 v2Pos = new Vector2 (0.5f - childPosition.x / child.sizeDelta.x, 0.5f - childPosition.y / child.sizeDelta.y);

				child.pivot = v2Pos;
				child.anchoredPosition = Vector2.zero;
				child.anchorMin = child.anchorMax = v2Pivot;

				SetScale (i, child, Vector3.one * ChildScale);


			}

		}



		private float calcStartAngle(SymmetryType symmetry, float offsetAngle) {
			if (symmetry == SymmetryType.None) {
				return StartAngle; 
			} else {
				float center = 0;
				switch (symmetry) {
				case SymmetryType.Right:
					center = 0;
					break;
				case SymmetryType.Top:
					center = 90;
					break;
				case SymmetryType.Left:
					center = 180;
					break;
				case SymmetryType.Bottom:
					center = 270;
					break;
				default:
					break;
				}
				// Steps back half the arc from the side's centre, then one step in, so the
				// children take the inner points of the arc. Example: Right with a 180° arc and
				// three children gives -90 + 45 = -45°, then 0° and 45°.
				return center - MaxUsingAngle / 2f + offsetAngle;

			}
		}

		private Vector2 getBasePivot() {
			// childAlignment values 0 to 8 run row by row from the upper left. MiddleCenter (4)
			// gives col 1, row 1 and an anchor of (0.5, 0.5); LowerRight (8) gives (1, 0).
			int alignment = (int)childAlignment;
			//定位九宫中的0～8
			int col = alignment % 3;
			int row = alignment / 3;

			Vector2 v2Pivot = new Vector2 (col * 0.5f, 1 - row * 0.5f);

			return v2Pivot;
		}



		//获取布局子节点
		private List< RectTransform >  getTrackChildren() {
			return m_trackChildren;
		}

		/// <summary>
		/// 刷新子节点
		/// </summary>
		public void RefreshChildren() {
			m_trackChildren.Clear ();

			for (int i = 0; i < rectTransform.transform.childCount; i++) {
				RectTransform childRect = rectTransform.GetChild (i) as RectTransform;

				// Inactive children, and children whose ILayoutIgnorer reports ignoreLayout, are
				// left out and keep their own transforms.
				if (childRect == null || !childRect.gameObject.activeInHierarchy)
					continue;

				ILayoutIgnorer ignorer = childRect.GetComponent<ILayoutIgnorer> ();

				if (ignorer == null || !ignorer.ignoreLayout) {
					m_trackChildren.Add (childRect);
				}
			}
		}



	}
}
