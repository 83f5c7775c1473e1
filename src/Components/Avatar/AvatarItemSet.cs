/*
 * Keeps at most one AvatarItem per category and builds whole outfits: defaults by sex or runtime,
 * random picks from the runtime's prefab pools, or a copy with its gaps filled by defaults. A
 * missing category reads back as an empty item through the indexer, and isEmpty treats a set whose
 * entries all lack a mesh id as empty. Equality walks the categories from
 * AvatarUtils.ForeachCategory, requiring the same categories to be present in both sets and
 * comparing their items either fully or by look only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameBase;

namespace Components.Avatar
{
	public class AvatarItemSet
	{
		#region Field

		private Dictionary<AvatarCategory, AvatarItem> _items = new Dictionary<AvatarCategory, AvatarItem>();

		#endregion

		#region Property

		public AvatarItem this[AvatarCategory category]
		{
			get
			{
				AvatarItem item;
				// An absent category yields a fresh empty item instead of throwing.
				return this._items.TryGetValue(category, out item) ? item : AvatarItem.GetEmpty();
			}
		}

		public bool isEmpty
		{
			get
			{
				if (this._items.Count == 0) return true;

				foreach (var item in this._items.Values)
				{
					if (item.GetIsEmpty() == false)
					{
						return false;
					}
				}

				return true;
			}
		}

		#endregion

		#region Constructor

		public AvatarItemSet() : base()
		{
			this.Clear();
		}

		public AvatarItemSet(AvatarItemSet copySrc)
			: this()
		{
			this.CopyFrom(copySrc);
		}

		#endregion

		#region Override Method

		public override int GetHashCode()
		{
			return this._items?.GetHashCode() ?? 0;
		}

		#endregion

		#region Method

		public void SetItem(AvatarItem item)
		{
			// Unknown and COUNT are rejected with an error. A valid category overwrites any item
			// already stored for it.
			if (item.category == AvatarCategory.Unknown || item.category == AvatarCategory.COUNT)
			{
				PrettyLog.Error("Invalid avatar item category: {0}", item.category);
				return;
			}

			this._items[item.category] = item;
		}

		public void Clear()
		{
			this._items.Clear();
		}

		private void CopyFrom(AvatarItemSet src)
		{
			// Uses a new dictionary, so later SetItem calls on either set don't affect the other.
			this._items = new Dictionary<AvatarCategory, AvatarItem>(src._items);
		}

		public AvatarItemSet Copy() { return new AvatarItemSet(this); }

		public bool Equals(object obj, bool sameLookOnly)
		{
			if (ReferenceEquals(this, obj)) { return true; }

			if (obj == null || obj.GetType() != this.GetType())
			{
				return false;
			}
			else
			{
				AvatarItemSet other = (AvatarItemSet)obj;

				foreach (var category in AvatarUtils.ForeachCategory)
				{
					// A category present in only one set makes the sets unequal, even when the
					// item that is present is empty.
					bool thisHasItem = this._items.ContainsKey(category);
					bool otherHasItem = other._items.ContainsKey(category);

					if (thisHasItem != otherHasItem)
					{
						return false;
					}

					if (thisHasItem)
					{
						var thisItem = this._items[category];
						var otherItem = other._items[category];

						// sameLookOnly ignores remainTime; otherwise the full AvatarItem ==
						// comparison applies.
						if ((sameLookOnly && AvatarItem.IsSameLook(thisItem, otherItem) == false) ||
							(sameLookOnly == false && thisItem != otherItem))
						{//one of item is not match
							return false;
						}
					}
				}

				//all items match
				return true;
			}
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj, false);
		}

		public static bool operator ==(AvatarItemSet a, AvatarItemSet b)
		{
			if (ReferenceEquals(a, b)) { return true; }

			// Casting to object keeps these null checks from recursing into this operator.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			return a.Equals(b);
		}

		public static bool operator !=(AvatarItemSet a, AvatarItemSet b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			var result = new StringBuilder();

			foreach (var item in this._items.Values)
			{
				// Empty items are skipped, and every entry ends with a comma, the last one
				// included.
				if (!item.GetIsEmpty())
				{
					result.AppendFormat("{0}={1},", item.category, item.GetCombineId());
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// 아바타 성별, 카테고리별로 기본 Item을 반환
		/// </summary>
		/// <returns>기본 Item</returns>
		public static AvatarItem DefaultCategoryItem(AvatarCategory category, TSex sex)
		{
			var runtime = AvatarRuntimeManager.Load(sex);

			return DefaultCategoryItem(category, runtime);
		}

		/// <summary>
		/// 아바타 성별, 카테고리별로 기본 Item을 반환
		/// </summary>
		/// <returns>기본 Item</returns>
		public static AvatarItem DefaultCategoryItem(AvatarCategory category, AvatarRuntime runtime)
		{
			var item = new AvatarItem();
			// Only maleGeneric counts as male; any other character takes the false branch of each
			// choice below.
			bool isMale = (runtime.character == AvatarCharacter.maleGeneric);

			switch (category)
			{
			case AvatarCategory.Skin:
				item.meshId = "skin_0";
				item.matId = (isMale ? "mat2" : "mat1");
				break;
			case AvatarCategory.Cloth:
				item.meshId = (isMale ? "cloth_6" : "cloth_7");
				item.matId = (isMale ? "mat1" : "mat2");
				break;
			case AvatarCategory.Hair:
				item.meshId = (isMale ? "hair_4" : "hair_2");
				item.matId = "mat1";
				break;
			default:
				// Other categories use the pool's default mesh. When there is no mesh, meshId is
				// empty and the item reads as empty.
				var pool = runtime.prefabs.GetPoolByCategory(category);
				var go = pool.GetDefaultMesh();
				item.meshId = (go == null) ? string.Empty : go.name;
				item.matId = runtime.materials.DefaultMaterialId(item.meshId);
				break;
			}

			// Category and character are set after the switch, so every branch shares them.
			item.category = category;
			item.character = runtime.character;

			return item;
		}

		/// <summary>
		/// 랜덤 아바타 셋을 반환
		/// </summary>
		public static AvatarItemSet MakeRandom(AvatarRuntime runtime)
		{
			var itemSet = new AvatarItemSet();

			foreach (var category in AvatarUtils.ForeachCategory)
			{
				var pool = runtime.prefabs.GetPoolByCategory(category);
				var go = pool.RandomMesh();

				// A category whose pool returns no random mesh is left out of the set entirely.
				if (go == null)
				{
					continue;
				}

				var item = new AvatarItem()
				{
					meshId = go.name,
					category = category,
					matId = runtime.materials.RandomMaterialId(go.name)
				};

				itemSet.SetItem(item);
			}

			return itemSet;
		}

		/// <summary>
		/// 기본 아바타 셋을 반환
		/// </summary>
		public static AvatarItemSet MakeDefault(AvatarRuntime runtime)
		{
			var itemSet = new AvatarItemSet();

			foreach (var category in AvatarUtils.ForeachCategory)
			{
				itemSet.SetItem(DefaultCategoryItem(category, runtime));
			}

			return itemSet;
		}

		/// <summary>
		/// 기본 아바타 셋을 반환
		/// </summary>
		public static AvatarItemSet MakeDefault(TSex sex)
		{
			var itemSet = new AvatarItemSet();

			foreach (var category in AvatarUtils.ForeachCategory)
			{
				itemSet.SetItem(DefaultCategoryItem(category, sex));
			}

			return itemSet;
		}

		/// <summary>
		/// Fill empty element in avatar item set with default item.
		/// </summary>
		/// <param name="sex">target sex</param>
		/// <returns>filled AvatarItemSet</returns>
		public AvatarItemSet FillWithDefault(TSex sex)
		{
			var ret = new AvatarItemSet();
			// Each category takes this set's item when it has a mesh id, and otherwise the default
			// for the sex. This set is left unchanged.
			AvatarUtils.ForeachCategory.ForEach(c =>
												ret.SetItem(this[c].GetIsEmpty() ? DefaultCategoryItem(c, sex) :
															this[c]));

			return ret;
		}

		#endregion

	}
}
