/*
 * A view that accepts two model types and waits after each update for a time that the update may
 * change. UpdateView starts from _defaultTimeTaken and calls the matching abstract UpdateModel. It
 * throws ArgumentException for any other type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GameBase.LowLevel;
using UnityEngine;
using ViewComponents.Async;

namespace Components
{
	public abstract class ModelingViewInTime<T1, T2> : ModelingView
	{
		[SerializeField]
		protected float _defaultTimeTaken;

		protected abstract void UpdateModel(T1 model, ref float timeTaken);

		protected abstract void UpdateModel(T2 model, ref float timeTaken);

		public override async Task UpdateView(object model)
		{
			float timeTaken = _defaultTimeTaken;
			if (model is T1 vmGameSceneInit)
			{
				UpdateModel(vmGameSceneInit, ref timeTaken);
			}
			else if (model is T2 vmGamePause)
			{
				UpdateModel(vmGamePause, ref timeTaken);
			}
			else
			{
				throw new ArgumentException();
			}

			// Times of 0.001 s or less skip the wait.
			if (timeTaken > 0.001f)
			{
				await new WaitForSeconds(timeTaken);
			}
		}

		public override IEnumerable<Type> GetSupportModelTypes()
		{
			return new[] {typeof(T1), typeof(T2)};
		}

		/// <summary>
		/// Runs the update without waiting and returns the time it reported.
		/// </summary>
		public float UpdateModel(T1 model)
		{
			float timeTaken = _defaultTimeTaken;
			UpdateModel(model, ref timeTaken);
			return timeTaken;
		}

		public float UpdateModel(T2 model)
		{
			float timeTaken = _defaultTimeTaken;
			UpdateModel(model, ref timeTaken);
			return timeTaken;
		}
	}
}
