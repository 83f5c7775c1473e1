/*
 * Avatar enums and constants: body-part categories, characters, emotion, gesture and stance
 * values, resource path patterns and animation event names.
 */
using System;

namespace Components.Avatar
{
    public enum AvatarCategory
    {
        /// <summary>
        /// Unknown is -1, so the real categories run 0 to 5; COUNT (6) is their number and can size
        /// an array indexed by category.
        /// </summary>
        Unknown = -1,
        Eyes = 0,
        Skin = 1,
        Cloth = 2,
        Hair = 3,
        Eyelashes = 4,
        Pants = 5,
        COUNT = 6,
    }

    public enum AvatarCharacter
    {
        Unknown = 0,
        femaleGeneric = 1,
        maleGeneric = 2,
        MaleYoung = 3,
        FemaleYoung = 4,
    }

    public struct AvatarCloseupModel
    {
        public bool canSeeCloseup;
    }

    public static class AvatarConstants
    {
        public const string ResourcesRoot = "Avatar/";
        /// <summary>
        /// These are string.Format patterns. MaterialResDir and MaterialPath extend PresetDir, so
        /// one {0} puts them all under the same folder: string.Format(MaterialPath, "a", "b", "c")
        /// gives "Avatar/a/Materials/b/c".
        /// </summary>
        public const string PresetDir = "Avatar/{0}/";
        public const string MaterialResDir = "Avatar/{0}/Materials/";
        public const string MaterialPath = "Avatar/{0}/Materials/{1}/{2}";
        public const string PrefabsFileName = "AvatarPrefabs";
        public const string MaterialManifestFileName = "MaterialManifest.json";
        public const string PoiConfigFileName = "AvatarPoiConfig";
        public const string AnimationsFileName = "AvatarAnimations";
        /// <summary>
        /// Equals the first group value of AvatarGesture (IdleGroup) and of AvatarStance
        /// (StandingGroup), both 1001, keeping group values above the single ones.
        /// </summary>
        public const int GroupAnimStart = 1001;

        /// <summary>
        /// The values differ from the names: three add a Finish suffix, and the PDK one drops an
        /// underscore.
        /// </summary>
        public static class AnimEvents
        {
            public const string MJ_Win_PiaPai = "MJ_Win_PiaPaiFinish";
            public const string MJ_Win_TuiPai = "MJ_Win_TuiPaiFinish";
            public const string Win_DiuPai = "Win_DiuPaiFinish";
            public const string Poker_Throw_Host = "Win_DiuPaiFinish";
            public const string PDK_Shuai_Pai_Finish = "PDK_ShuaiPaiFinish";
        }
    }

    [Serializable]
    public enum AvatarEmotion
    {
        Peace = 0,
        Blink = 1,
        Speak = 2,
        Laugh = 3,
        Cry = 4,
        Angry = 5,
        Yawn = 6,
        TrashTalk = 7,
    }

    [Serializable]
    public enum AvatarGesture
    {
        StartPose = 0,
        Idle = 1,
        Waiting = 2,
        Victory = 3,
        Defeat = 4,
        Play = 5,
        Hurry = 6,
        DressUp = 7,
        WinGame = 8,
        Jump = 9,
        TrashTalk = 10,
        Generic = 11,
        IdleGroup = 1001,
        PlayGroup = 1002,
    }

    [Serializable]
    public enum AvatarStance
    {
        Standing = 0,
        StandUp = 1,
        SitDown = 2,
        Jump = 3,
        DressUp = 4,
        Generic = 5,
        StandingGroup = 1001,
    }

    [Serializable]
    public enum AvatarStanceGroup
    {
        /// <summary>
        /// Empty is 0, so an unset field reads as Empty.
        /// </summary>
        Empty = 0,
        Standing = 1,
        Sitting = 2,
    }

    public enum IKAction
    {
        Position = 0,
        Rotation = 1,
        LookAt = 2,
    }

    public enum RdAnimCategory
    {
        PlayingCard = 0,
    }
}
