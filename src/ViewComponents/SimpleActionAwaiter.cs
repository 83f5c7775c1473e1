using System;
using System.Runtime.CompilerServices;

namespace ViewComponents.Async
{
	/// <summary>
	/// An awaitable that ends when Complete is called; an exception passed to Complete is thrown
	/// from the await.
	/// </summary>
	public class SimpleActionAwaiter : INotifyCompletion
	{
		Action _continuation;
		Exception _exception;

		public bool IsCompleted { get; private set; }

		public SimpleActionAwaiter GetAwaiter()
		{
			return this;
		}

		public void Complete(Exception e)
		{
			if (IsCompleted)
				return;
			_exception = e;
			IsCompleted = true;
			var continuation = _continuation;
			_continuation = null;
			continuation?.Invoke();
		}

		public void OnCompleted(Action continuation)
		{
			if (IsCompleted)
				continuation();
			else
				_continuation += continuation;
		}

		public void GetResult()
		{
			if (_exception != null)
				throw _exception;
		}
	}
}
