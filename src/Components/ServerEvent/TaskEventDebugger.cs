/*
 * Debug component with two clickable methods. One pushes a sample task progress event into the
 * global scene's task list controller, and the other makes that controller pull the task list.
 */
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using Cheers;

namespace Components.ServerEvent
{
    public class TaskEventDebugger : MonoBehaviour
    {
        /// <summary>
        /// A sample event showing progress 0 of 3, with an addition that has only a title. It is a
        /// public serializable field, so it can be edited in the inspector before pushing.
        /// </summary>
        public TaskProgressEvent test = new TaskProgressEvent()
        {
            eventAppName = "dataId-appName",
            taskPropId = "dataId-propId",
            taskFinished = 0,
            taskTarget = 3,
            taskProgressName = "taskProgressName",
            taskAddition = new TaskAddition()
            {
                title = "title"
            }
        };

        Components.GlobalScene.GlobalSceneController GlobalScene
        {
            get
            {
                // The scene controller is looked up on every access. The cast yields null if the
                // registered controller is of another type.
                return App.controllerHub.GetSceneController(SceneType.GlobalDefault) as Components.GlobalScene.GlobalSceneController;
            }
        }
        
        [ClickMe]
        public void PushTaskEvent()
        {
            GlobalScene.taskListCtrler.HandleTaskEvent(test);
        }
        
        [ClickMe]
        public void PullTasks()
        {
            GlobalScene.taskListCtrler.PullPropTaskList();
        }
    }
}
