/*
 * Turns a target transform around its local axes. Update, called with a target and delta time,
 * stores the target's local rotation as a baseline whenever the target changes. While auto
 * rotation is on it accumulates angles, then eases the target toward the baseline turned by them.
 */
using System;
using UnityEngine;

namespace Components.Avatar
{
	public class AvatarRotator
	{
		[Serializable]
		public class Settings
		{
			public bool isEnabled;
			public Vector3 autoRotationSpeed = new Vector3(0, -90, 0);
			public float angularSpeed = 10;
		}

		Settings _settings;
		public AvatarRotator(Settings settings)
		{
			_settings = settings;
		}

		public bool isAutoRotating { get; private set; }

		Quaternion _origRot;
		Vector3 _deltaAngles;
		Transform _target;

		public void SetAuto(bool isOn)
		{
			isAutoRotating = isOn;
			if (!isAutoRotating)
				_deltaAngles = Vector3.zero;
		}

		/// <summary>
		/// Takes a new baseline only when the target object changes; returns false for null.
		/// </summary>
		bool TryResetTarget(Transform target)
		{
			if (_target != target)
			{
				_target = target;
				if (_target != null)
				{
					_origRot = _target.localRotation;
				}
			}

			return _target != null;
		}

		public void Update(Transform target, float deltaTime)
		{
			if (_settings == null || !_settings.isEnabled)
				return;

			if (!TryResetTarget(target))
				return;

			if (isAutoRotating)
			{
				// Example: speed -90 on y for 0.5 s adds -45 degrees; each axis is then kept
				// within ±360.
				var delta = _deltaAngles + _settings.autoRotationSpeed * deltaTime;
				_deltaAngles = new Vector3(delta.x.ClampAngle(-360, 360),
					delta.y.ClampAngle(-360, 360),
					delta.z.ClampAngle(-360, 360));
			}

			var xRot = Quaternion.Euler(Vector3.right * _deltaAngles.x);
			var yRot = Quaternion.Euler(Vector3.up * _deltaAngles.y);
			var zRot = Quaternion.Euler(Vector3.forward * _deltaAngles.z);

			// Applies x first, then y, then z, on top of the baseline.
			var targetRot = zRot * yRot * xRot * _origRot;
			_target.localRotation = Quaternion.Slerp(_target.localRotation, targetRot, _settings.angularSpeed * deltaTime);
		}
	}
}
