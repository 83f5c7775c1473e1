/*
 * Card component that stores the card number, color mode and selection flags, and forwards face,
 * tint, layer and size requests to an ICardMeshHelper. When none is serialized, it takes the
 * helper from the same GameObject. Setting Value redraws the face, and ColorMode tints the
 * materialIdx slot with colors[mode] only when the mode actually changes.
 */
using UnityEngine.Events;
using ChinesePokerAI;
using UnityEngine;

namespace Components.Card
{
public class CardObject : MonoBehaviour, ICardObject, ICard
{
    [SerializeField]
    private ICardMeshHelper m_meshHelper;

    [ArrayLabel(typeof(CardColor))]
    [SerializeField]
    private Color[] colors;
    
    [SerializeField]
    private int materialIdx;

    void Awake()
    {
        if (m_meshHelper == null)
        {
            m_meshHelper = GetComponent<ICardMeshHelper>();
        }
        // m_CardNo starts at 0, so a card whose Value was never set shows face 0 once play starts.
        if (Application.isPlaying && m_CardNo == 0)
        {
            m_meshHelper.SetFace(0);
        }
    }

    public CardArea cardArea { get; set; }

    public int Value
    {
        get
        {
            return m_CardNo;
        }

        set
        {
            m_CardNo = value;
            m_meshHelper.SetFace(m_CardNo);

            UpdateName();
        }
    }

    public int Point
    {
        get
        {
            // Looks up Value in CardsCommon.cardNoToUCardNo and casts the result to int.
            return (int) CardsCommon.cardNoToUCardNo[Value];
        }
    }

    public Bounds MeshBounds { get { return m_meshHelper.GetMeshBounds(); } }

    public Vector3 size { get { return m_meshHelper.GetCardSize(); } }

    public bool isSelected { get; set; }

    public bool isCovered { get; set; }

    public CardColor ColorMode
    {
        set
        {
            // colormode starts at enum value 0, so setting that value first does not tint
            // anything.
            if (value == colormode)
                return;

            int index = (int) value;
            // colors is indexed by the CardColor integer and needs one entry per mode used.
            m_meshHelper.SetColor(materialIdx, colors[index]);
            colormode = value;

        }

        get
        {
            return colormode;
        }
    }

    public void SetLayer(int layer)
    {
        m_meshHelper.SetLayer(layer);
    }

    public Renderer cardRenderer
    {
        get
        {
            // Searches this object and its children on every access, returning the first Renderer
            // found.
            return GetComponentInChildren<Renderer>();
        }
    }

    public MonoBehaviour monoBehaviour
    {
        get
        {
            return this;
        }
    }

    public CardValue ValueInCards
    {
        get
        {
            return cardValue;
        }

        set
        {
            cardValue = value;
            UpdateName();
        }
    }

    void UpdateName()
    {
    }

    Transform ICardObject.transform { get { return transform; } }

    CardValue cardValue;
    int m_CardNo;

    CardColor colormode;
}
}
