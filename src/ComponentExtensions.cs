/*
 * Extension helpers on transforms, game objects and components that walk the child hierarchy to
 * destroy, relayer, search or collect components, and that fetch a component or add it when it is
 * missing. The recursive methods handle each child and then descend into it, depth first, so every
 * level of the hierarchy is covered.
 */
using System.Collections.Generic;
using UnityEngine;
using Generic;

public static class ComponentExtensions {
  public static void DestroyChildren(this Transform component) {
    // Walks from the last child down so the indices stay valid; outside play mode DestroyImmediate
    // removes a child at once, which would shift the later indices if the loop went forward.
    for(int i = component.childCount - 1; i >= 0; i--) {
      var child = component.GetChild(i);
      if(Application.isPlaying) {
        UnityEngine.Object.Destroy(child.gameObject);
      } else {
        UnityEngine.Object.DestroyImmediate(child.gameObject);
      }
    }
  }

  public static void DestroyAllChildren(this Transform component) {
    foreach(Transform child in component) {
      // Each subtree is handled before its root child is passed to the deferred Destroy, so
      // children go bottom-up.
      DestroyAllChildren(child);
      UnityEngine.Object.Destroy(child.gameObject);
    }
  }

  public static void SetLayerRecursively(this GameObject obj, int layer) {
    obj.layer = layer;
    foreach(Transform child in obj.transform) {
      SetLayerRecursively(child.gameObject, layer);
    }
  }

  public static T[] GetComponentsInAllChildren<T>(this Component parent, bool includeSelf = false) {
    var type = typeof(T);
    // Returns null rather than an empty array when T is neither a Component subclass nor an
    // interface.
    if(!type.IsSubclassOf(typeof(Component)) && !type.IsInterface) {
      return null;
    }
    var list = new List<T>();
    if(includeSelf) {
      var self = parent.GetComponent<T>();
      if(self != null) {
        list.Add(self);
      }
    }
    foreach(Transform child in parent.transform) {
      var com = child.GetComponent<T>();
      if(com != null) {
        list.Add(com);
      }
      // Takes at most the first matching component per object, in depth-first pre-order; the
      // recursive call leaves out includeSelf because the child was already checked just above.
      list.AddRange(GetComponentsInAllChildren<T>(child));
    }
    return list.ToArray();
  }

  public static T GetOrAddComponent<T>(this GameObject obj) where T : Component {
    var t = obj.GetComponent<T>();
    if(t == null) {
      t = obj.AddComponent<T>();
    }
    return t;
  }

  public static T GetOrAddComponent<T>(this Component component) where T : Component {
    return component.gameObject.GetOrAddComponent<T>();
  }

  public static Transform FindRecursive(this Transform transform, string childName) {
    // Find resolves a direct child name or path first; only when it misses does the search
    // descend, returning the first depth-first match or null.
    var ct = transform.Find(childName);
    if(ct) {
      return ct;
    }

    foreach(Transform i in transform) {
      ct = FindRecursive(i, childName);
      if(ct) {
        return ct;
      }
    }

    return null;
  }

  public static Canvas GetRootCanvas(this Transform transform) {
    return UIUtils.getRootCanvas(transform);
  }
}
