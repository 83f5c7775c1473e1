/*
 * Provides static Unity helpers for several jobs: rescaling IMGUI rectangles and font sizes by a
 * screen-scale vector, searching and toggling transform hierarchies, building file and
 * streaming-asset paths, making and cropping textures, setting lightmaps, adding uGUI event
 * triggers, measuring screen-space bounds and quitting. The rectangle helpers build on one
 * another: getWorldRect maps the root with mapRect and then offsets the child by the mapped root
 * origin, and mapReverseRect undoes mapRect. PureCoroutine wraps a MonoBehaviour so that one
 * tracked coroutine can be restarted in place, and it offers loop, wait-while and delay routines
 * to run through it. The only shared state is the static StringBuilder that printStringList
 * reuses.
 */
using System.IO;

namespace GameBase.EngineImport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;
    using UnityEngine;
    using Hashtable = System.Collections.Hashtable;

    using UnityEngine.EventSystems;
    using UnityEngine.UI;

	public class UnityImport
	{
        /// <summary>
        /// Inverts mapRect: width, height and y are divided by the y scale, and the centre x is
        /// divided by the x scale. Tracing mapRect's example back with scales (2, 1.5), rect (45,
        /// 30, 150, 60) has centre x 120. That gives width 100, height 40, x = 60 - 50 = 10 and y =
        /// 20, which is the original rect.
        /// </summary>
        public static Rect mapReverseRect(Rect curRc, Vector2 scales) {
            float invXScale = 1 / scales.x;
            float invYScale = 1 / scales.y;
            Rect returnRc = curRc;
            returnRc.width = curRc.width * invYScale;
            returnRc.height = curRc.height * invYScale;
            returnRc.x = curRc.center.x * invXScale - returnRc.width * 0.5f;
            returnRc.y = curRc.y * invYScale;
            return returnRc;
        }
        /// <summary>
        /// Scales width, height and y by the y scale only, so proportions stay fixed, and scales
        /// only the horizontal centre by the x scale, re-centring the rect there. Example with
        /// scales (2, 1.5) and rect (10, 20, 100, 40): width becomes 150 and height 60, the centre
        /// x of 60 becomes 120, so x = 120 - 75 = 45 and y = 30.
        /// </summary>
        public static Rect mapRect(Rect rootRect,Vector2 scales){
			Rect returnRc = rootRect;
            returnRc.width = rootRect.width * scales.y;
            returnRc.height = rootRect.height * scales.y;
            returnRc.x = rootRect.center.x * scales.x - returnRc.width * 0.5f;
            returnRc.y = rootRect.y * scales.y;
			return returnRc;
		}
		/// <summary>
		/// Places a rect that is given relative to a root whose mapped origin is already known.
		/// Every component, including the centre x, is scaled by the y scale and then shifted by
		/// curRootX and curRootY, so children keep their layout inside the root with no horizontal
		/// stretch.
		/// </summary>
		public static Rect getWorldRect(Vector2 scales,Rect srcRelativeRect,float curRootX,float curRootY){
			Rect rc = srcRelativeRect;
			rc.width *= scales.y;
			rc.height *= scales.y;
			rc.x = curRootX + srcRelativeRect.center.x * scales.y - rc.width * 0.5f;
			rc.y = srcRelativeRect.y * scales.y + curRootY;
			return rc;
		}
		/// <summary>
		/// Maps the root first so its origin includes the x-scale re-centring, then positions the
		/// child relative to that mapped origin.
		/// </summary>
		public static Rect getWorldRect(Vector2 scales,Rect rootRect,Rect srcRelativeRect){
			Rect rootRc = mapRect(rootRect,scales);
			return getWorldRect(scales,srcRelativeRect,rootRc.x, rootRc.y);
		}
		/// <summary>
		/// Scales by the vertical factor, rounds, and raises anything below 4 to 4: size 14 at
		/// scale 0.5 gives 7, while size 6 at 0.5 gives 3 and is raised to 4.
		/// </summary>
		public static int getSuitableFontSize(int srcSize,Vector2 screenScales){
            return Mathf.Max(Mathf.RoundToInt(srcSize * screenScales.y), 4);
		}
		public static void setSuitableFontSize(GUIStyle style,int srcSize,Vector2 screenScales){
			style.fontSize = getSuitableFontSize(srcSize, screenScales);
		}
		/// <summary>
		/// Keys are the source styles and values are their copies, so each font size is recomputed
		/// from the unscaled original; calling this again with a new scale does not compound
		/// earlier scaling.
		/// </summary>
		public static void resizeGUIStyleMap(Vector2 scale,Dictionary<GUIStyle,GUIStyle> styleMap){
			Dictionary<GUIStyle,GUIStyle>.Enumerator enor = styleMap.GetEnumerator();
			while(enor.MoveNext()){
				UnityImport.setSuitableFontSize(enor.Current.Value,enor.Current.Key.fontSize,scale);
			}
		}
		/// <summary>
		/// Reads every public instance field of obj through type by reflection and stores a fresh
		/// copy for each non-null GUIStyle value. A style held by two fields gets a single entry,
		/// replaced by the later copy. The filled map is the input resizeGUIStyleMap expects.
		/// </summary>
		public static void fillGUISytleMap(Type type,object obj,Dictionary<GUIStyle,GUIStyle> styleMap){
			FieldInfo[] info = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			if(info == null){return;}
			for (int i = 0;i < info.Length;i ++) {
				FieldInfo field = info[i];
				object rawValue = field.GetValue(obj);
				if(rawValue == null){continue;}
				if(!(rawValue is GUIStyle)){continue;}
				GUIStyle oldStyle = (GUIStyle)rawValue;
				styleMap[oldStyle] = new GUIStyle(oldStyle);
			}
		}

		/// <summary>
		/// Searches depth-first: each child is compared first, then its subtree is searched before
		/// the next sibling. The loop condition stops once the recursive call fills returnTrans, so
		/// the first match in that order wins, and returnTrans stays null if nothing matches. Only
		/// descendants are checked, never parent itself.
		/// </summary>
		public static void findChildByName(string name,Transform parent, bool isIgnoreCase,out Transform returnTrans){
			returnTrans = null;
			for(int i = 0;i < parent.childCount && returnTrans == null;i ++){
				Transform t = parent.GetChild(i);
				if(string.Compare(t.name,name,isIgnoreCase) == 0){
					returnTrans = t;
					break;
				}
				findChildByName(name, t, isIgnoreCase, out returnTrans);
			}
		}

		/**
	 * @brief 获取一个看起来比较舒服的角度，即转了比较小的角度，就能把这两个角度“贴”在一起
	 * 
	 * */
		public static Vector3 getShortestDeltaDestAngles(Vector3 src ,Vector3 dest){
			// Each axis gets the signed shortest difference in the range -180 to 180, so the
			// returned target points the same way as dest but is reached by the smallest turn from
			// src. For example, src.y 350 and dest.y 10 give a delta of 20 and a target of 370,
			// which avoids a 340-degree swing when interpolating.
			Vector3 delta = Vector3.zero;
			delta.x = Mathf.DeltaAngle(src.x, dest.x);
			delta.y = Mathf.DeltaAngle(src.y, dest.y);
			delta.z = Mathf.DeltaAngle(src.z, dest.z);
			return src + delta;
		}
		/// <summary>
		/// Only prefixes the file scheme; the path is used exactly as given.
		/// </summary>
		public static string getLocalFileUrl(string fileName){
            fileName = "file:///" + fileName;
			return fileName;
		}


        /// <summary>
        /// Resolves the name under the persistent data folder; the name is not checked and no
        /// directories are created.
        /// </summary>
        public static string getValidFileName(string fileName) {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// Where the streaming assets path is already a URL, such as inside an Android package, it
        /// contains a scheme and is left alone; otherwise it is a plain path and gets a file URL
        /// prefix.
        /// </summary>
        public static string getStreamingAssetsUrl(string assetBundleFileName) {
            string returnValue = Path.Combine(Application.streamingAssetsPath, assetBundleFileName);
            if (!returnValue.Contains("://"))
            {
                returnValue = "file:///" + returnValue;
            }
            return returnValue;
        }

		/// <summary>
		/// Picks each axis independently between the matching min and max components.
		/// </summary>
		public static Vector3 randRangeVector3(Vector3 min, Vector3 max){
			Vector3 ret = Vector3.zero;
			ret.x = UnityEngine.Random.Range(min.x,max.x);
			ret.y = UnityEngine.Random.Range(min.y,max.y);
			ret.z = UnityEngine.Random.Range(min.z,max.z);
			return ret;
		}

		/// <summary>
		/// Children are handled before the object itself, so every descendant gets the state set
		/// directly rather than only through the parent's active flag; a null object is ignored.
		/// </summary>
		public static void SetActiveRecursively(GameObject obj, bool isActive)
		{
			if (obj != null)
			{
				for (int index = 0; index < obj.transform.childCount; index++)
				{
					UnityImport.SetActiveRecursively(obj.transform.GetChild(index).gameObject, isActive);
				}
				obj.SetActive(isActive);
			}
		}

		/// <summary>
		/// Fills width times height pixels with one color, then Apply uploads the change before the
		/// texture is used.
		/// </summary>
		public static Texture2D createTexture(int width, int height, Color clr)
		{
			Texture2D returnValue = new Texture2D(width, height);
			Color[] colors = new Color[width * height];
			for (int i = 0; i < colors.Length; ++i)
			{
				colors[i] = clr;
			}
			returnValue.SetPixels(colors);
			returnValue.Apply();
			return returnValue;
		}
		/// <summary>
		/// Copies the bottom-left region covering the given fraction of each side, because
		/// GetPixels counts from the texture's lower-left origin. Fractions are clamped to 0..1 and
		/// the sizes are floored, so a 256 by 128 source with scale (0.5, 0.3) gives 128 by 38. A
		/// result with zero width or height returns null instead of a texture.
		/// </summary>
		public static Texture2D cutTexture(Texture2D srcTex,Vector2 scale) {
			scale.x = Mathf.Clamp01(scale.x);
			scale.y = Mathf.Clamp01(scale.y);
			int width = Mathf.FloorToInt(srcTex.width * scale.x);
			int height = Mathf.FloorToInt(srcTex.height * scale.y);
			if (width <= 0f || height <= 0f) {
				return null;
			}
			Texture2D returnValue = new Texture2D(width, height);
			Color[] colors = srcTex.GetPixels(0, 0, width, height);
			returnValue.SetPixels(colors);
			returnValue.Apply();

			return returnValue;
		}

		/// <summary>
		/// Takes the variable by ref so the caller's reference is cleared as well; Unity destroys
		/// the object at the end of the frame, so it can still be found until then.
		/// </summary>
		public static void freeAndNil(ref GameObject obj){
			if (obj != null) {
				GameObject.Destroy(obj);
				obj = null;
			}
		}
        //// 设置光照贴图.
		public static void resetFarLightmaps(Texture2D [] maps){
			// A null or empty array removes all lightmaps from the scene.
			if (maps == null || maps.Length == 0) {
				LightmapSettings.lightmaps = null;
				return;
			}

			// Only color maps are supplied below and each direction map is null, which matches the
			// non-directional mode set here.
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;

			//避免设2次光照贴图异常的问题.
			LightmapData[] newMaps = new LightmapData[maps.Length];
			for (int i = 0; i < maps.Length; i++) {
				LightmapData newMap = new LightmapData ();
				newMap.lightmapColor = maps [i];
				newMap.lightmapDir = null;
				newMaps [i] = newMap;
			}

			LightmapSettings.lightmaps = newMaps;
		}

		/// <summary>
		/// Swap the specified x and y.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		private static void Swap(ref float x,ref float y){
			float tmp = x;
			x = y;
			y = tmp;
		}
		// 打印数组
		static StringBuilder gStringBuilder;
		public static bool printStringList(string title, List<string> strList, long receivedTimeTicks) 
		{
			// Returns false without writing when assert-level logging is off or the list is empty.
			if (!TextLog.canWriteLog(TLogType.ltAssert)) {
				return false;
			}
				
			if (strList == null || strList.Count == 0) {
				return false;
			}
		
			// 缓冲
			if (gStringBuilder == null) {
				gStringBuilder = new StringBuilder();
			}
			// Clears whatever the previous call left in the shared buffer.
			gStringBuilder.Remove(0,gStringBuilder.Length);
			// Items follow the title directly, each ending in a tab: title "A:" with items x and y
			// logs "A:x\ty\t", passed to the log writer with receivedTimeTicks.
			gStringBuilder.Append(title);

			for (int i = 0;i< strList.Count; ++i)
			{
				gStringBuilder.Append(strList[i]);
				gStringBuilder.Append("\t");
			}
			TextLog.sszWriteLine(TLogType.ltAssert, gStringBuilder.ToString(),receivedTimeTicks);
			return true;
		}

        /// <summary>
        /// Grows the text rect to its preferred height and shifts it so its top edge meets the
        /// parent's top when anchors and pivot are centred. Example: a preferred height of 300 in a
        /// 200-high parent gives y = -50, which puts the top at -50 + 150 = 100, the parent's half
        /// height.
        /// </summary>
        public static void SetTextTopAlign(Text text, RectTransform parent) {
            Vector2 size = text.rectTransform.sizeDelta;
            size.y = text.preferredHeight;
            text.rectTransform.sizeDelta = size;

            Vector2 pos = text.rectTransform.anchoredPosition;
            pos.y = -(text.preferredHeight - parent.rect.height) / 2;
            text.rectTransform.anchoredPosition = pos;
        }

        /// <summary>
        /// 给某个UI组件加上事件监听
        /// </summary>
        /// <param name="uiObject"></param>
        /// <param name="triggerType"></param>
        /// <param name="action"></param>
        public static void AddUIEventTrigger(GameObject uiObject, EventTriggerType triggerType, UnityEngine.Events.UnityAction<BaseEventData> action) {
            // Reuses an existing EventTrigger so earlier listeners remain. Each call appends a new
            // entry, so registering the same action twice makes it fire twice.
            EventTrigger eventTrigger = uiObject.GetComponent<EventTrigger>();
            if (eventTrigger == null) {
                eventTrigger = uiObject.AddComponent<EventTrigger>();
            }

            if (eventTrigger.triggers == null) {
                eventTrigger.triggers = new List<EventTrigger.Entry>();
            }

            var new_Entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            new_Entry.callback.AddListener(action);
            new_Entry.eventID = triggerType;

            eventTrigger.triggers.Add(new_Entry);
        }
        /// <summary>
        /// 将一个RectTransform的corners计算到屏幕空间中，获得一个矩形 可以用于检测屏幕点击
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <returns></returns>
        public static Rect GetScreenRect(RectTransform rectTransform,Camera cam = null)
        {
            Vector3[] corners = new Vector3[4];//左下，左上，右上，右下
            rectTransform.GetWorldCorners(corners);
            float minX = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float minY = float.PositiveInfinity;
            float maxY = float.NegativeInfinity;

            for (int index = 0;index < corners.Length;index++)
            {
                // A null camera is the form used for Screen Space Overlay canvases. Taking the min
                // and max over all four projected corners gives an axis-aligned box that still
                // encloses a rotated rect.
                Vector3 cur = RectTransformUtility.WorldToScreenPoint(cam, corners[index]);
                if (cur.x < minX)
                {
                    minX = cur.x;
                }
                if (cur.x > maxX)
                {
                    maxX = cur.x;
                }
                if (cur.y < minY)
                {
                    minY = cur.y;
                }
                if (cur.y > maxY)
                {
                    maxY = cur.y;
                }
            }
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// 强制退出.
        /// </summary>
        public static void ForceQuit()
        {
            // Shows the waiting indicator before the quit request.
            Components.Waiting.CreateInstance("正在退出...");
            Application.Quit();
            // On Android builds outside the editor, the process is also ended directly after the
            // quit request.
            if (Components.FeatureConfig.IsAndroid && !Components.FeatureConfig.IsInEditor)
                Components.SystemWrapper.AndroidAPI.KillSelfProcess();
        }
    }
    /// <summary>
    /// Keeps one tracked coroutine per instance. Start stops the tracked one before starting and
    /// tracking the new routine, while StartCoroutine runs a routine untracked, which Stop cannot
    /// cancel. The protected constructor leaves the delegates null for subclasses to assign.
    /// </summary>
    public class PureCoroutine
    {
        public Func<IEnumerator, Coroutine> Start { get; protected set; }
        public Action Stop { get; protected set; }
        public Func<IEnumerator, Coroutine> StartCoroutine { get; protected set; }

        protected PureCoroutine() { }
        public PureCoroutine(MonoBehaviour parent)
        {
            Stop = () =>
            {
                if (coroutine != null)
                {
                    parent.StopCoroutine(coroutine);
                    coroutine = null;
                }
            };
            Start = (routine) =>
            {
                Stop();
                coroutine = routine;
                return parent.StartCoroutine(coroutine);
            };
            StartCoroutine = (routine) =>
            {
                return parent.StartCoroutine(routine);
            };

        }


        /// <summary>
        /// Never ends on its own and runs until its coroutine is stopped. With delayFirst the first
        /// callback waits one interval; otherwise it fires on the first step.
        /// </summary>
        public static IEnumerator Loop(Action callback, float interval, bool delayFirst = false)
        {
            if (delayFirst)
            {
                yield return new WaitForSeconds(interval);
            }
            while (true)
            {
                if (callback != null) callback();
                yield return new WaitForSeconds(interval);
            }
        }
        /// <summary>
        /// timeOut limits only one inner polling pass. After a pass, and after the optional
        /// delayWaitDone pause, the outer loop rechecks the condition and starts a new pass if it
        /// still holds, so onComplete runs only once the condition is false. For example, with
        /// interval 0.5 and timeOut 2, a pass ends after four waits, when waitTime reaches 2.
        /// </summary>
        public static IEnumerator WaitWhile(Func<bool> waitCondition, float interval, Action onComplete, float timeOut = 0f, float delayFirst = 0f, float delayWaitDone = 0f)
        {
            if (delayFirst > 0f)
            {
                yield return new WaitForSeconds(delayFirst);
            }
            while (waitCondition())
            {
                float waitTime = 0;
                while (waitCondition() && (timeOut <= 0f || waitTime < timeOut))
                {
                    yield return new WaitForSeconds(interval);
                    waitTime += interval;
                }
                if (delayWaitDone > 0f)
                {
                    yield return new WaitForSeconds(delayWaitDone);
                }
            }
            onComplete();
        }
        /// <summary>
        /// A negative delay skips the wait, so the callback runs on the routine's first step; a
        /// zero delay still yields WaitForSeconds(0).
        /// </summary>
        public static IEnumerator Delay(Action callback, float delay)
        {
            if (delay >= 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            if (callback != null) callback();
        }
        /// <summary>
        /// Routine last passed to Start; Stop stops it and clears this field.
        /// </summary>
        private IEnumerator coroutine;
    }
}
