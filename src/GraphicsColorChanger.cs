/*
 * Tints a button image and a list of table objects with a theme colour chosen from a per-game
 * palette. The palette is the first ThemeColorSet whose signs contain the current game sign, or
 * the default colours otherwise. Init must run before the index is set, because applying a colour
 * writes to the button image and the wrapped components. Each applied index is also reported and
 * saved per user name under the game sign plus Key. LoadColor reads that saved index back, falling
 * back to defaultColorIndex.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[Serializable]
public class ThemeColorSet
{
	public string[] gameSigns;

	public Color[] availableColors;

	public bool ContainsGame(string gameSign)
	{

		return gameSigns.Contains(gameSign);
	}
}

public class GraphicsColorChanger : MonoBehaviour
{
	/// <summary>
	/// Hides the difference between UI graphics, renderers and materials behind one colour setter
	/// that tweens to the new colour over one second with DOTween.
	/// </summary>
	private class ColorComponentWrapper
	{
		private Action<Color> setColorFunc;

		private const float colorTweenTime = 1f;

		public Color color
		{
			set
			{
				setColorFunc(value);
			}
		}

		public ColorComponentWrapper(Graphic g)
		{
			setColorFunc = delegate(Color c)
			{
				g.DOColor(c, 1f);
			};
		}

		public ColorComponentWrapper(Renderer r)
		{
			setColorFunc = delegate(Color c)
			{
				// Tweens the shared materials, so every renderer using the same materials changes
				// colour too.
				Material[] sharedMaterials = r.sharedMaterials;
				foreach (Material m in sharedMaterials)
				{
					m.DOColor(c, 1f);
				}
			};
		}

		public ColorComponentWrapper(Material m)
		{
			setColorFunc = delegate(Color c)
			{
				m.DOColor(c, 1f);
			};
		}

		public ColorComponentWrapper(Action<Color> setColor)
		{
			setColorFunc = setColor;
		}
	}

	public List<GameObject> tableComponents = new List<GameObject>();

	public Color[] defaultColors;

	public ThemeColorSet[] gameColorSets;

    /// <summary>
    /// 若皆未读取过则取此主题索引习惯桌底色处理
    /// </summary>
    public int defaultColorIndex = 0;

    public Color battleDefaultColor = Color.clear;

	/// <summary>
	/// 主题类型标示（牌桌:null/长牌:card）
	/// </summary>
	public string Key;

	private Image _buttonImage;

	private List<ColorComponentWrapper> _managedGraphics = new List<ColorComponentWrapper>();

	private int _currentColorIndex;

	private bool isFeatureOn = false;

    [SerializeField]
    private bool autoInit;

	public int CurrentColorIndex
	{
		get
		{
			return _currentColorIndex;
		}
		set
		{
			// Wraps the index into range; with 4 colours, 4 becomes 0 and -1 becomes 3. The new
			// colour is applied immediately.
			_currentColorIndex = (int)Mathf.Repeat(value, GameColors.Length);
			ApplyColor(CurrentColor);
		}
	}

	public Color CurrentColor
	{
		get
		{
			if (GameColors.Length == 0)
			{
				return Color.white;
			}
			int currentColorIndex = CurrentColorIndex;
			// If the index is out of range, the first colour is used; an empty palette gives
			// white.
			if (currentColorIndex < 0 || currentColorIndex >= GameColors.Length)
			{
				return GameColors[0];
			}
			return GameColors[CurrentColorIndex];
		}
	}

	private Color[] GameColors
	{
		get
		{
			// The palette is looked up again on every access, so a change of game sign changes
			// which colours the index refers to.
			string gameSign = AppController.GameSign;
			if (gameColorSets != null)
			{
				ThemeColorSet themeColorSet = gameColorSets.FirstOrDefault((ThemeColorSet set) => set.ContainsGame(gameSign));
				if (themeColorSet != null)
				{
					return themeColorSet.availableColors;
				}
			}
			return defaultColors;
		}
	}

	private void Awake()
	{
		// When the feature is off, the object is deactivated. When it is on, the desk default is
		// loaded before Init so that LoadColor can fall back to it.
		if (isFeatureOn)
		{
            if (autoInit)
            {
                loadDefaultDeskColor();
                Init();
            }
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

    private void loadDefaultDeskColor()
    {
        if (string.IsNullOrEmpty(AppController.GameSign))
        {
            return;
        }

        // A value that fails to parse leaves result at 0, so it sets index 0. A missing or empty
        // value leaves the serialized default unchanged.
        Common.GameConfig.ConfigItem config = Configs.GetGameConfig(AppController.GameSign) as Common.GameConfig.ConfigItem;
        string str = config.getPrivateConfigValue("defaultDeskColor");
        if (!string.IsNullOrEmpty(str))
        {
            int result = 0;
            int.TryParse(str, out result);
            defaultColorIndex = result;
        }
    }

	public void Init()
	{
        if (!isFeatureOn)
            return;

		_buttonImage = GetComponent<Image>();
		UpdateComponents();
		LoadColor();
	}

	private void UpdateComponents()
	{
		// The list is cleared first, so calling Init again does not duplicate wrappers. A Graphic
		// wins over a Renderer, and objects with neither are skipped.
		_managedGraphics.Clear();
		if (tableComponents == null)
		{
			return;
		}
		foreach (GameObject tableComponent in tableComponents)
		{
			if (!(tableComponent == null))
			{
				Graphic graphic = tableComponent.GetComponent<Graphic>();
				if (graphic != null)
				{
					_managedGraphics.Add(new ColorComponentWrapper(graphic));
					continue;
				}
				Renderer tableRenderer = tableComponent.GetComponent<Renderer>();
				if (tableRenderer != null)
				{
					_managedGraphics.Add(new ColorComponentWrapper(tableRenderer));
				}
			}
		}
	}

	public void NextColor()
	{
		NextColor(false);
	}

	public void NextColor(bool isAutoChange)
	{
		CurrentColorIndex++;

		// Automatic changes skip all reporting; a user change is always reported, then routed by
		// Key: empty means room, "card" in any case means card, and anything else logs an error.
		if (isAutoChange) return;

		GAImportBase.UserChangeTheme(Key, CurrentColorIndex);
		if (string.IsNullOrEmpty(Key)) {			
			GAImportRoom.ChangeRoomTheme(CurrentColorIndex);
		} else if (string.Equals(Key, "card", StringComparison.OrdinalIgnoreCase)) {
			GAImportRoom.ChangeCardTheme(CurrentColorIndex);
		} else {
            DebugWrapper.LogError("Invalid GraphicColorChanger.Key: " + Key, this);
		}
	}

	private void ApplyColor(Color color)
	{
		_buttonImage.color = color;
		foreach (ColorComponentWrapper item in _managedGraphics)
		{
			item.color = color;
		}
		if (!AppController.Instance.IsReplay)
		{			
			GAImportBase.ChangeTheme(Key, CurrentColorIndex);
		}
		// The index is saved on every application, including the one made by LoadColor.
		PlayerArchiveMgr.instance().SetGameThemeIndex(Components.App.gameArchive.LastLoginInfo.userName, AppController.GameSign + Key, CurrentColorIndex);
	}

	private void LoadColor()
	{
		CurrentColorIndex = PlayerArchiveMgr.instance().GetGameThemeIndex(Components.App.gameArchive.LastLoginInfo.userName, AppController.GameSign + Key, defaultColorIndex);
	}
}
