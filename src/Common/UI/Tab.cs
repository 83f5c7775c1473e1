/*
 * Tab pages driven by toggles. Awake hides all content, hooks each header so that turning it on
 * shows its page and hides the previous one, then switches on the default page. SwitchTo only sets
 * a header's isOn, so the page changes through the toggle listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI {
	public class Tab : MonoBehaviour
	{
		[System.Serializable]
		public class TabPage
		{
			public Toggle	Header;
			public GameObject	Content;
		}

		[SerializeField]
		TabPage[] Pages;
		[SerializeField]
		int defaultActivePage;

		TabPage	m_activePage;
		void Awake ()
		{
			if(Pages.Length == 0)
			{
				return; 
			}

			for(int i =0; i < Pages.Length; i ++)
			{
				var page  = Pages[i];

				SetPageActive(page, false);
				page.Header.onValueChanged.AddListener((bool isOn) => {

					if(isOn)
					{
						OnToggleToPage(page);
					}
				});
			}

			// defaultActivePage must index into Pages. m_activePage is set before isOn, so the
			// listener sees the page as already active and returns early.
			m_activePage = Pages[defaultActivePage];
			Pages[defaultActivePage].Header.isOn = true;
			SetPageActive(Pages[defaultActivePage], true);
		}

		public void SwitchTo(int index)
		{
			if(index >= 0 && index < Pages.Length && Pages[index] != m_activePage)
			{
				Pages[index].Header.isOn = true;
			}
		}

		void OnToggleToPage(TabPage page)
		{
			if(page == null)
			{
				return;
			}

			if(page == m_activePage)
			{
				return;
			}

			if(m_activePage != null)
			{
				SetPageActive(m_activePage, false);
			}

			m_activePage = page;
			SetPageActive(m_activePage ,true);
		}

		void SetPageActive(TabPage page, bool isActive)
		{
			page.Content.SetActive(isActive);
		}
	}

}
