/*
 * Displays and animates a user's avatar. The Refresh overloads and the random creators all end in
 * Spawn, which checks the per-character runtime, decides whether the character is new and hands
 * the item set to a lazily built spawner. NotifyCharacterLoaded and NotifySpawnComplete rebuild
 * points of interest, the neck baseline and animation state, then raise the matching public
 * events. The play methods build gesture, stance and emotion mixes for the animation component and
 * mostly do nothing until isValid is true. Update turns the spawned object through a rotator, and
 * particle effects are spawned next to the player and destroyed once they finish.
 */
using System;
using System.Collections;
using System.Linq;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Cheers;
using Components.Async.Tasks;
using Components.Attributes;
using Components.DataCenter;
using Components.GamePropsStore.Scripts.Ctrler;
using Components.HonorLevel;
using Components.Prop.View;
using Components.User;
using Components.UserStoreInfo;
using UnityEngine;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Components.Avatar
{
	public class AvatarPlayer : MonoBehaviour
	{
		/// <summary>
		/// Runtime shared per character through AvatarRuntimeManager; together with the spawned
		/// object it decides isValid and character.
		/// </summary>
		AvatarRuntime _runtime;
		/// <summary>
		/// Built on first access and kept for the life of this component, so Clear destroys the
		/// spawned avatar through it without discarding it.
		/// </summary>
		AvatarSpawner spawner
		{
			get { return _spn ?? (_spn = new AvatarSpawner(this)); }
		}

		public GameObject avatar { get { return spawner.avatarGo; } }

		public AvatarCharacter character
		{
			// Reports Unknown until Spawn has stored a runtime.
			get { return _runtime == null ? AvatarCharacter.Unknown : _runtime.character; }
		}

		public bool isValid
		{
			// True only when an avatar object exists and a runtime with a known character is
			// stored; most play methods return early otherwise.
			get { return avatar != null && _runtime != null && _runtime.character != AvatarCharacter.Unknown; }
		}

		/// <summary>
		/// Set in Spawn to a new AvatarItemSet built from the set passed in, not the caller's
		/// instance.
		/// </summary>
		public AvatarItemSet itemSet { get; private set; }

		AvatarItemSet _itemSet;
		AvatarSpawner _spn;

		AvatarPoi _poi;

		public AvatarPoi poi
		{
			// Falls back to AvatarPoi.Empty until NotifyCharacterLoaded loads real points, so
			// indexing poi needs no null check.
			get { return _poi ?? AvatarPoi.Empty; }
		}

		AvatarAnimation _anim;

		public AvatarAnimation anim
		{
			get
			{
				// Looked up on every access and added when missing, so even Clear can attach an
				// AvatarAnimation component.
				_anim = GetComponent<AvatarAnimation>();
				if (_anim == null)
					_anim = gameObject.AddComponent<AvatarAnimation>();

				return _anim;
			}
		}

		[ContextMenu("Clear")]
		[ClickMe]
		public void Clear()
		{
			// Items are cleared and sequences stopped before the spawner destroys the object they
			// belong to.
			if (_itemSet != null)
				_itemSet.Clear();
			if (anim != null)
				anim.StopPlayingSequence();

			spawner.Destroy();
		}

		[SerializeField, AllowNone] HaloMultiView halos;
		[SerializeField, AllowNone] AvatarHonorLevelView honorLevel;
		[SerializeField, AllowNone] Transform _winTrailFxPrefab;

		/// <summary>
		/// A reward with no halo seeds previews the avatar with the reward applied. Otherwise the
		/// user's current avatar is shown with halos, and the honor level view is updated on both
		/// paths.
		/// </summary>
		public void Refresh(UserPropInfo info, PropertyReward appendedReward = null)
		{
			// First halo seed of the reward, or null when there is no reward or it has no halos;
			// only the normal branch passes it on to the halo list.
			UserHaloItemSeed tempHalo = appendedReward == null
				? null
				: appendedReward.GetHaloSeeds().FirstOrDefault();

			if (appendedReward != null && tempHalo == null)
			{
				// Clone the mini-avatar from the newly unlocked one. 这个条件很诡异……psd 078
				var name = info.userName;
				var userGender = info.SafeGender();
				var userSex = userGender.ToSex();

				gameObject.SetActive(true);

				AvatarItemSet newAvatar = null;
				// When the reward's gender and avatar items both match the user's gender, the
				// preview starts from the user's own item set; otherwise it starts from the
				// default set of the other sex.
				if (appendedReward.IsGenderRewardMatchGender(userGender) &&
					appendedReward.IsAvatarRewardMatchGender(userGender))
				{
					newAvatar = info.GetAvatarItemSet(App.database);
				}
				else
				{
					// Anything but female becomes female, so an unknown sex previews the female
					// character; female becomes male.
					userSex = userSex == TSex.sxFemale ? TSex.sxMale : TSex.sxFemale;
					newAvatar = AvatarItemSet.MakeDefault(AvatarRuntimeManager.Load(AvatarRuntime.GetCharacterBySex(userSex)));
				}

				// Keeps only avatar-type seeds and wraps each as a UserItem stamped with the
				// current time. The LINQ query is deferred until UpdateAvatarUsingStoreData
				// enumerates it.
				var updatedItems = appendedReward.GetSafeItemSeeds().Where(seed => seed.Type.IsAvatarItem()).Select(seed => new UserItem
				{
					Seed = seed,
					CreatedMs = EpochTime.ToEpochTime(DateTime.Now)
				});

				// The predicate accepts every item, so all reward avatar items are applied to
				// newAvatar.
				AvatarHelper.UpdateAvatarUsingStoreData(userSex, ref newAvatar, updatedItems, x => true);
				// Uses userSex, which may have been switched above, so the spawned character
				// matches the set being shown.
				Refresh(userSex, newAvatar);
			}
			else
			{
				var sex = info.GetSex();
				var avatarItemSet = info.GetAvatarItemSet(App.database);

				Refresh(sex, avatarItemSet);

				// ASSUMPTION: Halo only appears in normal display of avatar
				if (halos != null)
					halos.UpdateHalos(
						HaloController.BuildHaloListModel(info, App.database.NowUserScene, tempHalo),
						poi[AvatarPoi.Interest.WaistSpine], true);
			}

			if (honorLevel != null)
				honorLevel.UpdateView(HonorLevelController.GetHonorLevelModel(info), poi[AvatarPoi.Interest.WaistSpine]);
		}

		public void Refresh(TSex sex, AvatarItemSet itemSet, bool isAutoFillEmpty = true)
		{
			Refresh(AvatarRuntime.GetCharacterBySex(sex), itemSet, isAutoFillEmpty);
		}

		public void Refresh(AvatarCharacter chr, AvatarItemSet itemSet, bool isAutoFillEmpty = true)
		{
			Spawn(AvatarRuntimeManager.Load(chr), itemSet, isAutoFillEmpty);
		}

		/// <summary>
		/// A null runtime or an Unknown character logs an error and clears the player instead of
		/// spawning.
		/// </summary>
		void Spawn(AvatarRuntime runtime, AvatarItemSet itemSet, bool isAutoFillEmpty)
		{
			if (runtime == null)
			{
				PrettyLog.Error("An avatar runtime is required for spawning.");
				Clear();
				return;
			}

			if (runtime.character == AvatarCharacter.Unknown)
			{
				PrettyLog.Error("Avatar failed to spawn: Unknown avatar character.");
				Clear();
				return;
			}

			// Computed before _runtime is replaced, so it compares against the previous character.
			// Example: a valid female avatar refreshed as female gives false and the spawner
			// reuses it; a switch to male gives true.
			var isCreating = !isValid || runtime.character != character;
			_runtime = runtime;
			this.itemSet = new AvatarItemSet(itemSet);

			// The spawner receives the caller's itemSet, while the property holds the new set
			// built from it.
			spawner.Spawn(_runtime, itemSet, isAutoFillEmpty, isCreating);
		}

		[ContextMenu("Create Random (Random Sex)")]
		[ClickMe]
		public void CreateRandomAnySex()
		{
			// The integer overload excludes the upper bound, so this yields 0 or 1, one half
			// chance for each sex.
			CreateRandomBySex(UnityEngine.Random.Range(0, 2) == 0 ? TSex.sxFemale : TSex.sxMale);
		}

		[ContextMenu("Create Random Female")]
		[ClickMe]
		public void CreateRandomFemale()
		{
			CreateRandomByCharacter(AvatarCharacter.femaleGeneric);
		}

		[ContextMenu("Create Random Male")]
		[ClickMe]
		public void CreateRandomMale()
		{
			CreateRandomByCharacter(AvatarCharacter.maleGeneric);
		}

		public void CreateRandomBySex(TSex sex)
		{
			CreateRandomByCharacter(AvatarRuntime.GetCharacterBySex(sex));
		}

		public void CreateRandomByCharacter(AvatarCharacter chr)
		{
			var rnt = AvatarRuntimeManager.Load(chr);
			// The random set is drawn from the same runtime that is spawned, so its items belong
			// to that character.
			Spawn(rnt, AvatarItemSet.MakeRandom(rnt), true);
		}

		public void Init(bool needIdle)
		{
			// Plays a standing idle mix, passing true as the second argument to anim.Play.
			anim.Play(AvatarAnimMix.Make(AvatarGesture.Idle, AvatarStance.StandUp), true);
		}
		void Update()
		{
			// The rotator only runs on a valid avatar and turns the spawned object's transform,
			// not this component's.
			if (isValid)
				rotator.Update(avatar.transform, Time.deltaTime);
		}

		void LateUpdate()
		{
		}

		public void PlayIdle()
		{
			anim.Play(AvatarAnimMix.Make(AvatarGesture.Idle), true);
		}

		/// <summary>
		/// Plays a victory with a laugh, then idle in the same stance; returns the sequence, or
		/// null when not valid. An epic win also adds a trail effect at the left index fingertip.
		/// </summary>
		public AvatarAnimation.PlaySequence PlayGeneralVictory(bool isSitDown = true, bool isEpic = false)
		{
			if (!isValid) return null;

			Transform winFx = null;
			if (isEpic && _winTrailFxPrefab != null)
			{
				winFx = Instantiate(_winTrailFxPrefab);
				if (!poi.Attach(AvatarPoi.Interest.IndexFingerTipL, winFx))
				{
					// When the trail can't be attached it is destroyed at once, not at the end of
					// the frame, and the mix callbacks see null.
					DestroyImmediate(winFx.gameObject);
					winFx = null;
				}
				else
				{
					// Kept hidden until the victory mix starts; OnStart shows it and OnKill
					// destroys it.
					winFx.gameObject.SetActive(false); // 在动画开头opa动画里打开……
				}
			}

			// Stance stays null unless sitting, and the same value is reused for the idle that
			// follows.
			AvatarStance? stance = null;
			if (isSitDown) stance = AvatarStance.SitDown;

			var a = anim.Play(
					AvatarAnimMix.Make(AvatarGesture.Victory, stance, AvatarEmotion.Laugh, isEpic ? "epic" : null)
						.OnStart(() => { if (winFx != null) winFx.gameObject.SetActive(true); })
						.OnKill(_ => { if (winFx != null) Destroy(winFx.gameObject); }),
					true
				)
				.Next(
					AvatarAnimMix.Make(AvatarGesture.Idle, stance)
				);

			return a;
		}

		public AvatarAnimation.PlaySequence PlayGeneralDefeat(bool isSitDown = true)
		{
			if (!isValid) return null;

			AvatarStance? stance = null;
			if (isSitDown) stance = AvatarStance.SitDown;

			var a = anim
				.Play(
					AvatarAnimMix.Make(AvatarGesture.Defeat, stance, AvatarEmotion.Cry),
					true
				)
				.Next(
					AvatarAnimMix.Make(AvatarGesture.Idle, stance)
				);

			return a;
		}

		public void PlayGeneralSittingIdle()
		{
			if (!isValid) return;

			anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Idle, AvatarStance.SitDown),
				true
			);
		}

		/// <summary>
		/// Does nothing unless isEpic is true; plays one victory gesture with the optional trail
		/// and no follow-up idle.
		/// </summary>
		public void PlayVictory(bool isEpic = false)
		{
			if (!isEpic) return;

			if (!isValid) return;
			Transform winFx = null;
			if (isEpic && _winTrailFxPrefab != null)
			{
				winFx = Instantiate(_winTrailFxPrefab);
				if (!poi.Attach(AvatarPoi.Interest.IndexFingerTipL, winFx))
				{
					DestroyImmediate(winFx.gameObject);
					winFx = null;
				}
				else
				{
					winFx.gameObject.SetActive(false); // 在动画开头opa动画里打开……
				}
			}

			anim.Play(
			AvatarAnimMix.Make(AvatarGesture.Victory)
				.OnStart(() => { if (winFx != null) winFx.gameObject.SetActive(true); })
				.OnKill(_ => { if (winFx != null) Destroy(winFx.gameObject); }),
			true);
		}

		public void PlayDefeat()
		{
			if (!isValid) return;

			anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Defeat, null, AvatarEmotion.Cry),
				true
			);
		}

		public AvatarAnimation.PlaySequence PlayDraw()
		{
			if (!isValid) return null;

			return anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Waiting, AvatarStance.SitDown, AvatarEmotion.Angry),
				true);
		}

		public void SetBlendSharpWeight(int index, float value)
		{
			// Needs a SkinnedMeshRenderer on the spawned root object itself.
			spawner.avatarGo.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(index, value);
		}

		AvatarRotator _rtr;
		public AvatarRotator.Settings rotateSettings;
		AvatarRotator rotator
		{
			// Created on first access with the Settings instance held in rotateSettings at that
			// moment; edits to that instance's fields still apply, but assigning a new instance
			// later has no effect on the rotator.
			get { return _rtr ?? (_rtr = new AvatarRotator(rotateSettings)); }
		}

		public bool isAutoRotating
		{
			get { return rotator.isAutoRotating; }
			// Turning auto rotation off also resets its accumulated angles.
			set { rotator.SetAuto(value); }
		}

		public Transform neck
		{
			get
			{
				if (poi == null)
					return null;
				return poi[AvatarPoi.Interest.Neck];
			}
		}

		Transform _lookingTarget;
		Quaternion? _tweeningNeckRot;
		Coroutine _cWaitToStopLooking;

		public float neckTurnSpeed = 5;
		/// <summary>
		/// Neck local rotation captured by ResetNeckRot when a character loads; look rotations are
		/// built on top of it.
		/// </summary>
		Quaternion _origNeckRot;

		void ResetNeckRot()
		{
			_origNeckRot = neck != null
				? neck.localRotation
				: Quaternion.identity;
		}

		/// <summary>
		/// Replaces the look target and cancels any pending automatic stop. A positive duration
		/// with a non-null target schedules LookAt(null) after that many seconds; the default of -1
		/// keeps looking until it is called again.
		/// </summary>
		public void LookAt(Transform target, float duration = -1)
		{
			if (poi == null)
				return;

			var n = poi[AvatarPoi.Interest.Neck];

			_lookingTarget = target;
			if (_cWaitToStopLooking != null)
			{
				StopCoroutine(_cWaitToStopLooking);
				_cWaitToStopLooking = null;
			}

			if (target != null && duration > 0)
				_cWaitToStopLooking = StartCoroutine(GameBase.EngineImport.PureCoroutine.Delay(() => LookAt(null), duration));
		}

		/// <summary>
		/// Eases the neck toward the baseline pose turned by the look offset, starting from the
		/// last tweened rotation when one is pending. Within 0.001 degrees of the current rotation
		/// the pending tween is dropped.
		/// </summary>
		void UpdateNeckRotation()
		{
			if (neck == null)
				return;

			Transform myNeck = neck;
			Quaternion lookingAtRot = Quaternion.identity;
			Quaternion neckRot = myNeck.rotation;

			if (_lookingTarget)
			{
				var dir = (_lookingTarget.position - myNeck.position).normalized;
				// The offset turns the avatar's forward axis onto the direction from neck to
				// target.
				lookingAtRot = Quaternion.FromToRotation(transform.forward, dir);
			}

			if (_tweeningNeckRot.HasValue)
				neckRot = _tweeningNeckRot.Value;

			var pRot = myNeck.parent != null ? myNeck.parent.rotation : Quaternion.identity;
			// Parent world rotation times the baseline local rotation gives the neck's rest
			// rotation in world space.
			var targetRot = lookingAtRot * pRot * _origNeckRot;

			// Example: neckTurnSpeed 5 at 0.02 s per frame gives t = 0.1, so each frame covers a
			// tenth of the remaining turn.
			targetRot = Quaternion.Slerp(neckRot, targetRot, neckTurnSpeed * Time.deltaTime);

			if (Quaternion.Angle(targetRot, myNeck.rotation) < 0.001f)
				_tweeningNeckRot = null;
			else
				_tweeningNeckRot = targetRot;

			myNeck.rotation = targetRot;
		}

		/// <summary>
		/// Instantiates the effect under this object's parent or at its pose, copying its layer so
		/// the same cameras render it. Nothing is spawned for a null prefab or an invalid avatar.
		/// </summary>
		public void PlayAvatarFx(ParticleSystem fxPrefab, bool asChild)
		{
			if (fxPrefab == null || !isValid)
				return;

			var parent = transform.parent;
			ParticleSystem fx;
			if (asChild)
			{
				fx = Instantiate(fxPrefab, parent, false);
			}
			else
			{
				fx = Instantiate(fxPrefab, parent.transform.position, parent.transform.rotation);
			}
			fx.gameObject.SetLayerRecursively(parent.gameObject.layer);

			StartCoroutine(PlayFx(fx));
		}

		IEnumerator PlayFx(ParticleSystem ps)
		{
			// The first Play happens one frame after instantiation.
			yield return null;
			ps.Play();
			// Polls every frame and destroys the effect once no particles remain.
			while (ps.IsAlive())
				yield return null;
			Destroy(ps.gameObject);
		}

		public void NotifyCharacterLoaded(GameObject characterObj, AvatarCharacter genderType)
		{
			// Points are loaded for the stored runtime's character, not the genderType argument.
			_poi = AvatarPoi.Load(character, this);
			// Must follow the poi load, because the neck is read through poi.
			ResetNeckRot();
			anim.OnCharacterChanged();

			if (OnCharacterLoaded != null)
				OnCharacterLoaded.Invoke(this, characterObj, genderType);
		}

		/// <summary>
		/// Notify avatar have completed spawning
		/// Please handle all spawn-sensitive facilities construction and initialization here
		/// </summary>
		public void NotifySpawnComplete(GameObject characterObj, AvatarCharacter genderType)
		{
			anim.OnAvatarSpawned(this);

			if (OnSpawnComplete != null)
				OnSpawnComplete.Invoke(this, characterObj, genderType);
		}

		/// <summary>
		/// Both events pass the player, the loaded object and the character.
		/// </summary>
		public AvatarPlayerEvent OnCharacterLoaded;
		public AvatarPlayerEvent OnSpawnComplete;

		[ClickMe]
		void TestEpicVictory()
		{
			PlayGeneralVictory(true, false);
		}

		[ClickMe]
		void TestNormalVictory()
		{
			PlayGeneralVictory(false, false);
		}

		[ClickMe]
		void TestSitDownDefeat()
		{
			anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Defeat, AvatarStance.SitDown),
				true
			);
		}

		[ClickMe]
		void TestSitDownVictoryThenStandup()
		{
			anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Victory, AvatarStance.SitDown),
				true
			).Next(
				AvatarAnimMix.Make(null, AvatarStance.StandUp)
			)
			.Next(
				AvatarAnimMix.Make(AvatarGesture.Victory)
			);
		}

		[ClickMe]
		void TestSequenceCoroutine()
		{
			StartCoroutine(TestSeqLifeCo());
		}

		/// <summary>
		/// Test coroutine that logs the callbacks of a two-step sequence, plays a gesture without
		/// stopping it, waits for completion, then starts another sequence and three seconds later
		/// a victory gesture.
		/// </summary>
		IEnumerator TestSeqLifeCo()
		{
			var waits = anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Play)
					.OnComplete(() => Debug.Log("完成第一个动作")),
				true
			).Next(
				AvatarAnimMix.Make(AvatarGesture.Defeat)
					.OnStart(() => Debug.Log("开始第二个动作"))
					.OnComplete(() => Debug.Log("完成第二个动作"))
					.OnKill(_ => Debug.Log("第二个动作被杀"))
			).OnComplete(() => Debug.Log("完成第一组"))
			.OnComplete(() => Debug.Log("第一组被杀"))
			.WaitForCompletion();

			anim.PlayGesture(AvatarGesture.Victory, stopPlayingSequence: false);

			yield return waits;

			anim.Play(
				AvatarAnimMix.Make(AvatarGesture.Waiting, AvatarStance.StandUp)
					.OnComplete(() => Debug.Log("第四个动作完成"))
					.OnKill(_ => Debug.Log("第四个动作被杀")),
				true
			).Next(
				AvatarAnimMix.Make(AvatarGesture.Idle)
					.OnStart(() => Debug.Log("开始第五个动作"))
					.OnComplete(() => Debug.Log("第五个动作完成"))
					.OnKill(_ => Debug.Log("第五个动作被杀"))
			);

			yield return new WaitForSeconds(3);

			anim.PlayGesture(AvatarGesture.Victory);
		}

		[ClickMe]
		public void PlayTrashTalk()
		{
			// Only toggles a flag on the animation component; StopTrashTalk clears it.
			anim.SetIsPlayTrashTalk(true);
		}

		[ClickMe]
		public void StopTrashTalk()
		{
			anim.SetIsPlayTrashTalk(false);
		}
	}
}
