/*
 * Puts a count label on each group of identical cards in a card list arranged by a CardsLayout
 * that has a sorter. The list is walked in order, and the sorter's group function gives how many
 * cards each group spans. Each label is parented to the card picked by
 * FindAttachedCardIndexInGroup and styled by whether the group is a dun or a normal boomb. Labels
 * are cached per list, keyed by its hash code, and per card value, so later calls reuse them and
 * destroy those whose values are gone.
 */
using System.Collections.Generic;
using System.Linq;
using Components.Card;
using NCGZ;
using UnityEngine;

namespace NCGZ.View {
public class CardCounter : MonoBehaviour {
  [SerializeField]
  private DunBoombSetting dunBoombSetting = new DunBoombSetting(NCGZAI.dunBoombSetting);

  [SerializeField]
  private CardCounterNumber _num;
  [SerializeField]
  private Vector3 _textRotation = new Vector3(90, 0, 0);
  [SerializeField]
  private Vector3 _posOffset = Vector3.zero;

  class GroupNumberMap : Dictionary<int, CardCounterNumber> {
  }

  /// <summary>
  /// The outer key is the card list's GetHashCode, the inner key the card Value.
  /// </summary>
  Dictionary<int, GroupNumberMap> _mapList2GroupNumbers = new Dictionary<int, GroupNumberMap>();

  public void Clear() {
    // Drops the cached maps without destroying their labels.
    _mapList2GroupNumbers.Clear();
  }

  public void CountCards(CardListObject cards, CardListObject a, ICardsLayout layout) {
    // Lists laid out another way, or without a sorter, get no labels and their existing labels are
    // left as they are.
    if (!(layout is CardsLayout)) {
      return;
    }
    var cardLayout = (CardsLayout)layout;
    if (cardLayout.Sorter == null) {
      return;
    }
    var lookup = cards.GetHashCode();
    GroupNumberMap numberMap;
    var numberMapExist = _mapList2GroupNumbers.TryGetValue(lookup, out numberMap);
    // An emptied list destroys its labels and drops its cache entry.
    if (cards.IsEmpty) {
      if (numberMapExist) {
        ClearGroupNumberMap(numberMap);
        _mapList2GroupNumbers.Remove(lookup);
      }
      return;
    }
    if (!numberMapExist) {
      numberMap = null;
    }
    var getValue = cardLayout.Sorter.GetCardToGroupValue(cards);
    TransformData[] transformDataList = cardLayout.Calculate(cards);
    int i = 0;
    var newMap = new GroupNumberMap();
    // i always points at the first card of the next group and then advances by the group's size.
    while (i < cards.Count) {
      Components.Card.ICardObject card = cards[i];
      var value = card.Value;
      int countInGroup = getValue(card);
      IEnumerable<TransformData> transformDataOfGroup = transformDataList.Skip(i).Take(countInGroup);
      int connectedCardIndex = FindAttachedCardIndexInGroup(transformDataOfGroup) + i;
      CardCounterNumber text;
      // A label for the same value is reused and taken out of the old map, so whatever is left
      // there afterwards belongs to values no longer present. For example, with an old map {A, K}
      // and only kings now, the K label moves over and the A label is destroyed below.
      if (numberMap == null || !numberMap.TryGetValue(value, out text)) {
        text = MakeText();
      } else {
        numberMap.Remove(value);
      }
      text.transform.SetParent(cards[connectedCardIndex].transform, false);
      text.transform.localPosition = _posOffset;
      text.textPrefab.text = countInGroup.ToString();
      text.gameObject.SetActive(true);
      ChinesePokerAI.TCardNo[] cardArr = cards.GetCardNos(i, countInGroup);
      bool isDun = DunBoombSetting.IsDun(cardArr, dunBoombSetting);
      bool isNomalBoomb = DunBoombSetting.IsNomalBoomb(cardArr, dunBoombSetting);
      // A dun shows the second background instead. Other groups use the first, fully opaque for a
      // normal boomb and at 0.67 alpha otherwise.
      text.Background.gameObject.SetActive(!isDun);
      if (!isDun) {
          text.Background.color = isNomalBoomb ? Color.white : new Color(1, 1, 1, 0.67f);
      }
      text.Background2.gameObject.SetActive(isDun);
      newMap[value] = text;
      i += countInGroup;
    }
    ClearGroupNumberMap(numberMap);
    _mapList2GroupNumbers[lookup] = newMap;
  }
  void ClearGroupNumberMap(GroupNumberMap map) {
    if (map == null) { return; }
    foreach (var text in map.Values) {
      Destroy(text.gameObject);
    }
    map.Clear();
  }
  CardCounterNumber MakeText() {
    var text = Instantiate(_num);
    text.textPrefab.transform.localEulerAngles = _textRotation;
    return text;
  }
  //找到要绑定到哪张牌上
  int FindAttachedCardIndexInGroup(IEnumerable<TransformData> transformDataOfGroup) {
    float minX = float.MaxValue;
    float minY = float.MaxValue;
    float minZ = float.MaxValue;
    int index = 0;
    int idxOffset = 0;
    foreach (var transformData in transformDataOfGroup) {
      var transform = transformData;
      var xComp = CompareDimensionValue(transform.position.x, ref minX);
      if(xComp == -1) {
        idxOffset = index;
      } else if(xComp == 0) {
        var yComp = CompareDimensionValue(transform.position.y, ref minY);
        if(yComp == 1) {
          idxOffset = index;
        } else if(yComp == 0) {
          var zComp = CompareDimensionValue(transform.position.z, ref minZ);
          if (zComp == -1) {
            idxOffset = index;
          }
        }
      }
      index++;
    }
    return idxOffset;
  }
  // -1 --> new value
  // 0 --> same value
  // 1 --> old value
  short CompareDimensionValue(float val, ref float benchmark) {
    // Only a smaller value moves the benchmark.
    if (val < benchmark) {
      benchmark = val;
      return -1;
    } else if (val > benchmark) {
      return 1;
    } else {
      return 0;
    }
  }
}
}
