/*
 * Picks a task name's background material by nesting level, cycling through the list. With three
 * materials, level 4 gets index 1. The list must not be empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Components.ServerEvent
{
    [CreateAssetMenu(menuName = "NORNERIO/嵌套任务层次配置", fileName = "TaskNestedLevelConfig")]
    public class TaskNestedLevelConfig : ScriptableObject
    {
        public List<Material> taskNameBGMaterials = new List<Material>();

        public Material GetMaterial(int taskNestedLevel)
        {
            int realIndex = taskNestedLevel % taskNameBGMaterials.Count;
            return taskNameBGMaterials[realIndex];
        }
    }
}
