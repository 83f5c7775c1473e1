/*
 * Displays either a Property or a PropertyReward and rebuilds child GameObjects for a shell, an
 * appearance effect and a set of feature effects from prefabs. UpdateProp and UpdateReward each
 * clear the other source, then pass the result to the protected virtual hooks UpdatePropAppr or
 * UpdateRewardAppr, whose bodies are empty here. Every Update method returns this, so calls can be
 * chained. While the object is enabled, a coroutine started in OnEnable and stopped in OnDisable
 * cycles through the AppearanceFeatures list that UpdateFeatureAppearanceEffect replaces.
 */
using System.Collections;
using System.Collections.Generic;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.Prop
{
    // 表现道具的单元或底座底层单元
    public class PropAndRewardObject : MonoBehaviour
    {
        // 该头像框对应的道具
        public Property prop { get; private set; }

        // 基础道具的外壳
        private GameObject shell;

        // 基础道具的外观特效
        private GameObject appearanceEffect;

        // 该头像框对应预终结宝箱基础奖励
        public PropertyReward reward { get; private set; }

        //特性名称
        public string appr { get; private set; }

        // 多个特性
        private List<GameObject> AppearanceFeatures { get; set; }
        
        //展示的特性切换过渡时间
        [Header("特性展示轮播切换之间消失时间(秒)")] 
        private float featureCarouselHideRate;
        
        [Header("特性展示轮播切换时间(秒)")] 
        private float featureCarouselRate = 5f;
        
        /// <summary>
        /// True when a prop is set directly, or when the reward's type is PROP. If both are null,
        /// reward?.type is null and the comparison yields false.
        /// </summary>
        public bool ShowAsProp => prop != null || reward?.type == PropertyRewardType.PROP;

        /// <summary>
        /// Prefers the direct prop and otherwise falls back to the reward's seed. It is null when
        /// neither is set.
        /// </summary>
        public Property PropToShow => prop ?? reward?.seed;

        // 更新该道具视图对应的道具数据
        public PropAndRewardObject UpdateProp(Property prop)
        {
            this.prop = prop;
            // Clearing reward keeps ShowAsProp and PropToShow tied to the new prop only.
            this.reward = null;
            // Because reward was just cleared, PropToShow equals prop here, so a null prop passes
            // null to the hook.
            UpdatePropAppr(PropToShow);
            return this;
        }

        // 更新预终结宝箱基础奖励
        public PropAndRewardObject UpdateReward(PropertyReward reward)
        {
            // prop is cleared first so that PropToShow resolves to the reward's seed.
            prop = null;
            this.reward = reward;
            // PROP-type rewards are drawn through the prop hook using their seed. Every other
            // reward, including null, goes to the reward hook.
            if (ShowAsProp)
            {
                UpdatePropAppr(PropToShow);
            }
            else
            {
                UpdateRewardAppr(reward);
            }

            return this;
        }

        /// <summary>
        /// Only stores the name; no view is refreshed here.
        /// </summary>
        public PropAndRewardObject SetApprData(string appr)
        {
            this.appr = appr;
            return this;
        }

        // 更新底座
        public PropAndRewardObject UpdateShell(GameObject shellPrefab)
        {
            // The previous shell is destroyed before a new one is instantiated, so repeated calls
            // leave one tracked shell. Passing null simply removes it.
            if (shell != null)
            {
                Destroy(shell);
                shell = null;
            }

            if (shellPrefab != null)
            {
                // worldPositionStays false keeps the prefab's local position, rotation and scale
                // relative to this object.
                shell = Instantiate(shellPrefab, transform, false);
            }

            return this;
        }

        // 更新动效
        public PropAndRewardObject UpdateAppearanceEffect(GameObject appearanceEffectPrefab)
        {
            if (appearanceEffect != null)
            {
                Destroy(appearanceEffect);
                appearanceEffect = null;
            }

            if (appearanceEffectPrefab != null)
            {
                appearanceEffect = Instantiate(appearanceEffectPrefab, transform, false);
            }

            return this;
        }

        // 更新特性动效
        public PropAndRewardObject UpdateFeatureAppearanceEffect(GameObject[] featurePrefabs)
        {
            // Destroys every earlier feature instance. The list is recreated even when
            // featurePrefabs is null, so passing null clears all features.
            AppearanceFeatures?.ForEach(Destroy);
            AppearanceFeatures = new List<GameObject>();
            if (featurePrefabs != null)
            {
                // Null entries are skipped, so the list can hold fewer objects than the array has
                // entries.
                featurePrefabs.ForEach(f =>
                {
                    if (f != null)
                    {
                        var feature = Instantiate(f, transform, false);
                        AppearanceFeatures.Add(feature);
                    }
                });
            }

           
            return this;
        }

        private void OnEnable()
        {
            // Each enable starts a fresh carousel; OnDisable stops it so coroutines do not pile up
            // across enable cycles.
            StartCoroutine(CarouselShowFeatures());
        }

        //特性展示轮播
        IEnumerator CarouselShowFeatures()
        {
            while (true)
            {
                // Checked on every pass, so a list assigned after enabling is picked up on the
                // next frame.
                if (AppearanceFeatures != null)
                {
                    //1个则只能静态展示
                    if (AppearanceFeatures.Count == 1)
                    {
                        // A single feature is just kept active, re-set every frame.
                        AppearanceFeatures[0].SetActive(true);
                    }
                    else
                    {
                        // With two or more features, each turn hides all of them, waits the hide
                        // delay, shows one, then waits featureCarouselRate (5 s by default). For
                        // example, three features show A, B and C for 5 s each before the loop
                        // restarts. An empty list also lands here, and the foreach does nothing.
                        foreach (var appearanceFeature in AppearanceFeatures)
                        {
                            // Hiding every feature rather than only the previous one guarantees
                            // just one is visible, including on the very first step.
                            AppearanceFeatures?.ForEach(f => f.SetActive(false));
                            yield return new WaitForSeconds(featureCarouselHideRate);
                            appearanceFeature.SetActive(true);
                            yield return new WaitForSeconds(featureCarouselRate);
                        }
                    }
                }

                // Yields a frame so that a null, single or empty list does not spin in an endless
                // loop without yielding.
                yield return null;
            }
        }

        protected virtual void UpdatePropAppr(Property prop)
        {
        }

        protected virtual void UpdateRewardAppr(PropertyReward reward)
        {
        }

        private void OnDisable()
        {
            // Ends the carousel; features keep whatever active state they had last.
            StopAllCoroutines();
        }
    }
}
