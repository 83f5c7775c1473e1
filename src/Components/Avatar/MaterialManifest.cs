/*
 * Keeps, per character, a list of mesh names with the material ids allowed on each, read from and
 * written to MaterialManifest JSON through LitJson. At runtime Load reads the manifest from
 * Resources and stamps the character; lookups then find a mesh's config by exact name, validate a
 * material id, and load Avatar/{character}/Materials/{mesh}/{material} through a shared material
 * cache. ResetMeshes and ResetPrefabMaterials rebuild the lists from mesh names and the materials
 * found in Resources before Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace
namespace Components.Avatar
{
    [Obfuscation(Exclude = true, Feature = "all", ApplyToMembers = true)]
    public class MaterialManifest
    {
        #region 静态数据结构
        // 材质配置，指定数组下标的材质用于该下标网格(Mesh)
        [Obfuscation(Exclude = true, Feature = "all", ApplyToMembers = true)]
        public class MaterialConfig
        {
            public string mesh = ""; // 对应网格名称
            public string[] materials; // 对应材质id列表
        }

        #endregion


        // 材质管理器
        private static MaterialCacheMgr m_matCacheMgr;
        /// <summary>
        /// Created on first access and shared by all manifests.
        /// </summary>
        protected static MaterialCacheMgr MatCacheMgr
        {
            get { return m_matCacheMgr ?? (m_matCacheMgr = MaterialCacheMgr.Get("Avatar")); }
        }


        public MaterialConfig[] configs;
        public AvatarCharacter character;


        private string _characterId; // 角色id


        // 重置材质身体名称。
        public void ResetMeshes(string[] meshes)
        {
            // Existing configs are dropped first, so null or empty input leaves configs null.
            configs = null;
            if (meshes == null || meshes.Length == 0)
                return;

            configs = new MaterialConfig[meshes.Length];
            for (var i = 0; i < meshes.Length; i++)
            {
                configs[i] = new MaterialConfig { mesh = meshes[i] };
            }
        }


        // 从部件预设自动填充材质。
        public void ResetPrefabMaterials(string avatarName)
        {
            if (configs == null)
                return;

            foreach (var config in configs)
            {
                // Reads from avatarName's folder rather than the character field; only material
                // names are kept and each asset is unloaded right after.
                var materials = Resources.LoadAll<Material>($"Avatar/{avatarName}/Materials/" + config.mesh);
                // A mesh with no materials keeps whatever list it already had, which is null right
                // after ResetMeshes.
                if (materials == null || materials.Length == 0)
                    continue;

                config.materials = new string[materials.Length];
                for (var i = 0; i < materials.Length; i++)
                {
                    var mat = materials[i];
                    config.materials[i] = materials[i].name;
                    Resources.UnloadAsset(mat);
                }
            }
        }


        // 根据网格名称搜索材质配置。
        private MaterialConfig GetConfigByMesh(string meshId)
        {
            if (string.IsNullOrEmpty(meshId))
                return null;

            // Exact, case-sensitive match; the first config wins when mesh names repeat.
            return configs.FirstOrDefault(c => c.mesh == meshId);
        }


        // 获取某个网格身体的所有材质。
        public IEnumerable<string> GetMeshMaterial(string meshId)
        {
            // Lazy iterator: nothing is looked up until enumeration, and an unknown mesh or
            // missing list yields an empty sequence.
            var config = GetConfigByMesh(meshId);
            if (config == null || config.materials == null)
                yield break;

            foreach (var matId in config.materials)
            {
                yield return matId;
            }
        }


        // 获取指定网格随机材质ID。
        public string RandomMaterialId(string meshId)
        {
            var config = GetConfigByMesh(meshId);
            if (config == null)
                return null;

            if (config.materials == null)
                return null;

            // Uniform pick over the listed ids, since the integer Range excludes its upper bound.
            return config.materials[Random.Range(0, config.materials.Length)];
        }


        // 获取指定网格默认材质ID。
        public string DefaultMaterialId(string meshId)
        {
            var config = GetConfigByMesh(meshId);
            if (config == null)
                return null;

            if (config.materials == null || config.materials.Length == 0)
                return null;

            // The first listed id serves as the default.
            return config.materials[0];
        }


        // 判断材质部件是否存在。
        public bool HasMaterial(string meshId, string matId)
        {
            if (string.IsNullOrEmpty(meshId) || string.IsNullOrEmpty(matId))
                return false;

            var config = GetConfigByMesh(meshId);
            if (config == null)
            {
                PrettyLog.Warn("Cannot find avatar's meshId {0}", meshId);
                return false;
            }

            // Missing configs and absent ids are both logged as warnings, while callers only see
            // false.
            var r = config.materials != null && config.materials.Contains(matId);
            if (r == false)
            {
                PrettyLog.Warn("Cannot find material '{0}' for mesh {1}", matId, meshId);
            }

            return r;
        }


        // 加载材质
        public Material LoadMaterial(string meshId, string matId)
        {
            if (string.IsNullOrEmpty(matId))
            {
                PrettyLog.Warn("Invalid material on mesh '{0}'", meshId);
                return null;
            }

            if (!HasMaterial(meshId, matId))
                return null;

            // E.g. mesh "body" and id "red" for character X give Avatar/X/Materials/body/red,
            // passed with a loader that reads it from Resources.
            var path = $"Avatar/{character}/Materials/{meshId}/{matId}";
            return MatCacheMgr.GetCachedMat(path, () => Resources.Load<Material>(path));
        }


        public void Save(string folder)
        {
            const string manifestFile = "MaterialManifest.json";
            var filePath = Path.Combine(folder, manifestFile);
            // On serialization failure an empty file is still written, and the write's error then
            // replaces the serialization error in the final check.
            if (ToJson(out var json, out var error))
            {
                GameBase.TextFile.writeFile(filePath, json, false, out error);
            }
            else
            {
                PrettyLog.Error("Failed to jsonify material manifest: \n{0}", error);
                GameBase.TextFile.writeFile(filePath, "", false, out error);
            }

            if (!string.IsNullOrEmpty(error))
            {
                PrettyLog.Error("Failed to write material manifest: \n{0}", error);
            }
        }


        public static MaterialManifest Load(AvatarCharacter character)
        {
            const string manifestFile = "MaterialManifest.json";
            var folder = $"Avatar/{character}/";
            // Resources paths omit the extension, so this resolves
            // Avatar/{character}/MaterialManifest.
            var assetName = Path.GetFileNameWithoutExtension(manifestFile);

            var manifestText = Resources.Load<TextAsset>(folder + assetName).text;
            if (FromJson(manifestText, out var elements, out var error))
            {
                // The argument overrides any character stored in the JSON, so LoadMaterial builds
                // paths for the requested character.
                elements.character = character;
                return elements;
            }

            PrettyLog.Error("Failed to load material manifest: {0}", error);
            return null;
        }

        public bool ToJson(out string json, out string error)
        {
            json = "";
            error = "";

            try
            {
                json = JsonMapper.ToJson(this);
            }
            catch (JsonException e)
            {
                error = e.Message;
            }

            // Success means any non-empty output; a caught JsonException leaves json empty and
            // returns false with its message.
            return !string.IsNullOrEmpty(json);
        }


        public static bool FromJson(string json, out MaterialManifest elements, out string error)
        {
            elements = null;
            error = "";

            // Empty input fails with an empty error message and no exception.
            if (string.IsNullOrEmpty(json))
                return false;

            try
            {
                elements = JsonMapper.ToObject<MaterialManifest>(json);
            }
            catch (JsonException e)
            {
                error = e.Message;
            }

            return elements != null;
        }
    }
}
