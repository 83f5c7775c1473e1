/*
 * Card view contracts and data: the actions and areas a card moves through, colour modes, and
 * layout and animation interfaces that work on CardListObject. It also holds two "game"-channel
 * messages, one that changes card colours and one that changes an area's layout.
 */
using System;
using UnityEngine;

namespace Components.Card
{
    public enum CardAction
    {
        /// <summary>
        /// Null is -1, so a default CardAction is Deal (0), not Null; Null has to be set
        /// explicitly.
        /// </summary>
        Null = -1,
        Deal = 0,
        GetBase = 1,
        PutBase = 2,
        Out = 3,
        GetPoint = 4,
        DisCard = 5,
        Chi = 6,
        Bi = 7,
        Peng = 8,
        Wei = 9,
        ChouWei = 10,
        Ti = 11,
        Pao = 12,
        BaKuai = 13,
        Win = 14,
        Show = 15,
        Fan = 16,
        FanXing = 17,
        DealFast = 18,
        ShuaiPai = 19,
    }

    public enum CardAreaType
    {
        /// <summary>
        /// Unlike in CardAction, Null here is 0 and so is the default.
        /// </summary>
        Null = 0,
        Init = 1,
        Hand = 2,
        Base = 3,
        Out = 4,
        Point = 5,
        Discard = 6,
        Win = 7,
        Temp = 8,
        HandShow = 9,
        Fan = 10,
        FanXing = 11,
    }

    public enum CardColor
    {
        Default = 0,
        Highlight = 1,
        Lowlight = 2,
        Maskable = 3,
    }

    [Serializable]
    public struct CardSfxRequest
    {
        public float delay;
        public int cardsInfo;
    }

    public interface ICard
    {
        int Value { get; }
        int Point { get; }
    }

    public interface ICardAreaListener
    {
        void OnCardsPreIn(CardListObject currentCards, CardListObject inCards);
        void OnCardsIn(CardListObject currentCards, CardListObject inCards, float inTime);
        void OnCardsOut(CardListObject currentCards, CardListObject outCards);
    }

    public interface ICardEffectPlayer
    {
        float Play(CardListObject cards, CardListObject newCards, ICardsLayout layout);
    }

    public interface ICardMeshHelper
    {
        void SetLayer(int layer);
        void SetFace(int i);
        Bounds GetMeshBounds();
        Vector3 GetCardSize();
        void SetColor(int materialIdx, Color color);
    }

    /// <summary>
    /// Redeclares Value with new to add a setter. Code holding the object as ICard sees only the
    /// getter. A class may satisfy both with one public property or implement the two separately.
    /// </summary>
    public interface ICardObject : ICard
    {
        CardArea cardArea { get; set; }
        new int Value { get; set; }
        CardValue ValueInCards { get; set; }
        Transform transform { get; }
        Vector3 size { get; }
        CardColor ColorMode { get; set; }
        bool isSelected { get; set; }
        bool isCovered { get; set; }
        void SetLayer(int layer);
        Renderer cardRenderer { get; }
        MonoBehaviour monoBehaviour { get; }
    }

    public interface ICardsAnimation
    {
        float GetBlockTime(CardListObject cards, CardListObject newCards, ICardsLayout layout);
        float Run(CardListObject allCards, CardListObject newCards, ICardsLayout layout);
    }

    /// <summary>
    /// Sort gets the current cards and the new ones; Calculate returns an array of TransformData,
    /// the position, rotation and scale struct below.
    /// </summary>
    public interface ICardsLayout<T>
    {
        void Sort(T cards, T newCards);
        TransformData[] Calculate(T cards);
    }

    public interface ICardsValuer
    {
        bool AutoGroup { get; set; }
        void Caculate(CardListObject current, CardListObject @add);
    }

    /// <summary>
    /// None is 0. Count variants sit beside the plain Value and Point sorts, each in Desc and Asc,
    /// and Custom1 to Custom4 take 9 to 12.
    /// </summary>
    public enum SortType
    {
        None = 0,
        ValueDesc = 1,
        ValueAsc = 2,
        PointDesc = 3,
        PointAsc = 4,
        CountValueDesc = 5,
        CountValueAsc = 6,
        CountPointDesc = 7,
        CountPointAsc = 8,
        Custom1 = 9,
        Custom2 = 10,
        Custom3 = 11,
        Custom4 = 12,
    }

    public struct TransformData
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }
}

namespace Components.Card.Updater
{
    /// <summary>
    /// Picks an area by type and index and the target cards by TCardNo, whose 0 is the no-card
    /// value; flashTimes and flashDuration shape the flash.
    /// </summary>
    [GameBase.EventQueueMessage("", "game", Channel = "game")]
    public struct CardColorChangerModel
    {
        public CardAreaType type;
        public int index;
        public ChinesePokerAI.TCardNo[] targets;
        public CardColor color;
        public int flashTimes;
        public float flashDuration;
        public float animTimeTaken;
    }

    /// <summary>
    /// A default LayoutChangerModel asks for SelfHandDefault on area Null, index 0, with no
    /// animation.
    /// </summary>
    [Serializable]
    [GameBase.EventQueueMessage("", "game", Channel = "game")]
    public struct LayoutChangerModel
    {
        public LayoutType layout;
        public CardAreaType areaType;
        public int areaIndex;
        public bool showAnim;
    }

    public enum LayoutType
    {
        SelfHandDefault = 0,
        OtherHandDefault = 1,
        OtherHandVisible = 2,
        HandShow = 3,
        HandShowControl = 4,
        BaseDefault = 5,
        BaseShow = 6,
    }
}
