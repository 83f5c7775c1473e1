/*
 * Holds one shared cache per string name, created lazily by Get and kept in a static dictionary;
 * each cache maps string keys to materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialCacheMgr
{
    public static MaterialCacheMgr Get(string key)
    {
        MaterialCacheMgr mgr = null;
        if (!s_instances.TryGetValue(key, out mgr))
        {
            mgr = new MaterialCacheMgr();
            s_instances.Add(key, mgr);
        }
        return mgr;
    }

    private static Dictionary<string, MaterialCacheMgr> s_instances = new Dictionary<string, MaterialCacheMgr>();

    private Dictionary<string, Material> m_cachedMat = new Dictionary<string, Material>();

    public Material GetCachedMat(string key, Func<Material> creator)
    {
        Material mat = null;

        // The creator runs only on a miss, so repeated keys return the same material instance.
        if (!m_cachedMat.TryGetValue(key, out mat))
        {
            mat = creator();
            m_cachedMat.Add(key, mat);
        }

        return mat;
    }
}
