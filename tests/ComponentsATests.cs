// Tests for src/Components, folders Activity to Login and the root files:
// card layout and sorting, ...
using System.Linq;
using System.Reflection;
using ChinesePokerAI;
using Components.Card;
using Components.Card.Layout;
using UnityEngine;
using Xunit;

public class ComponentsATests
{
    // A card's mesh: the layout only reads the card's size (one unit each way).
    class UnitMesh : MonoBehaviour, ICardMeshHelper
    {
        public void SetLayer(int layer) { }
        public void SetFace(int i) { }
        public Bounds GetMeshBounds() { return new Bounds(Vector3.zero, Vector3.one); }
        public Vector3 GetCardSize() { return Vector3.one; }
        public void SetColor(int materialIdx, Color color) { }
    }

    /// <summary>
    /// Each value becomes one card GameObject with a UnitMesh and a CardObject holding that Value,
    /// in argument order.
    /// </summary>
    static CardListObject Cards(params int[] values)
    {
        var list = new CardListObject();
        foreach (var v in values)
        {
            var go = new GameObject("card" + v);
            go.AddComponent<UnitMesh>();
            var card = go.AddComponent<CardObject>();
            card.Value = v;
            list.Add(card);
        }
        return list;
    }

    /// <summary>
    /// Walks up the base types because GetField does not return private fields declared on a base
    /// class; a name no type declares leaves f null and throws.
    /// </summary>
    internal static void SetField(object target, string name, object value)
    {
        var t = target.GetType();
        FieldInfo f = null;
        for (; f == null && t != null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        f.SetValue(target, value);
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so every test here starts with a reset engine
    /// loop and console logging switched off.
    /// </summary>
    public ComponentsATests()
    {
        EngineLoop.Reset();
        UnityEngine.Debug.WriteToConsole = false;
    }

    [Fact]
    public void CardManagerAnswersNullForAnAreaTypeItHasNoSlotFor()
    {
        var hand = new GameObject("hand").AddComponent<CardArea>();
        var hands = new CardAreaArray(1);
        hands[0] = hand;
        var manager = new GameObject("cards").AddComponent<CardManager>();
        // Only the third slot holds an area array; the test expects Hand to find its hand there
        // and Out with index 1 to give null.
        SetField(manager, "areas", new[] { null, null, hands });

        Assert.Same(hand, manager.GetCardArea(CardAreaType.Hand));
        Assert.Null(manager.GetCardArea(CardAreaType.Out, 1));
    }

    [Fact]
    public void AWaitingShownTwiceRunsItsCancelActionOnceOnABackgroundClick()
    {
        int cancelled = 0;

        // The same waiting is shown twice; a click on the background must cancel it only once,
        // though both calls passed a cancel action.
        Components.CancellableWaiting.CreateInstance("wait", 1f, () => cancelled++);
        Components.CancellableWaiting.CreateInstance("still waiting", 1f, () => cancelled++);
        EngineLoop.RunFrames(120);
        Object.FindObjectOfType<Components.CancellableWaiting>().backgroundBtn.onClick.Invoke();

        Assert.Equal(1, cancelled);
    }

    [Fact]
    public void LinearLayoutCentresTheFirstRowAndWrapsAtMaxNumInRow()
    {
        var layout = new GameObject("layout").AddComponent<LinearLayout>();
        // With unit-size cards, three in one row are centred on x at -0.4, 0 and 0.4, and y rises
        // by one with each card.
        var one = layout.Calculate(Cards(1, 2, 3)).Select(d => d.position).ToArray();
        Assert.Equal(new[] { new Vector3(-0.4f, 0, 0), new Vector3(0, 1, 0), new Vector3(0.4f, 2, 0) }, one);

        // With two cards a row, the first row is centred at -0.2 and 0.2, and the third card
        // starts a new row at z 1.
        SetField(layout, "maxNumInRow", 2);
        var two = layout.Calculate(Cards(1, 2, 3)).Select(d => d.position).ToArray();
        // The wrapped card starts its own row, uncentred, one row margin further on.
        Assert.Equal(new[] { new Vector3(-0.2f, 0, 0), new Vector3(0.2f, 1, 0), new Vector3(0, 0, 1) }, two);
        Assert.Equal(2, layout.CalcRowCount(3));
    }

    [Fact]
    public void LayoutSortsJokersThenTheHostColourThenByColourAndRank()
    {
        var layout = new GameObject("layout").AddComponent<LinearLayout>();
        var sorter = layout.gameObject.AddComponent<CardsSorter>();
        SetField(layout, "sorter", sorter);
        // Club A, Heart 5, Spade K, red joker, Heart K, Heart 5 again.
        var cards = Cards(1, 31, 52, 54, 39, 31);

        sorter.SetHostColor(TCardColor.ccHeart);
        // With hearts as the host colour, the red joker 54 comes first, then the heart K 39 and
        // both heart 5s, then the spade K 52 and the club A 1.
        layout.Sort(cards, null);
        Assert.Equal(new[] { 54, 39, 31, 31, 52, 1 }, cards.Select(c => c.Value));

        // The card counter labels each run of equal cards with its length.
        var count = layout.Sorter.GetCardToGroupValue(cards);
        // The two equal heart 5s count 2 each; every other card counts 1.
        Assert.Equal(new[] { 1, 1, 2, 2, 1, 1 }, cards.Select(count));
    }
}
