/*
 * Drives one inverse-kinematics goal of the Animator on this object toward a target Transform.
 * StartIK only stores the goal, target and mode. Unity's OnAnimatorIK callback applies them on
 * every IK pass while a target is set, and Stop zeroes the weights and clears the target to end
 * it.
 */
using UnityEngine;

namespace Components.Avatar
{
	public class AvatarIK : MonoBehaviour
	{
		[SerializeField]
		private float ik_weight = 1.0f;

		private Animator animator;
		private AvatarIKGoal _source;
		private Transform _target;
		private IKAction _action;

		#region UnityMsg

		void Awake()
		{
			this.animator = GetComponent<Animator>();
		}

		#endregion

		#region Method

		public void StartIK(AvatarIKGoal source, Transform target, IKAction action)
		{
			this._source = source;
			this._target = target;
			this._action = action;
		}

		public void Stop()
		{
			if (this.animator != null)
			{
				this.animator.SetIKPositionWeight(this._source, 0.0f);
				this.animator.SetIKRotationWeight(this._source, 0.0f);
				this.animator.SetLookAtWeight(0.0f);
			}

			// With the target cleared, OnAnimatorIK stops writing IK values, so the zeroed weights
			// stay in effect.
			this._target = null;
		}

		void OnAnimatorIK()
		{
			if (this._target && this.animator)
			{
				Animator a = this.animator;
				// Position drives both position and rotation of the chosen limb goal, while LookAt
				// only moves the head and ignores _source.
				if (this._action == IKAction.Position)
				{
					a.SetIKPositionWeight(_source, this.ik_weight);
					a.SetIKRotationWeight(_source, this.ik_weight);
					a.SetIKPosition(_source, this._target.position);
					a.SetIKRotation(_source, this._target.rotation);
				}
				else if (_action == IKAction.LookAt)
				{
					a.SetLookAtWeight(this.ik_weight);
					a.SetLookAtPosition(this._target.position);
				}
			}
		}
		#endregion
	}
}
