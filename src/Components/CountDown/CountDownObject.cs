using Common;
using Components.Attributes;
using Components.PlayerInfo;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Components.CountDown
{
    /// <summary>
    /// The table's countdown object: shows the seconds left (rounded up) and turns its pointer to
    /// the seat whose turn it is, one step of 360/playerCount degrees a seat, in the direction the
    /// seat model gives. Seat -1 (no seat) leaves the pointer where it is.
    /// </summary>
    public class CountDownObject : AbstractCountDown
    {
        [SerializeField, AllowNone]
        private Text timeText;
        [SerializeField, AllowNone]
        private Transform pointer;
        [SerializeField]
        private float tickDuration = 0.2f;

        private PlayerSeatModel m_seatModel;
        private Coroutine m_countdown;
        private Material[] m_materials;

        public override void Countdown(TSeatType st, float remainSec)
        {
            Stop();
            gameObject.SetActive(true);
            PointTo(st);
            m_countdown = CountDownHelper.StartCountDown(this, remainSec, tickDuration, OnTimer);
        }

        public override void Clear()
        {
            Stop();
            if (timeText != null)
            {
                timeText.text = string.Empty;
            }
            gameObject.SetActive(false);
        }

        public override void Stop()
        {
            if (m_countdown != null)
            {
                StopCoroutine(m_countdown);
                m_countdown = null;
            }
        }

        public override void SetSeatModel(PlayerSeatModel seatModel)
        {
            m_seatModel = seatModel;
        }

        /// <summary>
        /// Gives every renderer of the object its own copy of its materials, so changes to them
        /// do not reach the shared assets; DestoryMaterials destroys the copies.
        /// </summary>
        public void InstantiateMaterials()
        {
            var renderers = GetComponentsInChildren<Renderer>(true);
            m_materials = new Material[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                m_materials[i] = renderers[i].material;
            }
        }

        public void DestoryMaterials()
        {
            if (m_materials == null)
            {
                return;
            }
            foreach (var m in m_materials)
            {
                if (m != null)
                {
                    Destroy(m);
                }
            }
            m_materials = null;
        }

        private void OnTimer(float lastSeconds)
        {
            if (lastSeconds < 0)
            {
                m_countdown = null;
                lastSeconds = 0;
            }
            if (timeText != null)
            {
                timeText.text = Mathf.CeilToInt(lastSeconds).ToString();
            }
        }

        private void PointTo(TSeatType st)
        {
            if (pointer == null || st < 0 || m_seatModel.playerCount <= 0)
            {
                return;
            }
            var step = 360f / m_seatModel.playerCount;
            var sign = m_seatModel.seatType == PlayerSeatType.Anticlockwise ? 1f : -1f;
            pointer.localRotation = Quaternion.Euler(0, 0, sign * step * (int)st);
        }
    }
}
