/*
 * Inspector-only data: for each ActionType, an ActionEffect holds throw and on-desktop
 * EffectItems, an effects-manager delay and a total time. Each item pairs a GameObject with a
 * delay and a duration.
 */
using System;
using Components.Attributes;
using UnityEngine;

namespace PDK
{
    public class PlayerOutCardEffects : MonoBehaviour
    {
        [ArrayLabel(typeof(ActionType))] public ActionEffect[] actionEffects;
    }

    [Serializable]
    public class ActionEffect
    {
        public EffectItem throwEffect;
        public EffectItem onDestopEffect;

        public float effectsMgrDelay;
        public float timeAll;
    }

    [Serializable]
    public class EffectItem
    {
        public float delay;
        public float duration;
        public GameObject eff;
    }
}
