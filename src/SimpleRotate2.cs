/*
 * Spins its transform every frame by Speed degrees per second per local axis.
 */
using UnityEngine;

public class SimpleRotate2 : MonoBehaviour {
  public Vector3 Speed;

  private void Update() {
    transform.Rotate(Quaternion.Euler(Speed * Time.deltaTime).eulerAngles);
  }
}
