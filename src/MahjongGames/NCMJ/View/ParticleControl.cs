/*
 * Plays the attached ParticleSystem each time the object is enabled.
 */
using UnityEngine;
using GameBase.EngineImport;
using DG.Tweening;
using MJSchool.View;

namespace MahjongGames.NCMJ.View
{
    public class ParticleControl : MonoBehaviour
    {
        void OnEnable()
        {
            this.GetComponent<ParticleSystem>().Play();
        }
    }
}
