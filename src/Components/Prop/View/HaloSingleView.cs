/*
 * Tunes the particle systems of one halo ring. SetRadius writes the shape radius of every
 * configured effect. SetEffect uses entry 0 of each config's EffectConfigs for main and entry 1
 * for sub, skipping configs that lack it. It applies the emission rate, the start size range and
 * the start color gradient. TestMain and TestSub apply the two styles by hand.
 */
using System;
using Cheers;
using UnityEngine;

namespace Components.Prop.View
{
    public class HaloSingleView : MonoBehaviour
    {
        [Serializable]
        public class HaloConfig
        {
            public ParticleSystem Effect;
            public HaloEffectConfig[] EffectConfigs;
        }

        [Serializable]
        public class HaloEffectConfig
        {
            public Vector2 StartSize;
            public Gradient StartColor;
            public float RateOverTime;
        }

        [SerializeField] private HaloConfig[] configs;

        public void SetRadius(float radius)
        {
            foreach (var c in configs)
            {
                // Unity particle module structs write straight through to the system, so no
                // reassignment is needed.
                var shape = c.Effect.shape;
                shape.radius = radius;
            }
        }

        public void SetEffect(bool main)
        {
            var mode = main ? 0 : 1;
            foreach (var c in configs)
            {
                var effect = c.Effect;
                if (mode >= c.EffectConfigs.Length)
                {
                    continue;
                }

                var hCfg = c.EffectConfigs[mode];
                var eEmission = effect.emission;
                eEmission.rateOverTime = hCfg.RateOverTime;
                var eMain = effect.main;
                // StartSize.x is the minimum and y the maximum of a random size between two
                // constants.
                eMain.startSize = new ParticleSystem.MinMaxCurve(hCfg.StartSize.x, hCfg.StartSize.y);
                eMain.startColor = hCfg.StartColor;
            }
        }

        [ClickMe]
        public void TestMain()
        {
            SetEffect(true);
        }

        [ClickMe]
        public void TestSub()
        {
            SetEffect(false);
        }
    }
}
