// Stand-in for Xffect (Xft.XffectComponent): a particle effect component; it holds whether it is active and the
// scales set on its layers, and renders nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public bool IsPlaying { get; private set; }

        public void Active()
        {
            gameObject.SetActive(true);
            IsPlaying = true;
        }

        public void DeActive()
        {
            IsPlaying = false;
            gameObject.SetActive(false);
        }

        public void SetScale(Vector2 scale, string eftName)
        {
            _scales[eftName] = scale;
        }

        public Vector2 GetScale(string eftName) => _scales.TryGetValue(eftName, out var scale) ? scale : Vector2.one;
    }
}
