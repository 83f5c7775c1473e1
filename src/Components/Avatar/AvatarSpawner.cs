/*
 * Builds a skinned avatar for an AvatarPlayer by combining one mesh per item category onto a
 * shared bone skeleton. Spawn can first rebuild the skeleton from the bone prefab, recording every
 * bone by name. It then combines the meshes and notifies the player. For each category,
 * CombineMeshes resolves the item against material availability and skin bindings. It instantiates
 * the element prefab only to read its mesh, materials, bones and blend shapes, then frees it. The
 * collected parts become one new mesh on the skeleton's SkinnedMeshRenderer, and
 * CombineBlendShapes merges the blend shapes by general name at each part's vertex offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Components.Avatar
{
    [PrettyLog.Provider("Avatar", "spawner", "green", "orange")]
    public class AvatarSpawner
    {
        private const string AVATAR_GO_NAME = "character";
        private AvatarPlayer _player;
        private GameObject gameObject
        {
            get { return _player.gameObject; }
        }
        private Transform transform
        {
            get { return _player.transform; }
        }
        public GameObject avatarGo { get; private set; }
        /// <summary>
        /// Bone name to transform, filled by LoadAvatar. With duplicate names the last transform
        /// found wins. CombineMeshes resolves element bone names through this map, so a skeleton
        /// must be loaded before combining.
        /// </summary>
        private Dictionary<string, Transform> _mapBoneTranforms = new Dictionary<string, Transform>();
        /// <summary>
        /// The previous combined mesh; it is destroyed when a new one replaces it.
        /// </summary>
        private Mesh _combinedMesh;

        public AvatarSpawner(AvatarPlayer player)
        {
            _player = player;
        }

        public void Destroy()
        {
            _mapBoneTranforms.Clear();
            AvatarUtils.FreeGo(avatarGo, true);
        }

        public void Spawn(AvatarRuntime runtime, AvatarItemSet itemSet, bool isAutoFillEmpty, bool forceRebuild)
        {
            // Without forceRebuild the existing avatarGo and bone map are reused, so the first
            // Spawn must pass true.
            if (forceRebuild)
            {
                LoadAvatar(runtime);
            }

            CombineMeshes(runtime, itemSet, isAutoFillEmpty);
            _player.NotifySpawnComplete(avatarGo, runtime.character);
        }

        protected void LoadAvatar(AvatarRuntime runtime)
        {
            // The old skeleton and bone map are dropped before a new one is instantiated.
            Destroy();

            // 1. Spawn bones.
            GameObject prefabGo = runtime.prefabs.bonePrefab;
            avatarGo = GameObject.Instantiate(prefabGo, transform.position, transform.rotation);
            avatarGo.name = AVATAR_GO_NAME;
            // The skeleton gets the player's layer and sits at local zero with unit scale under
            // the player.
            avatarGo.layer = gameObject.layer;
            avatarGo.transform.parent = transform;
            avatarGo.transform.localScale = Vector3.one;
            avatarGo.transform.localPosition = Vector3.zero;

            // 2. Traverse all bones.
            _mapBoneTranforms.Clear();
            Transform[] boneTranforms = avatarGo.GetComponentsInChildren<Transform>();
            for (int i = 0; i < boneTranforms.Length; i++)
            {
                _mapBoneTranforms[boneTranforms[i].name] = boneTranforms[i];
            }

            _player.NotifyCharacterLoaded(avatarGo, runtime.character);
        }

        private AvatarItem CorrectionItemUsingLocalBind(AvatarRuntime runtime, string skinId, AvatarItem origin)
        {
            string[] allowMeshIds = runtime.SkinBinding.GetBind(skinId, origin.category);
            // A null binding means the skin puts no limit on this category. A list that lacks the
            // item's mesh replaces it with the first allowed mesh, or with an empty id if the list
            // is empty. The material falls back to that mesh's default when the current one does
            // not exist for it.
            if (allowMeshIds != null && !allowMeshIds.Contains(origin.meshId))
            {
                origin.meshId = allowMeshIds.Length > 0 ? allowMeshIds[0] : string.Empty;
                // Check material
                if (!runtime.materials.HasMaterial(origin.meshId, origin.matId))
                {
                    origin.matId = runtime.materials.DefaultMaterialId(origin.meshId);
                }
            }
            return origin;
        }

        /// <summary>
        /// Static scratch lists shared by every spawner instance. CombineMeshes fills them across
        /// the category loop and clears them at its end.
        /// </summary>
        private static List<CombineInstance> combines = new List<CombineInstance>();
        private static List<Material> materials = new List<Material>();
        private static List<Transform> bones = new List<Transform>();
        private static HashSet<Transform> rootBones = new HashSet<Transform>();
        private static List<BlendShapeInfo> blendShapes = new List<BlendShapeInfo>();

        private void CombineMeshes(AvatarRuntime runtime, AvatarItemSet itemSet, bool isAutoFillEmpty)
        {
            // Running vertex offset of the next part in the combined mesh. For example, a
            // 1000-vertex skin followed by a 200-vertex eye mesh puts the eye part's blend shapes
            // at index 1000.
            int nextVertIndex = 0;
            string skinId = itemSet[AvatarCategory.Skin].meshId;
            foreach (var category in AvatarUtils.ForeachCategory)
            {
                // Load all category item
                AvatarItem item = itemSet[category];
                Material mat = runtime.materials.LoadMaterial(item.meshId, item.matId);
                // A missing material with auto-fill switches to the default item. mat stays null
                // and is loaded again below for the resolved mesh.
                if (mat == null && isAutoFillEmpty)
                {
                    item = AvatarItemSet.DefaultCategoryItem(category, runtime);
                }
                string boundMeshId = item.meshId;
                item = CorrectionItemUsingLocalBind(runtime, skinId, item);
                // If the skin binding changed the mesh, the material loaded for the old mesh is
                // dropped.
                if (item.meshId != boundMeshId)
                {
                    mat = null;
                }
                // Load Prefab
                GameObject elementPrefabGo = runtime.prefabs.FindPrefabByCategory(category, item.meshId);

                if (elementPrefabGo != null)
                {
                    // Override material
                    if (mat == null)
                    {
                        mat = runtime.materials.LoadMaterial(item.meshId, item.matId);
                    }

                    var elementGo = GameObject.Instantiate(elementPrefabGo);
                    elementGo.name = elementPrefabGo.name;
                    elementGo.layer = gameObject.layer;
                    var rendAttached = elementGo.GetComponent<SkinnedMeshRenderer>();
                    var origMesh = rendAttached.sharedMesh;

                    // The material is overridden before sharedMaterials is read, so slot 0 of the
                    // collected list is the resolved material.
                    rendAttached.sharedMaterial = mat;

                    CombineInstance ci = new CombineInstance();
                    ci.mesh = origMesh;
                    // Only submesh 0 of each element's mesh goes into the combine.
                    ci.subMeshIndex = 0;
                    combines.Add(ci);

                    var rendAttachedMats = rendAttached.sharedMaterials;
                    materials.AddRange(rendAttachedMats);

                    // Get blend shape from origin mesh
                    int vertCount = origMesh.vertexCount;
                    string cacheKey = string.Format("{0}.{1}", runtime.character, item.meshId);
                    List<BlendShapeInfo> rawBlendShapes = null;
                    // Blend shape data is extracted once per character and mesh id. Meshes without
                    // shapes cache an empty list, so they are not queried again.
                    if (!_blendShapeCache.TryGetValue(cacheKey, out rawBlendShapes))
                    {
                        rawBlendShapes = new List<BlendShapeInfo>();
                        _blendShapeCache.Add(cacheKey, rawBlendShapes);

                        if (origMesh.blendShapeCount > 0)
                        {
                            for (int i = 0; i < origMesh.blendShapeCount; i++)
                            {
                                BlendShapeInfo shapeInfo = new BlendShapeInfo(origMesh.GetBlendShapeName(i), nextVertIndex);
                                for (int t = 0; t < origMesh.GetBlendShapeFrameCount(i); t++)
                                {
                                    float weight = origMesh.GetBlendShapeFrameWeight(i, t);
                                    BlendShapeInfo.Frame frame = new BlendShapeInfo.Frame(vertCount);
                                    frame.weight = weight;
                                    origMesh.GetBlendShapeFrameVertices(i, t,
                                        frame.deltaVerts,
                                        frame.deltaNormals,
                                        frame.deltaTangents);
                                    shapeInfo.frames.Add(frame);
                                }
                                rawBlendShapes.Add(shapeInfo);
                            }
                        }
                    }
                    // Refresh offset
                    else
                    {
                        for (int i = 0; i < rawBlendShapes.Count; i++)
                        {
                            // A cached list is shared between builds, so its offsets are rewritten
                            // for this build's vertex position before use.
                            rawBlendShapes[i].startVertIndex = nextVertIndex;
                        }
                    }
                    blendShapes.AddRange(rawBlendShapes);

                    // Update vertex index
                    nextVertIndex += vertCount;

                    var element = elementGo.GetComponent<AvatarElement>();
                    // Follow root bone
                    Transform subRootBone;
                    // The element's root bone is kept only if the skeleton has a bone by that
                    // name. FindTopRootBone later picks one root from all of them.
                    if (!string.IsNullOrEmpty(element.rootBone) &&
                        _mapBoneTranforms.TryGetValue(element.rootBone, out subRootBone))
                    {
                        rootBones.Add(subRootBone);
                    }
                    foreach (string boneName in element.boneNames)
                    {
                        if (_mapBoneTranforms.ContainsKey(boneName))
                        {
                            bones.Add(_mapBoneTranforms[boneName]);
                        }
                        else
                        {
                            // A bone the skeleton lacks is logged and skipped, which shortens the
                            // bone list for this element.
                            PrettyLog.Error("Bone '{0}' not found", boneName);
                        }
                    }

                    // The instance only served to read renderer and element data and is freed
                    // here.
                    AvatarUtils.FreeGo(elementGo, false);
                    PrettyLog.Log("Element attached: [{0}] {1}", category, item.meshId);
                }
                else if(isAutoFillEmpty)
                {
                    PrettyLog.Log("Combining meshes failed:D cannnot find element '{0}'", item.meshId);
                }
            }

            // Build new mesh
            var toMesh = avatarGo.GetComponent<SkinnedMeshRenderer>();
            Mesh newMesh = new Mesh();
            // mergeSubMeshes is false, so each part stays its own submesh in the same order as the
            // materials list. useMatrices is false, so vertices are combined as authored.
            newMesh.CombineMeshes(combines.ToArray(), false, false);

            CombineBlendShapes(newMesh, blendShapes);

            if (_combinedMesh != null)
            {
                // Frees the mesh built by the previous call so repeated Spawn calls do not leak
                // meshes.
                UnityEngine.Object.Destroy(_combinedMesh);
            }
            _combinedMesh = newMesh;
            toMesh.sharedMesh = newMesh;
            toMesh.rootBone = FindTopRootBone(rootBones);
            toMesh.bones = bones.ToArray();
            toMesh.sharedMaterials = materials.ToArray();

            // Release temp
            combines.Clear();
            materials.Clear();
            bones.Clear();
            rootBones.Clear();
            blendShapes.Clear();
        }

        /// <summary>
        /// Keeps the current pick while it is an ancestor of the next bone, otherwise moves to the
        /// next bone. With Hips and Spine where Hips is Spine's parent, either visiting order ends
        /// on Hips. With unrelated bones the result depends on HashSet order, and an empty set
        /// gives null.
        /// </summary>
        private Transform FindTopRootBone(HashSet<Transform> subRootBones)
        {
            Transform topRootBone = null;
            foreach (var subRootBone in subRootBones)
            {
                if (topRootBone == null)
                {
                    topRootBone = subRootBone;
                }
                // Avoid find wrong root bone
                else if (!IsAParentOfB(topRootBone, subRootBone))
                {
                    topRootBone = subRootBone;
                }
            }
            return topRootBone;
        }

        /// <summary>
        /// Walks up b's parents; true only if a is a strict ancestor, so a bone is not its own
        /// parent.
        /// </summary>
        private bool IsAParentOfB(Transform a, Transform b)
        {
            if (b.parent == null)
            {
                return false;
            }

            if (b.parent == a)
            {
                return true;
            }

            return IsAParentOfB(a, b.parent);
        }

        private void CombineBlendShapes(Mesh combMesh, List<BlendShapeInfo> subBlendShapes)
        {
            // No shapes means the combined mesh gets no blend shape frames at all.
            if (subBlendShapes.Count == 0)
            {
                return;
            }
            int vertCount = combMesh.vertexCount;

            // Usage: Cache delta vertices map
            Vector3[] deltaVertsMap = new Vector3[vertCount];
            Vector3[] deltaNormalsMap = new Vector3[vertCount];
            Vector3[] deltaTangentsMap = new Vector3[vertCount];

            // Parts from different elements that share a general name become one shape, with each
            // part's deltas placed at its own vertex offset.
            foreach (var group in subBlendShapes.GroupBy(x => x.name))
            {
                var shapeInfo = group.First();
                // Each distinct frame weight across the group becomes one frame, added in
                // ascending order.
                foreach (float weight in group.SelectMany(x => x.frames).Select(x => x.weight).Distinct().OrderBy(x => x).ToList())
                {
                    // The full-size maps are zeroed for each frame, so vertices of parts with no
                    // frame at this weight get zero deltas.
                    Array.Clear(deltaVertsMap, 0, vertCount);
                    Array.Clear(deltaNormalsMap, 0, vertCount);
                    Array.Clear(deltaTangentsMap, 0, vertCount);
                    foreach (var part in group)
                    {
                        foreach (var frame in part.frames.Where(x => x.weight == weight))
                        {
                            Array.Copy(frame.deltaVerts, 0, deltaVertsMap, part.startVertIndex, frame.deltaVerts.Length);
                            Array.Copy(frame.deltaNormals, 0, deltaNormalsMap, part.startVertIndex, frame.deltaNormals.Length);
                            Array.Copy(frame.deltaTangents, 0, deltaTangentsMap, part.startVertIndex, frame.deltaTangents.Length);
                        }
                    }

                    // An ArgumentException from AddBlendShapeFrame is logged with both names, and
                    // that one frame is skipped.
                    try
                    {
                        combMesh.AddBlendShapeFrame(shapeInfo.name, weight, deltaVertsMap, deltaNormalsMap, deltaTangentsMap);
                    }
                    catch (ArgumentException ex)
                    {
                        PrettyLog.Error("Error when combining blendshape '{0} (formatted: {1})' into the mesh: \n{2}",
                            shapeInfo.rawName, shapeInfo.formattedName, ex);
                    }
                }
            }
        }

    // Info structure
    class BlendShapeInfo
    {
        /// <summary>
        /// Blend shape data read from one element mesh. Its frames hold per-vertex deltas for that
        /// mesh only, and startVertIndex places them in the combined mesh.
        /// </summary>
        public string rawName;
        public string formattedName;
        /// <summary>
        /// The general name from ParseGeneralShapeName, or the raw mesh name when parsing failed.
        /// </summary>
        public string name
        {
            get
            {
                if (!string.IsNullOrEmpty(formattedName))
                {
                    return formattedName;
                }
                return rawName;
            }
        }
        
        public int startVertIndex;
        public List<Frame> frames = new List<Frame>();

        public BlendShapeInfo(string name, int startVertIndex)
        {
            this.rawName = name;
            this.formattedName = ParseGeneralShapeName(name); // Important
            this.startVertIndex = startVertIndex;
        }

        /// <summary>
        /// Letters, an underscore, an optional run of digits followed by an underscore, then the
        /// rest.
        /// </summary>
        private const string ShapeRegexPattern = @"^([a-zA-Z]+)_(\d+_)?(.*)$";

        /// <summary>
        /// Drops any dot-separated prefix and the optional numeric middle part.
        /// "Head.mouth_01_open" becomes "mouth_open", and "eye_blink" stays "eye_blink". A name
        /// that does not match, such as "eyeBlink", logs an error and returns null.
        /// </summary>
        private string ParseGeneralShapeName(string rawName)
        {
            if (string.IsNullOrEmpty(rawName))
            {
                PrettyLog.Error("Error in combining blend shape: shape name is null or empty");
                return null;
            }
            string[] splits = rawName.Split( new []{ '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (splits.Length == 0)
            {
                PrettyLog.Error("Error in combining blend shape: illegal name '{0}'", rawName);
                return null;
            }

            string lastOne = splits[splits.Length - 1];
            Match result = Regex.Match(lastOne, ShapeRegexPattern, RegexOptions.Singleline);
            if (result == null || !result.Success || result.Groups.Count < 4)
            {
                PrettyLog.Error("Error in combining blend shape: name '{0}' not match pattern", rawName);
                return null;
            }

            return string.Format("{0}_{1}", result.Groups[1].Value, result.Groups[3].Value);
        }

        /// <summary>
        /// One blend shape frame; the delta arrays are sized to the source element's vertex count.
        /// </summary>
        public class Frame
        {
            public float weight;
            public Vector3[] deltaVerts;
            public Vector3[] deltaNormals;
            public Vector3[] deltaTangents;

            public Frame(int vertCount)
            {
                this.deltaVerts = new Vector3[vertCount];
                this.deltaNormals = new Vector3[vertCount];
                this.deltaTangents = new Vector3[vertCount];
            }
        }
    }

        /// <summary>
        /// Static per-process cache keyed "character.meshId", shared by all spawners and filled
        /// lazily by CombineMeshes.
        /// </summary>
        static Dictionary<string, List<BlendShapeInfo>> _blendShapeCache = new Dictionary<string, List<BlendShapeInfo>>();
    }
}
