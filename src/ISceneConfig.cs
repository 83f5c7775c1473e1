/// <summary>
/// Describes a scene by its build index, its SceneType and the SceneTypes of its sub-scenes.
/// </summary>
public interface ISceneConfig
{
    int BuildIndex { get; }

    SceneType SceneType { get; }

    SceneType[] SubScenes { get; }
}
