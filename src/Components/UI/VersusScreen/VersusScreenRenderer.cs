/*
 * Editor helper on the versus-screen avatar holder: its ClickMe action gives every avatar of the
 * required RoomPlayerAvatar a random look for a sex value picked as 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Cheers;
using Common;
using Components.Tools;
using ViewUtils;
using Effects;
using Cheers.Tweening;
using Components.Avatar;

namespace Components.UI.VersusScreen
{
	[RequireComponent( typeof( RoomPlayerAvatar))]
	public class VersusScreenRenderer : MonoBehaviour
	{
		public RoomPlayerAvatar Avatars { get { return GetComponent<RoomPlayerAvatar>(); } }

		[ClickMe]
		void CreateRandomAvatars()
		{
			Avatars.Avatars.ForEach( avatar => avatar.CreateRandomBySex(
										(GameBase.TSex)Random.Range( 0, 2)));
		}
	}
}
