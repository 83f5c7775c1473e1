/*
 * Exposes the current room's shared desk elements and modules through the static Current, set in
 * Awake. The most recently awakened instance is the one returned.
 */
using UnityEngine;

using Components.Effect.DynamicUI;

namespace Common
{
public class RoomPublic : MonoBehaviour
{
	[Header("基础元素")]
	public SpriteRenderer ImgDeskLogo;

	public Material ImgDeskBorder;

	public Material ImgDesk;

	[Header("基础模块")]
    public GraphicsColorChanger ColorChanger;

	public RoomThemeSwitcher ThemeSwitcher;

	public GameObject NetworkWeakView;

	public RoomInfo RoomInfo;

	public static RoomPublic Current { get; private set; }

	private void Awake()
	{
		Current = this;
    }
}
}
