using System;
using UniRx;

namespace Components
{
	public static class ObservableExtension
	{
		/// <summary>
		/// Chains the next step: each value starts the observable the selector makes from it, and
		/// their values go on. An error in any step ends the chain.
		/// </summary>
		public static IObservable<TR> Then<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
		{
			return source.SelectMany(selector);
		}
	}
}
