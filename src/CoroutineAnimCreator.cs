/*
 * Coroutine tweens for a transform's local position, rotation and scale and for a UI graphic's
 * colour, plus delay and chaining helpers. Each tween measures progress in real time since
 * startup, so time scale has no effect, shapes it through an optional curve that defaults to a
 * linear 0-to-1 ramp, snaps to the target once progress reaches 1 and then runs the callback. Only
 * PositionToTarget starts its own coroutine, on the given behaviour; the other enumerators must be
 * passed to StartCoroutine by the caller.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

internal static class CoroutineAnimCreator {
  public static void PositionToTarget(MonoBehaviour obj, float duration, Vector3 to, AnimationCurve curve = null, Action callBack = null) {
    obj.StartCoroutine(CoPositionToTarget(obj.transform, duration, to, curve, callBack));
  }

  public static IEnumerator CoPositionToTarget(Transform obj, float duration, Vector3 to, AnimationCurve curve = null, Action callBack = null) {
    var timeStart = Time.realtimeSinceStartup;
    var fromPos = obj.localPosition;
    var dis = to - obj.localPosition;
    if(curve == null) {
      curve = new AnimationCurve();
      curve.AddKey(0, 0);
      curve.AddKey(1, 1);
    }

    // Progress is elapsed real seconds over duration, e.g. 0.3 s into a 1.2 s tween gives 0.25;
    // the loop yields before each step, so the first change appears on the next frame.
    var progress = (Time.realtimeSinceStartup - timeStart) / duration;
    // The callback sits in finally, so it runs whenever the enumerator leaves the try block,
    // including when it is disposed early or throws.
    try {
      while(progress < 1f) {
        yield return null;
        var f = curve.Evaluate(progress);
        obj.localPosition = fromPos + dis * f;
        progress = (Time.realtimeSinceStartup - timeStart) / duration;
      }

      obj.localPosition = to;
    } finally {
      callBack?.Invoke();
    }
  }

  public static IEnumerator RotationToTarget(Transform obj, float duration, Vector3 to, AnimationCurve curve = null, Action callBack = null) {
    var timeStart = Time.realtimeSinceStartup;
    var fromRot = obj.localRotation;
    var toRot = Quaternion.Euler(to);
    if(curve == null) {
      curve = new AnimationCurve();
      curve.AddKey(0, 0);
      curve.AddKey(1, 1);
    }

    var progress = (Time.realtimeSinceStartup - timeStart) / duration;
    while(progress < 1f) {
      yield return null;
      // Blends from the start rotation to the target by the plain time fraction.
      obj.localRotation = Quaternion.Lerp(fromRot, toRot, progress);
      progress = (Time.realtimeSinceStartup - timeStart) / duration;
    }

    obj.localRotation = toRot;
    callBack?.Invoke();
  }

  public static IEnumerator ScaleTo(Transform obj, float duration, Vector3 to, AnimationCurve curve = null, Action callBack = null) {
    var timeStart = Time.realtimeSinceStartup;
    var fromScale = obj.localScale;
    var dis = to - fromScale;
    if(curve == null) {
      curve = new AnimationCurve();
      curve.AddKey(0, 0);
      curve.AddKey(1, 1);
    }

    var progress = (Time.realtimeSinceStartup - timeStart) / duration;
    while(progress < 1f) {
      yield return null;
      var f = curve.Evaluate(progress);
      obj.localScale = fromScale + dis * f;
      progress = (Time.realtimeSinceStartup - timeStart) / duration;
    }

    obj.localScale = to;
    callBack?.Invoke();
  }

  public static IEnumerator ColorToTarget(Graphic obj, float duration, Color to, AnimationCurve curve = null, Action callBack = null) {
    var timeStart = Time.realtimeSinceStartup;
    var from = obj.color;
    var dis = to - from;
    if(curve == null) {
      curve = new AnimationCurve();
      curve.AddKey(0, 0);
      curve.AddKey(1, 1);
    }

    var progress = (Time.realtimeSinceStartup - timeStart) / duration;
    while(progress < 1f) {
      yield return null;
      var f = curve.Evaluate(progress);
      // Each colour channel, alpha included, moves by the curve value times its difference, e.g.
      // alpha 0 to 1 at f = 0.5 gives 0.5.
      obj.color = from + dis * f;
      progress = (Time.realtimeSinceStartup - timeStart) / duration;
    }

    obj.color = to;
    callBack?.Invoke();
  }

  public static IEnumerator DelayAction(float delay, Action action) {
    // WaitForSeconds uses scaled time, unlike the real-time clock of the tweens.
    yield return new WaitForSeconds(delay);
    action();
  }

  /// <summary>
  /// Waits for a coroutine that is already running to finish, then runs the action if it is not
  /// null; the returned enumerator must itself be started as a coroutine.
  /// </summary>
  public static IEnumerator Then(this Coroutine first, Action action) {
    yield return first;
    if(action != null) {
      action.Invoke();
    }
  }
}
