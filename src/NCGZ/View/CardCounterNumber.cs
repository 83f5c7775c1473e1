/*
 * Count label parts that CardCounter fills in: the text and two alternative backgrounds.
 */
using UnityEngine;
namespace NCGZ.View {
public class CardCounterNumber : MonoBehaviour {
  [SerializeField]
  public SpriteRenderer Background;
  [SerializeField]
  public SpriteRenderer Background2;
  [SerializeField]
  public TextMesh textPrefab;
}
}
