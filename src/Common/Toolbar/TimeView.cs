/*
 * On each slow update, writes the local time as zero-padded hours and minutes, for example 09:05.
 */
using Components;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Common.Toolbar {

	public class TimeView : SlowUpdateBehaviour
	{

		[SerializeField]
		private Text	txtTime		= null;
		protected override void OnUpdate ()
		{
			var time = DateTime.Now;
			txtTime.text = string.Format ("{0:D2}:{1:D2}" ,time.Hour , time.Minute);
		}
	}

}
