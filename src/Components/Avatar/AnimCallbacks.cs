/*
 * Keeps at most one callback per animation phase and runs it on request; Prepare lazily creates an
 * instance in a field the caller owns, so callbacks can be attached without a prior null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Components.Avatar
{
    internal class AnimCallbacks
    {
        internal enum Phase
        {
            OnStart,
            OnComplete,
            OnKill
        }

        private Dictionary<Phase, Action> _callbacks = new Dictionary<Phase, Action>();


        internal void SetCallback(Phase phase, Action callback)
        {
            _callbacks[phase] = callback;
        }


        internal void Invoke(Phase phase)
        {
            if (_callbacks.TryGetValue(phase, out var cb) && cb != null)
                cb();
        }


        internal static AnimCallbacks Prepare(ref AnimCallbacks cbField)
        {
            if (cbField == null) cbField = new AnimCallbacks();

            return cbField;
        }
    }
}
