/*
 * Option enums with explicit values: cut mode, folder mode, and seven LODReplacement choices;
 * DoNothing is 0, so an unset field holds DoNothing.
 */
namespace AmplifyImpostors
{
    public enum CutMode
    {
        Automatic = 0,
        Manual = 1,
    }

    public enum FolderMode
    {
        RelativeToPrefab = 0,
        Global = 1,
    }

    public enum LODReplacement
    {
        DoNothing = 0,
        ReplaceCulled = 1,
        ReplaceLast = 2,
        ReplaceAllExceptFirst = 3,
        ReplaceSpecific = 4,
        ReplaceAfterSpecific = 5,
        InsertAfter = 6,
    }
}
