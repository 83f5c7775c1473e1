using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ViewComponents.Async
{
	/// <summary>
	/// Lets a yield instruction (WaitForSeconds, a Coroutine, an AsyncOperation ...) be awaited: the
	/// code after the await runs on the player's frame that the instruction ends on.
	/// </summary>
	public class YieldInstructionAwaiter : INotifyCompletion
	{
		Action _continuation;

		public bool IsCompleted { get; private set; }

		public YieldInstructionAwaiter(object instruction)
		{
			AsyncRunner.Run(Wait(instruction));
		}

		IEnumerator Wait(object instruction)
		{
			yield return instruction;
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
		}
	}

	public static class YieldInstructionAwaiterExtension
	{
		public static YieldInstructionAwaiter GetAwaiter(this YieldInstruction instruction)
		{
			return new YieldInstructionAwaiter(instruction);
		}

		public static YieldInstructionAwaiter GetAwaiter(this CustomYieldInstruction instruction)
		{
			return new YieldInstructionAwaiter(instruction);
		}
	}
}
