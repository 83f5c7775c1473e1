// Stand-in for Unity's AssetBundle Manager (namespace AssetBundles): the part files import the namespace and take
// nothing from it; it holds the manager component, which loads nothing.
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
    }
}
