using UnityEngine;

namespace Components
{
	/// <summary>
	/// A coroutine yielding this waits until Trigger is called (once is enough; later calls change
	/// nothing).
	/// </summary>
	public class WaitForSignal : CustomYieldInstruction
	{
		bool _triggered;

		public override bool keepWaiting
		{
			get { return !_triggered; }
		}

		public void Trigger()
		{
			_triggered = true;
		}
	}
}
