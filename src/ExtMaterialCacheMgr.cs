/*
 * Lets a cache miss be filled by copying a base material and handing the copy to an optional setup
 * action.
 */
using System;
using UnityEngine;

public static class ExtMaterialCacheMgr 
{
    public static Material GetCachedMat(this MaterialCacheMgr mgr, Material baseMat, string key, System.Action<Material> createAction)
    {
        return mgr.GetCachedMat(key, () =>
        {
            var newMat = new Material(baseMat);
            createAction?.Invoke(newMat);
            return newMat;
        });
    }
}
