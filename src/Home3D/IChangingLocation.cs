/*
 * A camera-rotation context enum (Home or Room) and a single-method activation interface.
 */
using System;
using Generic;
using UnityEngine;

namespace Home3D
{
    [Serializable]
    public enum ThemeCamRotateContext
    {
        Home,
        Room,
    }

    public interface IActiveDelegate
    {
        void SetActive(bool active);
    }
}
