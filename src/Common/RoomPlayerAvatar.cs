/*
 * Holds one avatar per seat inside a shared object that survives scene loads. The Instance
 * property loads the "PlayersAvatar" prefab from Resources once and keeps it in a static field.
 * GetInstance first looks for an object already in the scene. OnDestroy and Remove clear that
 * field so the next access recreates it. Seat updates and clears raise onAvatarUpdated and
 * onAvatarCleared for listeners.
 */
using System;
using System.Collections.Generic;
using Components.Effect.DynamicUI;
using GameBase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Components.Avatar;
using Nornerio.Bamboo.Prop.Data;

namespace Common
{
	public class RoomPlayerAvatar : MonoBehaviour {

		private static readonly string csRoomPlayerAvatarName = "PlayersAvatar";

		public List<AvatarPlayer> Avatars;

		public UnityEngine.Material[] RenderedMaterials;
		public UnityEngine.Texture[] RenderedTextures;
		public UnityEngine.Camera[] CameraRenders;

		public AvatarSeatEvent onAvatarUpdated;
		public AvatarSeatEvent onAvatarCleared;

		public AvatarPlayer this[TSeatType seatType] {
			// The seat enum value is the list index, so Avatars must be ordered by seat.
			get { return Avatars [(int)seatType]; }
		}
		void Start() {
		}

		static RoomPlayerAvatar m_RoomPlayerAvatar;
		void OnDestroy() {
			m_RoomPlayerAvatar = null;
		}

		public void SetAllPlayerIsActive(bool isActive) {
			for (int iter = 0; iter < Avatars.Count; iter++) {
				SetPlayerIsActive ((TSeatType)iter, isActive);
			}
		}
		public void UpdatePlayerAvatar(TSeatType st, AvatarItemSet itemSet, TSex sex, bool notifyEvents = true, UserPropInfo info = null) {
			if (itemSet == null) {
				return;
            }
            // An empty item set clears the seat instead of drawing it.
            if (itemSet.isEmpty) {
                Clear(st);
                return;
            }
			SetPlayerIsActive(st, true);
			var player = Avatars[(int)st];

			if(info!=null){
				// Prop info, when given, takes priority over the sex and item set.
				player.Refresh(info);
			}else{
				player.Refresh (sex, itemSet, true);
			}
			
			if (notifyEvents) {
				// onAvatarUpdated may already have fired from SetPlayerIsActive, so listeners can
				// receive it twice for one call.
				onAvatarUpdated.Invoke(st, player);
			}
		}
		public void Clear(TSeatType st) {
			var player = Avatars[(int)st];
			player.Clear();
			onAvatarCleared.Invoke(st, player);
		}

		/// <summary>
		/// 获取所有场景共有实例 如果不存在，自动创建
		/// </summary>
		public static RoomPlayerAvatar Instance {
			get {
				if (m_RoomPlayerAvatar == null) {
					// The loaded prefab must carry a RoomPlayerAvatar component.
					var rpa = GameObject.Instantiate (Resources.Load (csRoomPlayerAvatarName) as GameObject);
					GameObject.DontDestroyOnLoad (rpa);
					m_RoomPlayerAvatar = rpa.GetComponent<RoomPlayerAvatar>();
				}
				return m_RoomPlayerAvatar;
			}
		}
		public static RoomPlayerAvatar GetInstance(bool createIfNull = true) {
			if (m_RoomPlayerAvatar == null) {
				// A scene object is preferred; the prefab is loaded only when none is found.
				m_RoomPlayerAvatar = FindObjectOfType<RoomPlayerAvatar> ();
			}

			if (m_RoomPlayerAvatar == null) {
				return Instance;
			}

			return m_RoomPlayerAvatar;
		}
		public static void Remove() {
			if (m_RoomPlayerAvatar != null) {
				Destroy (m_RoomPlayerAvatar.gameObject);
				m_RoomPlayerAvatar = null;
			}
		}

		void SetPlayerIsActive(TSeatType st, bool active) {
			var player = Avatars[(int)st];
			var isActivePrev = player.gameObject.activeSelf;
          
			player.transform.parent.gameObject.SetActive(active);
			// The seat's parent object is toggled, but the check reads the avatar object's own
			// activeSelf. Events fire only when the requested state differs from that flag.
			if (active != isActivePrev) {
				if (active) {
					onAvatarUpdated.Invoke(st, player);
				}
				else {
					onAvatarCleared.Invoke(st, player);
				}
			}
		}

		public void SetCameraActive(bool active, int index = -1)
		{
			// A valid index toggles just that camera; -1 or any out-of-range value toggles all of
			// them.
			if (index >= 0 && index < CameraRenders.Length)
			{
				CameraRenders[index].gameObject.SetActive (active);
				return;
			}

			for (int i = 0; i < CameraRenders.Length; i++)
			{
				CameraRenders[i].gameObject.SetActive (active);
			}
		}
	}

	[Serializable]
	public class AvatarSeatEvent : UnityEngine.Events.UnityEvent<TSeatType, AvatarPlayer>
	{ }

}
