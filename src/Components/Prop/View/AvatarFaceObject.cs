/*
 * After the base update, finds an avatar face id in the reward or prop and applies a face material
 * and a gender-tinted material for it.
 */
using System.Linq;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.Prop.View
{
    public class AvatarFaceObject : PropAndRewardObject
    {
        [SerializeField] private StoredItemMaterialConfig config;
        [SerializeField] private MeshRenderer faceRenderer;
        [SerializeField] private MeshRenderer genderRenderer;
        [SerializeField] private string genderColorName;
        [SerializeField] private Color[] genderColor;
        
        
        protected override void UpdateRewardAppr(PropertyReward reward)
        {
            base.UpdateRewardAppr(reward);
            SetById(GetFaceIdInReward(reward));
        }

        private string GetFaceIdInReward(PropertyReward reward)
        {
            return (reward.GetSafeItemSeeds().FirstOrDefault(
                s => s.Type == StoredItemType.AvatarFace && s is UserSimpleItemSeed
            ) as UserSimpleItemSeed)?.Id;
        }

        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            // Uses the first reward that carries a face id.
            var idInReward = prop.rewards.Select(GetFaceIdInReward).FirstOrDefault(id => id != null);
            SetById(idInReward);
        }

        void SetById(string id)
        {
            // A null id leaves both renderers unchanged.
            if (id != null)
            {
                // Ids starting with "maleGeneric" use gender slot 0 and all other ids use slot 1,
                // so genderColor needs at least two entries.
                var genderIndex = id.StartsWith("maleGeneric") ? 0 : 1;
                // The tinted copy is cached per source material and gender index, so views with
                // the same slot share one material.
                var genderMat = MaterialCacheMgr.Get("avatar_face_prop_gender").GetCachedMat(genderRenderer.sharedMaterial, genderIndex.ToString(), m =>
                {
                    m.SetColor(genderColorName, genderColor[genderIndex]);
                });

                genderRenderer.sharedMaterial = genderMat; 
                // With no config, or no Material for the id, the face renderer gets a null
                // material.
                faceRenderer.sharedMaterial = config?.Get(id) as Material;
            }
        }
    }
}
