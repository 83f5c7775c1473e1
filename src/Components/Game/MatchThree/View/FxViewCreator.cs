using UnityEngine;

namespace Components.Game.MatchThree.View
{
	/// <summary>
	/// 特效生成：spawns the explosion effect of a removed block, destroyed after its show time.
	/// </summary>
	public class FxViewCreator : MonoBehaviour
	{
		[SerializeField] GameObject ExplosionFxPrefab = null!;
		[SerializeField] float ExplosionFxLifeSeconds = 1f;

		public void ShowExplosionFx(Vector3 position)
		{
			if (ExplosionFxPrefab == null)
			{
				return;
			}
			var fx = Instantiate(ExplosionFxPrefab, position, Quaternion.identity, transform);
			Destroy(fx, ExplosionFxLifeSeconds);
		}
	}
}
