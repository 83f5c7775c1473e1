/*
 * Turns callback-style updates into tasks: UpdateView waits until the subclass calls onComplete.
 */
using GameBase;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using GameBase.LevelLoad;
using System;
using GameBase.Net.Protocols.Msg;
using ViewComponents.Async;

namespace Components
{
	public abstract class ModelingViewObservable<T> : ModelingView<T>
	{
		public abstract void UpdateModel(T model, Action onComplete);

		public override async Task UpdateView(T model)
		{
			SimpleActionAwaiter waitingObj = new SimpleActionAwaiter();
			UpdateModel(model, () =>
			{
				try
				{
					waitingObj.Complete(null);
				}
				catch (Exception e)
				{
					waitingObj.Complete(e);
				}
			});
			await waitingObj;
		}

		/// <summary>
		/// This is async void, so callers cannot await it.
		/// </summary>
		public async void UpdateModel(T model)
		{
			await UpdateView(model);
		}
    }
}
