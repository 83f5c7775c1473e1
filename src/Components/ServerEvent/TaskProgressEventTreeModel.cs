/*
 * Keeps task-progress events by ID and rebuilds a parent/child tree after every Add. An event
 * becomes the child of a node that lists its eventAppName among its taskSubAppNames. Each rebuild
 * clears every node's children, relinks all nodes from scratch and rewrites NestedLevel by depth.
 * GetSortedProgressTaskModel then walks that tree depth-first from a data-less root, so each
 * parent is listed before its children.
 */
using System.Collections.Generic;


namespace Components.ServerEvent
{
    public class TaskProgressEventTreeModel
    {
        /// <summary>
        /// Counts distinct event IDs only; the root node is not in the dictionary.
        /// </summary>
        public int EventCount { get => treeNodes.Values.Count; }

        private Dictionary<TaskProgressEventID, TaskProgressEventNode> treeNodes
            = new Dictionary<TaskProgressEventID, TaskProgressEventNode>();

        /// <summary>
        /// Holds no data and is never added to the sorted output; its children are the top-level
        /// events.
        /// </summary>
        private TaskProgressEventNode root = new TaskProgressEventNode();


        public void Clear()
        {
            treeNodes.Clear();
            root.children.Clear();
        }

        public TaskProgressEvent Add(TaskProgressEvent eventData)
        {
            //add new
            if (treeNodes.ContainsKey(eventData.ID))
                treeNodes[eventData.ID].data = eventData;
            else treeNodes[eventData.ID] = new TaskProgressEventNode { data = eventData };

            //calculate tree dependency
            CalculateTree();
            // Returns the stored instance, whose NestedLevel has just been recomputed by
            // CalculateTree.
            return treeNodes[eventData.ID].data;
        }

        private void CalculateTree()
        {
            var parentMap = new Dictionary<string, TaskProgressEventNode>();

            //clear, to swipe out nodes that are not in tree
            foreach (var treeNode in treeNodes.Values)
            {
                treeNode.children.Clear();
                treeNode.data.NestedLevel = 0;
                // A null taskSubAppNames counts as empty. If two nodes list the same sub-app name,
                // the one iterated later overwrites the map entry and becomes the parent.
                foreach (var subTaskAppName in treeNode.data.taskSubAppNames ?? new string[] { })
                    parentMap[subTaskAppName] = treeNode;
            }

            //form tree nodes
            root.children.Clear();
            foreach (var kv in treeNodes)
            {
                var treeNode = kv.Value;

                // Events whose eventAppName no node claims go under the root and get level 0.
                if (parentMap.ContainsKey(treeNode.data.ID.eventAppName))
                    parentMap[treeNode.data.ID.eventAppName].children.Add(treeNode);
                else root.children.Add(treeNode);
            }

            //set nested level
            foreach (var rootChild in root.children)
                SetNestedLevel(rootChild, 0);
        }

        private void SetNestedLevel(TaskProgressEventNode node, int level)
        {
            node.data.NestedLevel = level;
            foreach (var child in node.children)
                SetNestedLevel(child, level + 1);
        }

        //sorting using depth-first search
        public List<TaskProgressEvent> GetSortedProgressTaskModel()
        {
            var sortedEvents = new List<TaskProgressEvent>();

            foreach (var child in root.children)
                DepthFirstSort(child, sortedEvents);

            return sortedEvents;
        }

        private void DepthFirstSort(TaskProgressEventNode treeNode, List<TaskProgressEvent> sortedTaskProgressEvents)
        {
            sortedTaskProgressEvents.Add(treeNode.data);
            foreach (var childNode in treeNode.children)
                DepthFirstSort(childNode, sortedTaskProgressEvents);
        }
    }
}
