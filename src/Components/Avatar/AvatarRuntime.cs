/*
 * Keeps one AvatarRuntime per character. The manager creates a runtime on the first Load and
 * returns that same instance afterward until Clear empties the cache. Each runtime loads prefabs,
 * skin binding, materials and animation config at construction. GetCharacterBySex maps sex to a
 * character, and GetAllItems lists every mesh and material pair for a category.
 */
using System.Collections.Generic;
using System.Linq;
using GameBase;
using UnityEngine;

namespace Components.Avatar
{
	public static class AvatarRuntimeManager
	{
		static Dictionary<AvatarCharacter, AvatarRuntime> _runtimes = new Dictionary<AvatarCharacter, AvatarRuntime>();

		public static AvatarRuntime Load(AvatarCharacter chr)
		{
			// Cached runtimes are shared, so every player showing the same character gets the same
			// instance.
			if (_runtimes.ContainsKey(chr))
				return _runtimes[chr];

			var neu = new AvatarRuntime(chr);
			_runtimes[chr] = neu;
			return neu;
		}

		public static AvatarRuntime Load(TSex sex)
		{
			return Load(AvatarRuntime.GetCharacterBySex(sex));
		}

		public static void Clear()
		{
			// Later loads build fresh runtimes; instances already handed out are unchanged.
			_runtimes.Clear();
		}
	}

	public class AvatarRuntime
	{
		public AvatarCharacter character { get; private set; }
		public AvatarPrefabs prefabs { get; private set; }
		public AvatarSkinBinding SkinBinding { get; private set; }
		public AvatarAnimationConfig anims { get; private set; }
		public MaterialManifest materials { get; private set; }

		public AvatarRuntime(AvatarCharacter character)
		{
			this.character = character;

			var chr = character.ToString();

			// Prefabs, skin binding and animation config are looked up by the character's enum
			// name; materials take the enum value.
			this.prefabs = AvatarPrefabs.Load(chr);
			this.SkinBinding = AvatarSkinBinding.Load(chr);
			this.materials = MaterialManifest.Load(character);
			this.anims = AvatarAnimationConfig.Load(chr);
		}

		/// <summary>
		/// An unknown sex uses the female character.
		/// </summary>
		static readonly Dictionary<TSex, AvatarCharacter> mapSex2Character =
			new Dictionary<TSex, AvatarCharacter>()
			{
				{ TSex.sxFemale, AvatarCharacter.femaleGeneric },
				{ TSex.sxMale, AvatarCharacter.maleGeneric },
				{ TSex.sxUnknown, AvatarCharacter.femaleGeneric }
			};

		public static AvatarCharacter GetCharacterBySex(TSex sex)
		{
			AvatarCharacter result;
			// A sex missing from the map yields Unknown, which Spawn rejects.
			if (mapSex2Character.TryGetValue(sex, out result) == false)
				return AvatarCharacter.Unknown;
			return result;
		}

		public List<AvatarItem> GetAllItems(AvatarCategory category)
		{
			// One item per mesh and material pair. Example: two meshes with three materials each
			// give six items, in mesh order.
			var meshIds = prefabs.GetPoolByCategory(category).prefabs.Select(prefab => prefab.name);
			var allItems = new List<AvatarItem>();
			foreach (var meshId in meshIds)
			{
				var matIds = materials.GetMeshMaterial(meshId);
				foreach (var matId in matIds)
				{
					var item = AvatarItem.GetEmpty();
					item.character = character;
					item.category = category;
					item.meshId = meshId;
					item.matId = matId;

					allItems.Add(item);
				}
			}

			return allItems;
		}
	}
}
