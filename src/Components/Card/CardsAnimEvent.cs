/*
 * Serializable link from an animation event to a method on a component of a GameObject, fired at a
 * point in time. mi resolves the MethodInfo from its serialized form, caches it, and rebuilds the
 * serialized form when set. Fire finds the method's declaring component on actor and calls the
 * method with the two card lists and the layout, logging and returning when any piece is missing.
 * GetActualTime turns normalizedTime into seconds.
 */
using System.Reflection;
using UnityEngine;

namespace Components.Card {
    [System.Serializable]
    public class CardsAnimEvent {
        public UnityEngine.GameObject actor;

        public SerializedMethodInfo e;

        private System.Reflection.MethodInfo _mi;

        public MethodInfo mi {
            get {
                // Clearing e also drops the cached MethodInfo on the next read.
                if (e == null) {
                    _mi = null;
                } else if (_mi == null) {
                    _mi = e.MethodInfo;
                }

                return _mi;
            }
            set {
                _mi = value;
                if (_mi == null) {
                    e = null;
                } else {
                    e = new SerializedMethodInfo(_mi);
                }
            }
        }

        public void Fire (CardListObject cards, CardListObject newCards, ICardsLayout layout) {
            if (actor == null) {
                PrettyLog.Warn("Failed to fire event: actor is null");
                return;
            }

            if (mi == null) {
                PrettyLog.Warn("Failed to fire event on {0}: action is not assigned", actor.name);
                return;
            }

            // The component is looked up by the method's declaring type.
            Component c = actor.GetComponent(mi.DeclaringType);
            if (c == null) {
                PrettyLog.Error("Failed to fire event on {0}: Component {1} is not found", actor.name, mi.DeclaringType);
                return;
            }

            try {
                // The target must accept these three arguments. Only exceptions thrown inside the
                // target arrive wrapped in TargetInvocationException; they are unwrapped and
                // logged.
                mi.Invoke(c, new object[] {cards, newCards, layout});
            } catch (System.Reflection.TargetInvocationException e) {
                System.Exception realEx = e.InnerException;
                PrettyLog.ErrorEasy("<color=red>Fire event exception</color> >>", realEx);
            }
        }
        public float GetActualTime(float durationIncludeStartDelay, float startDelay) {
            if (ignoreDelay) {
                // Worked example with duration 2, delay 0.5 and normalizedTime 0.5: this path
                // gives 0.5 + 1.5 × 0.5 = 1.25, while the other path gives 2 × 0.5 = 1.0.
                var actDurExcludeStartDelay = (durationIncludeStartDelay - startDelay) * normalizedTime;
                return startDelay + actDurExcludeStartDelay;
            }

            return durationIncludeStartDelay * normalizedTime;
        }

        public float normalizedTime;
        public bool ignoreDelay;
    }
}
