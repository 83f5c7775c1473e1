// Stand-in for Unity UI (UnityEngine.UI.StencilMaterial): hands out a copy of the base material with the stencil
// values set on it, counted so Remove drops it when nobody holds it.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    public static class StencilMaterial
    {
        sealed class Entry { public Material Base, Custom; public int Count, StencilId, ReadMask, WriteMask; public StencilOp Op; public CompareFunction Compare; public ColorWriteMask ColorMask; }
        static readonly List<Entry> s_List = new List<Entry>();

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask)
            => Add(baseMat, stencilID, operation, compareFunction, colorWriteMask, 255, 255);
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            // Unity also returns baseMat, with a warning, when its shader lacks a stencil or
            // colour-mask property; this stub copies it regardless.
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null) return baseMat;
            foreach (var e in s_List)
                if (e.Base == baseMat && e.StencilId == stencilID && e.Op == operation && e.Compare == compareFunction && e.ReadMask == readMask && e.WriteMask == writeMask && e.ColorMask == colorWriteMask)
                { e.Count++; return e.Custom; }
            var n = new Entry { Base = baseMat, StencilId = stencilID, Op = operation, Compare = compareFunction, ReadMask = readMask, WriteMask = writeMask, ColorMask = colorWriteMask, Count = 1, Custom = new Material(baseMat) };
            n.Custom.name = $"Stencil Id:{stencilID}, Op:{operation}, Comp:{compareFunction}, WriteMask:{writeMask}, ReadMask:{readMask}, ColorMask:{colorWriteMask} ({baseMat.name})";
            n.Custom.SetInt("_Stencil", stencilID); n.Custom.SetInt("_StencilOp", (int)operation); n.Custom.SetInt("_StencilComp", (int)compareFunction);
            n.Custom.SetInt("_StencilReadMask", readMask); n.Custom.SetInt("_StencilWriteMask", writeMask); n.Custom.SetInt("_ColorMask", (int)colorWriteMask);
            s_List.Add(n);
            return n.Custom;
        }
        public static void Remove(Material customMat)
        {
            if (customMat == null) return;
            var e = s_List.Find(x => x.Custom == customMat);
            if (e == null) return;
            // Unity also destroys the copy here; this stub only drops the entry.
            if (--e.Count == 0) s_List.Remove(e);
        }
        public static void ClearAll() => s_List.Clear();
    }
}
