using Components.LoopList;
using GameBase;
using UnityEngine;
using Nornerio.ExplicitApi;
using System;
using Nornerio.Bamboo;
using UnityEngine.UI;
using Table;
using Common;
using UnityEngine.Events;
using Data;
using GameComponent.RoomHint;
using S2C;
using Nornerio.Bamboo.PubSub;
using Object = UnityEngine.Object;
using Components.ChatView;
using Cheers;

#if !STATISTICS
public class HaloDebugger : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] particleSystems;
    [SerializeField] private int count;
    [SerializeField] private float firstRadius;
    [SerializeField] private float stepOfRadius;
    [SerializeField] private float[] radiuses;

    [ClickMe]
    public void SetParticleRadius()
    {
        var childCount = this.transform.childCount;
        this.particleSystems = new ParticleSystem[childCount];
        for (var i = 0; i < childCount; i++)
        {
            var child = this.transform.GetChild(i);
            this.particleSystems[i] = child.GetComponent<ParticleSystem>();
            if (i < this.count)
            {
                child.gameObject.SetActive(true);
                var ps = child.GetComponentsInChildren<ParticleSystem>();
                foreach (var p in ps)
                {
                    var shaper = p.shape;
                    shaper.radius = this.firstRadius + this.stepOfRadius * i;
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    [ClickMe]
    public void SetParticleRadiuses()
    {
        var childCount = this.transform.childCount;
        this.particleSystems = new ParticleSystem[childCount];
        for (var i = 0; i < childCount; i++)
        {
            var child = this.transform.GetChild(i);
            this.particleSystems[i] = child.GetComponent<ParticleSystem>();
            if (i < this.radiuses.Length)
            {
                child.gameObject.SetActive(true);
                var ps = child.GetComponentsInChildren<ParticleSystem>();
                foreach (var p in ps)
                {
                    var shaper = p.shape;
                    shaper.radius = this.radiuses[i];
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
#endif
