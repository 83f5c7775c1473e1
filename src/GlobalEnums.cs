/// <summary>
/// Global enums for image output, impostor shape, override flags, texture settings, scene ids, user
/// reporting and effect events.
/// </summary>
public enum ImageFormat
{
    PNG = 0,
    TGA = 1,
}

public enum ImpostorType
{
    Spherical = 0,
    Octahedron = 1,
    HemiOctahedron = 2,
}

/// <summary>
/// A Flags set of powers of two, so overrides combine: NameSuffix | ColorSpace is 10.
/// </summary>
[System.Flags]
public enum OverrideMask
{
    OutputToggle = 1,
    NameSuffix = 2,
    RelativeScale = 4,
    ColorSpace = 8,
    QualityCompression = 16,
    FileFormat = 32,
}

public enum RenderingMaps
{
    Standard = 0,
    Custom = 1,
}

public enum SceneType
{
    /// <summary>
    /// Null is -1 and the ids leave gaps (10, 20 and so on up to 90, with 41 after 40), so a scene
    /// id cannot serve as a dense index.
    /// </summary>
    Null = -1,
    Main = 0,
    ApplicationEntryScenes = 1,
    Home = 2,
    RoomScene = 10,
    FinalBalanceScene = 20,
    MJSchoolScene = 30,
    RoomDefault = 40,
    RoomBakedLight = 41,
    RoomTable = 50,
    PlayerScene = 60,
    GlobalDefault = 70,
    XiaoXiaoLe = 80,
    JiBuQi = 90,
    GlobalTest = 1000,
}

public enum TextureChannels
{
    RGBA = 0,
    RGB = 1,
}

public enum TextureCompression
{
    None = 0,
    Normal = 1,
    High = 2,
    Low = 3,
}

/// <summary>
/// Full is 1, not 0, so default(TextureScale) is 0 and matches no member.
/// </summary>
public enum TextureScale
{
    Full = 1,
    Half = 2,
    Quarter = 4,
    Eighth = 8,
}

[System.Serializable]
public enum UserReportingPlatformType
{
    Default = 0,
    Async = 1,
}

public enum UserReportingState
{
    Idle = 0,
    CreatingUserReport = 1,
    ShowingForm = 2,
    SubmittingForm = 3,
}

public enum XftEventType
{
    CameraShake = 0,
    Sound = 1,
    Light = 2,
    CameraRadialBlur = 3,
    CameraGlow = 4,
    CameraRadialBlurMask = 5,
    CameraColorInverse = 6,
    TimeScale = 7,
}
