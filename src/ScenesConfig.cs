/*
 * Asset data listing scene entries and global scenes that SceneLoader turns into lookup tables.
 * Each entry pairs a build index with a scene type; normal scenes can also name sub-scenes and the
 * game types they serve, while global scenes report no sub-scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "NORNERIO/Scene config")]
public class ScenesConfig : ScriptableObject {
  public SceneConfig[] scenesConfig;
  public GlobalSceneConfig[] globalScenes;
}

[Serializable]
public class SceneConfig : ISceneConfig {
  public int sceneBuildIndex;
  public SceneType sceneType;
  public SceneType[] subScenes;
  /// <summary>
  /// Used only to choose among several entries that share a scene type.
  /// </summary>
  public Common.GameType[] gameTypes;

  public int BuildIndex => sceneBuildIndex;
  public SceneType SceneType => sceneType;
  public SceneType[] SubScenes => subScenes;
}

[Serializable]
public class GlobalSceneConfig : ISceneConfig {
  public int sceneBuildIndex;
  public SceneType sceneType;

  public int BuildIndex => sceneBuildIndex;
  public SceneType SceneType => sceneType;
  /// <summary>
  /// An empty array, so reading SubScenes.Length works for global scenes too.
  /// </summary>
  public SceneType[] SubScenes => Array.Empty<SceneType>();
}
