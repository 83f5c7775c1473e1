using System.Threading.Tasks;
using UnityEngine;
using ViewComponents.Async;

namespace Components
{
	/// <summary>
	/// A view for one model type whose update reports how long it takes; the publisher waits that
	/// long before the next model.
	/// </summary>
	public abstract class ModelingViewInTime<T> : ModelingView<T>
	{
		[SerializeField]
		protected float _defaultTimeTaken;

		protected abstract void UpdateModel(T model, ref float timeTaken);

		public override async Task UpdateView(T model)
		{
			float timeTaken = UpdateModel(model);
			if (timeTaken > 0.001f)
			{
				await new WaitForSeconds(timeTaken);
			}
		}

		public float UpdateModel(T model)
		{
			float timeTaken = _defaultTimeTaken;
			UpdateModel(model, ref timeTaken);
			return timeTaken;
		}
	}
}
