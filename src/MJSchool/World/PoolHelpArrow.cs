/*
 * Bobs an arrow endlessly. At Start it takes the main camera's rotation, then loops moving
 * upDistance along its own up axis and back, each leg taking pokeTime with pokeEase.
 */
using UnityEngine;
using DG.Tweening;

namespace MJSchool.World
{
	public class PoolHelpArrow : MonoBehaviour
	{
		public Ease pokeEase;
		public float upDistance = 0.1f;
		public float pokeTime = 0.5f;

		private void Start()
		{
			transform.rotation = Camera.main.transform.rotation;
			var orig = transform.position;
			var target = orig + transform.up * upDistance;
			DOTween.Sequence()
				.Append(transform.DOMove(target, pokeTime).SetEase(pokeEase))
				.Append(transform.DOMove(orig, pokeTime).SetEase(pokeEase))
				.SetLoops(-1);
		}
	}
}
