/*
 * Shows itself with a stored callback; each button click hides the view and then runs that
 * callback if one was set.
 */
using UnityEngine;

namespace PHZ
{
public class QuickGotoNextView : MonoBehaviour {
    	private System.Action m_Callback;


		public void Show(System.Action callback)
		{
			m_Callback = callback;
			this.gameObject.SetActive(true);
		}


		public void OnClickBtn(){
			this.gameObject.SetActive(false);
			if(null != m_Callback)
			{
				m_Callback();
			}
		}
}
}
