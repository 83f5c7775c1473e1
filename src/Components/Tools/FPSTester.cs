/*
 * Measures frames per second and draws the value as a large green label, but only while the static
 * isShow flag is set. Start, Update and OnGUI each return early otherwise, so isShow must already
 * be true at Start for the style and timer to be set up.
 */
using UnityEngine;

namespace Components.Tools
{
    public class FPSTester : MonoBehaviour
    {
        public static bool isShow = false;

        // 此数据每updateInterval秒刷新
        public float updateInterval = 0.5f;

        private float lastTime = 0f;
        private int frames = 0;

        private float fps = 0f;
        private float observeFps = 15f;

        GUIStyle guiStyle = new GUIStyle();

        void Start()
        {
            if (!isShow)
                return;

            guiStyle.fontSize = 40;
            guiStyle.normal.textColor = Color.green;

            // Real time is used so the reading is not affected by Time.timeScale.
            lastTime = Time.realtimeSinceStartup;
            frames = 0;
        }

        void Update()
        {
            if (!isShow)
                return;

            ++frames;
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow >= lastTime + updateInterval)
            {
                // Average over the window: for example, 30 frames counted over 0.5 s gives 60.00.
                fps = frames / (timeNow - lastTime);
                frames = 0;
                lastTime = timeNow;
            }
        }

        void OnGUI()
        {
            if (!isShow)
                return;

            GUI.Label(new Rect(20, 900, 150, 60), fps.ToString("F2"), guiStyle);
        }
    }
}
