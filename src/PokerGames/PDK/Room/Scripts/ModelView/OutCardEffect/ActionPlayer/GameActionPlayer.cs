/*
 * Base component for played-card effects. Subclasses implement Play and share an inspector audio
 * event that receives the view seat, plus a vibration pattern read from a serialized string.
 */
using System;
using MoreMountains.NiceVibrations;
using PDK;
using UnityEngine;
using UnityEngine.Events;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    using GameBase;

    [Serializable]
    public abstract class GameActionPlayer : MonoBehaviour, IActionPlayer<OutCardEffectModel>
    {
        [SerializeField]
        protected PlayAudioEvent audioEvent;

        private VibrationData _vibrationData;

        [SerializeField]
        private string vibrationStrData;

        /// <summary>
        /// Parsed on first access and cached. If Deserialization returns null, the string is parsed
        /// again on every access.
        /// </summary>
        protected VibrationData VibrationData => _vibrationData ?? (_vibrationData = VibrationDebugTool.Deserialization(vibrationStrData));

        public abstract void Play(OutCardEffectModel model);

        public virtual void PlayVibration()
        {
            // Vibrates only when both the pattern array and the haptic type array are present.
            if (VibrationData.Patterns != null && VibrationData.HapticTypeses != null)
            {
                MMVibrationManager.HapticPattern(VibrationData.Patterns, VibrationData.HapticTypeses);
            }
        }
        
        /// <summary>
        /// Parses the string again but discards the result, so the cached VibrationData is left
        /// unchanged.
        /// </summary>
        [Cheers.ClickMe]
        public void Deserialization()
        {
            VibrationDebugTool.Deserialization(vibrationStrData);
        }
    }


}
