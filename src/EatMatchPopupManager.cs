/*
 * Drives a chain of up to three EatMatchPopup levels where the player picks an eat combination for
 * a hit card. A model from UpdateModel either hides everything or stores its callback and calls
 * Show, which resets the picks and fills the first popup from the tree's root list. Each pick in
 * OnSelectChange records that level's row and opens the next popup when the tree has options under
 * it. Otherwise, or at the third level, SubmitSelection builds a three-entry TEatType array padded
 * with etNull. It passes that array to the model's callback and then to EatEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using ScripCardType;
using Components;
using UnityEngine.Events;

public class EatMatchPopupManager : ModelingViewInTime<EataMatchModel>
{
    #region 事件
    [System.Serializable]
    public class TEatEvent : UnityEvent<TEatType[]> { }
    #endregion

    #region 公共属性
    /// <summary>
    /// 玩家进行匹配后事件
    /// </summary>
    public TEatEvent EatEvent;
    #endregion

    #region 私有变量
    /// <summary>
    /// 各个层级的选择下标
    /// </summary>
    private int[] m_selectIndex = new int[3];
    #endregion

    #region 外观
    /// <summary>
    /// 执行吃匹配后回调
    /// </summary>
    private System.Action<TEatType[]> onMatch;
    #endregion

    #region 公共组件
    /// <summary>
    /// 第一级匹配
    /// </summary>
    public EatMatchPopup EatPopup;
    /// <summary>
    /// 第二级匹配
    /// </summary>
    public EatMatchPopup MatchPopup1;
    /// <summary>
    /// 第三级匹配
    /// </summary>
    public EatMatchPopup MatchPopup2;
    /// <summary>
    /// 背景
    /// </summary>
    public GameObject Background;
    #endregion

    #region 保护变量
    /// <summary>
    /// 吃匹配 三级树
    /// null 代表无吃 保留
    /// </summary>
    private List<TEatType>[] m_eatTypeTree;

    /// <summary>
    /// 牌的编号
    /// </summary>
    private TScripCardNo m_cardNo;
    #endregion

    #region 生命周期
    void Awake()
    {
        EatPopup.gameObject.SetActive(false);
        MatchPopup1.gameObject.SetActive(false);
        MatchPopup2.gameObject.SetActive(false);
    }
    #endregion

    protected override void UpdateModel(EataMatchModel model, ref float timeTaken)
    {
        // The callback is replaced by every model, including a hide model, whose onMatch is null.
        onMatch = model.onMatch;
        if (model.show)
        {
            Show(model.hitCard, model.eatTypeTree);
        }
        else
        {
            Hide();
        }
    }
    #region 公共方法

    public void Show(TScripCardNo cardNo, List<TEatType>[] eatTypeTree)
    {
        m_eatTypeTree = eatTypeTree;
        m_cardNo = cardNo;
        // -1 marks each level as not yet picked, so a new Show discards earlier picks.
        m_selectIndex[0] = -1;
        m_selectIndex[1] = -1;
        m_selectIndex[2] = -1;
        var ld = generateLevelData(0);
        EatPopup.Show();
        EatPopup.UpdateView(ld);
        Background.SetActive(true);
    }

    public void Hide()
    {
        // Background's active flag doubles as the shown state, so a repeated Hide does nothing.
        if (!Background.activeSelf) return;
        EatPopup.Hide();
        MatchPopup1.Hide();
        MatchPopup2.Hide();
        Background.SetActive(false);
    }

    private void SubmitSelection(int levelCount)
    {
        TEatType[] eatType = new TEatType[3];
        int i;
        // Picked levels take their chosen type; a submit after level 2 yields {pick0, pick1,
        // etNull}.
        for (i = 0; i < levelCount; i++)
        {
            eatType[i] = GetLevelEatType(i);
        }
        for (; i < 3; i++)
        {
            eatType[i] = TEatType.etNull;
        }
        // The model's callback runs before the EatEvent listeners.
        if (onMatch != null) onMatch(eatType);
        EatEvent.Invoke(eatType);
    }

    public void OnSelectChange(EatMatchPopup pop, int index)
    {
        if (pop == EatPopup)
        {
            m_selectIndex[0] = index;
            var ld = generateLevelData(1);
            // An empty next level makes the first pick final.
            if (ld.Count > 0)
            {
                MatchPopup1.Show();
                MatchPopup1.UpdateView(ld);
                // A new first-level pick drops any third-level popup opened from the previous
                // pick.
                MatchPopup2.Hide();
            }
            else
            {
                SubmitSelection(1);
            }
        }
        else if (pop == MatchPopup1)
        {
            m_selectIndex[1] = index;
            var ld = generateLevelData(2);
            if (ld.Count > 0)
            {
                MatchPopup2.Show();
                MatchPopup2.UpdateView(ld);
            }
            else
            {
                SubmitSelection(2);
            }
        }
        else if (pop == MatchPopup2)
        {
            m_selectIndex[2] = index;
            SubmitSelection(3);
        }
    }
    #endregion

    #region 私有方法
    List<TScripCardNo[]> generateLevelData(int level)
    {
        int ind = GetLevelEatTypeIndex(level);
        return EatTypeToCardList(m_eatTypeTree[ind]);
    }

    /// <summary>
    /// 获取指定层级的吃匹配下标
    /// </summary>
    /// <param name="level">层级</param>
    /// <returns></returns>
    private int GetLevelEatTypeIndex(int level)
    {
        int index = 0;
        if (level == 1)
        {
            // Level-1 lists follow the root list at the picked type's value plus one; a type of
            // value 2 reads list 3.
            index = (int)m_eatTypeTree[0][m_selectIndex[0]] + 1; //eatTree 中的index 按选择递减从 0 开始 但不包含 etNull;爆出时把etNull加上了 现在要减去
        }
        else if (level == 2)
        {
            int index1 = (int)m_eatTypeTree[0][m_selectIndex[0]] + 1;
            // Level-2 lists come in blocks of six per level-1 list; with index1 = 3 and a second
            // pick of value 4 this gives 3 * 6 + 1 + 4 = 23.
            index = index1 * 6 + 1 + (int)m_eatTypeTree[index1][m_selectIndex[1]]; //etNull在树上已经包含且永被选择 所以不将etNull加入树中
        }
        // Level 0 always reads the root list at index 0.
        return index;
    }

    /// <summary>
    /// 获取指定层级的吃匹配枚举
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private TEatType GetLevelEatType(int level)
    {
        // The level's entry in m_selectIndex must already hold a valid row; -1 would fail the list
        // lookup.
        return m_eatTypeTree[GetLevelEatTypeIndex(level)][m_selectIndex[level]];
    }

    /// <summary>
    /// 将吃匹配枚举转下表牌编号列表
    /// </summary>
    /// <param name="eatTypes"></param>
    /// <returns></returns>
    private List<TScripCardNo[]> EatTypeToCardList(IEnumerable<TEatType> eatTypes)
    {
        var ld = new List<TScripCardNo[]>();
        foreach (var eatType in eatTypes)
        {
            // CardHelper turns each eat type together with the hit card into one card-number
            // array, so rows follow the tree list's order.
            ld.Add(CardHelper.EatTypeToCardList(m_cardNo, eatType));
        }
        return ld;
    }
    #endregion
}
