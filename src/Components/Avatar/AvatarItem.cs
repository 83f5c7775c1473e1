/*
 * Describes one worn avatar item by character, mesh id, material id, category and remaining time,
 * and converts it to and from a slash-joined character/mesh/material key. Parse starts from a
 * cleared item, reads the category and then the combine key, so any field not supplied keeps its
 * cleared value. Equality comes in two strengths: IsSameLook compares only character, mesh and
 * material, while == also requires equal remainTime.
 */
using System;
using GameBase;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Components.Avatar
{
	public struct AvatarItem
	{
		#region Define

		private const string KEY_DELIMITER = "/";

		#endregion

		#region Field

		public AvatarCharacter character;
		public string meshId;
		public string matId;
		public AvatarCategory category;
		public long remainTime;

		#endregion

		#region Method

		public static AvatarItem GetEmpty()
		{
			AvatarItem item = default(AvatarItem);
			item.Clear();
			return item;
		}

		public bool GetIsEmpty()
		{
			return string.IsNullOrEmpty(this.meshId);
		}

		/// <summary>
		/// 세 개의 ID 값을 연결하여 반환
		/// </summary>
		public string GetCombineId()
		{
			// An item with no mesh id yields an empty key, even if its character or material is
			// set.
			return this.GetIsEmpty() ? string.Empty :
				   string.Join(KEY_DELIMITER, new string[] { this.character.ToString(), this.meshId, this.matId });
		}

		public AvatarItem(AvatarItem copySrc)
		{
			this.character = copySrc.character;
			this.meshId = copySrc.meshId;
			this.matId = copySrc.matId;
			this.category = copySrc.category;
			this.remainTime = copySrc.remainTime;
		}

		public void Clear()
		{
			this.character = AvatarCharacter.Unknown;
			this.meshId = "";
			this.matId = "";
			this.category = AvatarCategory.Unknown;
			// Cleared items use -1 for remainTime, which is also the default in Parse.
			this.remainTime = -1L;
		}

		public static AvatarItem Parse(string categoryId, string combineKey, long remainTime = -1L)
		{
			AvatarItem item = default(AvatarItem);
			item.Clear();

			item.category = AvatarUtils.ParseCategoryById(categoryId);
			ParseCombineKey(combineKey, ref item);

			item.remainTime = remainTime;

			return item;
		}

		public static void ParseCombineKey(string combineKey, ref AvatarItem item)
		{
			if (string.IsNullOrEmpty(combineKey))
			{
				return;
			}

			var keys = combineKey.Split(new string[] { AvatarItem.KEY_DELIMITER }, StringSplitOptions.None);
			// Exactly three parts are required. For example, "a/b/c/d" gives four, so the error is
			// logged and item keeps the values it already had.
			if (keys != null && keys.Length == 3)
			{
				item.character = AvatarUtils.ParseCharacterById(keys[0]);
				item.meshId = keys[1];
				item.matId = keys[2];
			}
			else
			{
				string reason = keys == null ? "null combine key array" :
								string.Format("invalid combine key: {0}", SysImport.printArray(keys, ","));
				PrettyLog.Error("Failed to parse avatar item: {0}", reason);
			}
		}

		/// <summary>
		/// 캐릭터, 메시 아이디와 매테리얼 아이디가 같으면 같은 외모로 판단.
		/// </summary>
		public static bool IsSameLook(AvatarItem x, AvatarItem y)
		{
			// Ids compare case-insensitively, so mesh ids hair_4 and HAIR_4 count as the same
			// look.
			return x.character == y.character &&
				   string.Equals(x.meshId, y.meshId, StringComparison.OrdinalIgnoreCase) &&
				   string.Equals(x.matId, y.matId, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}

			return (AvatarItem)obj == this;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(AvatarItem x, AvatarItem y)
		{
			// Two items with the same look but different remainTime, such as 100 and -1, are
			// unequal here.
			return IsSameLook(x, y) && x.remainTime == y.remainTime &&
				   string.Equals(x.GetCombineId(), y.GetCombineId(), StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator !=(AvatarItem x, AvatarItem y)
		{
			return !(x == y);
		}

		#endregion		
	}
}
