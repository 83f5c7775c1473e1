using System;
using UniRx;

namespace Components
{
	public static class ObservableExt
	{
		/// <summary>
		/// Polls: subscribes to what the factory makes, hands each result with the attempt number
		/// (1 for the first) to onResult, which answers the seconds to wait before the next
		/// attempt, or a negative number to stop. An error stops the polling and goes to onError.
		/// </summary>
		public static void RepeatObserve<T>(Func<IObservable<T>> factory, Func<T, int, int> onResult, Action<Exception> onError)
		{
			Observe(factory, onResult, onError, 1);
		}

		private static void Observe<T>(Func<IObservable<T>> factory, Func<T, int, int> onResult, Action<Exception> onError, int times)
		{
			factory().Subscribe(result =>
			{
				var delay = onResult(result, times);
				if (delay < 0)
				{
					return;
				}
				Observable.Timer(TimeSpan.FromSeconds(delay))
					.Subscribe(_ => Observe(factory, onResult, onError, times + 1));
			}, err =>
			{
				if (onError != null)
				{
					onError(err);
				}
			});
		}
	}
}
