/*
 * Draws progress by setting the x of the image's anchorMax to the fraction, either at once or with
 * an OutCirc tween that replaces any running tween. LeastProgress, in percent, acts as a floor. An
 * optional raw image can instead scroll its UV rect endlessly to show unknown progress, and any
 * new value stops that loop first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Components.Attributes;
using DG.Tweening;

namespace Common.UI
{

	public class ProgressBar : MonoBehaviour
	{

		[Range(0 , 20)]
		public int LeastProgress;

		public   float EaseTime = 0.5F;
		[SerializeField]private bool ResetOnAwake = true;
		[SerializeField]private Image _progressImage;
		[AllowNone]
		[SerializeField]private RawImage _repeatProgressImage;
		
		
		public bool UseEase;
		

		public int Progress {

			set{
				
				// Integer progress is in percent: with LeastProgress 5, setting 2 shows 0.05 of
				// the bar.
				int no = Mathf.Max (value,LeastProgress);
				UpdateView (no / 100.0F);
			}
		}

		public float ProgressFloat {
		
			set{
			
				float no = Mathf.Max (value,LeastProgress/ 100.0F);
				UpdateView (no);
			}
		}

		Coroutine repeatCoroutine = null;

		public void  SetRepeatly(bool repeatly){

			if(_repeatProgressImage == null){
			
				return ;
			}
			
			_repeatProgressImage.enabled =repeatly;
			if(!repeatly){
				if(repeatCoroutine != null){
					
					StopCoroutine (repeatCoroutine);
				}
				return ;
			}
			repeatCoroutine = StartCoroutine (unknownProgressAnim ());
		}

		IEnumerator  unknownProgressAnim(){
			
			WaitForSeconds delay = new WaitForSeconds (0.05f);
			var uv = _repeatProgressImage.uvRect;

			// The bar is set full while the texture scrolls. The loop advances about every 0.05 s
			// by that frame's deltaTime.
			_progressImage.rectTransform.anchorMax = Vector2.one;

			while (true) {
				
				uv.x += Time.deltaTime ;
				_repeatProgressImage.uvRect = uv;
				yield return delay;

			}

		}

		void  UpdateView(float prog){

			SetRepeatly (false);
			var rand = new Vector2 (prog, 1);

			if (!UseEase) {
				_progressImage.rectTransform.anchorMax = rand;
				return;
			}

		
			if(_tweener!=null){
				_tweener.Kill (false);

			}
			_tweener  = _progressImage.rectTransform.DOAnchorMax( rand, EaseTime).SetEase (Ease.OutCirc);
				
			
		}

		DG.Tweening.Tweener _tweener;

		public void Reset(){
			
			Progress = 0;
		}

		void  Awake(){
			
			if(ResetOnAwake){
				
				Reset ();
			}
		}
	}
}
