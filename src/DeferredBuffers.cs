/*
 * Names deferred render buffers as flags. Each member is its own bit, so they combine bitwise:
 * AlbedoAlpha | NormalDepth is 5.
 */
using System;

[Flags]
public enum DeferredBuffers
{
    AlbedoAlpha = 1,
    SpecularSmoothness = 2,
    NormalDepth = 4,
    EmissionOcclusion = 8,
}
