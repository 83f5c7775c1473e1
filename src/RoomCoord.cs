/*
 * Scene-placed component that exposes card layout settings through a static Instance set in Awake.
 * Instance is null until some instance wakes, and the last one to wake replaces any earlier one.
 */
using UnityEngine;
using System;

/*
 * 房间测试区,
 * 继承monoBehaviour,是为了写在prefab里面,
 * 测试数据等等.
 */
public class RoomCoord : MonoBehaviour
{
    public const float CardMarginZ = -0.01f;

    [Serializable]
    public class CardCoord {
        public float MarginX = 30;
        public float Scale = 2;
    }

    #region 手牌相关
    public CardCoord HandCardCoord;
    public CardCoord BottomHandCardCoord;
    #endregion

    //上级下级座位选牌偏移量
    public Vector3 CardSelectOffset = new Vector3(0,40,0);

    #region 单例专区
    public static RoomCoord Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }
    #endregion

    #region 静态属性区域
	//牌的数量.
	public int MaxCardCount 
    {
        get{
            // Card count is 15 only for the "3DPDK15" game sign; every other game uses 16.
            return Common.AppController.GameSign == "3DPDK15" ? 15 : 16;
        }
	}
    #endregion
}
