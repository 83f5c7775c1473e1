/*
 * Singleton that runs queued tasks one at a time per id. Add appends a task to the id's FIFO
 * queue, Run attaches a runner that turns each task into an enumerator with the given delegate,
 * and each Update call steps every runner once. A task keeps running while it yields Running; Done
 * moves on to the next task, and Terminal drops the rest of the queue. A runner is removed once
 * its queue is empty and its task has stopped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class TaskPool
    {
        private static TaskPool s_instance;

        public static TaskPool Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new TaskPool();
                }
                return s_instance;
            }
        }

        private Dictionary<string, TaskQueue> _taskQueues = new Dictionary<string, TaskQueue>();
        private List<TaskRunner> _runningTasks = new List<TaskRunner>();
        public enum Status
        {
            Running,
            Done,
            Terminal,
        }
        public struct Task
        {
            public string Model;
            public string Cmd;
            public string Param;
            public Task(string model, string cmd, string param)
            {
                Model = model;
                Cmd = cmd;
                Param = param;
            }
        }
        public delegate System.Collections.Generic.IEnumerator<Status> TaskDelegate(string model, string cmd, string parms);
        private class TaskQueue : Queue<Task>
        {
        }
        private class TaskRunner
        {
            public TaskQueue Task;
            private TaskDelegate m_runner;
            private System.Collections.Generic.IEnumerator<Status> curr;
            public TaskRunner(TaskQueue task, TaskDelegate runner)
            {
                this.Task = task;
                m_runner = runner;
            }
            public bool Exec()
            {
                // A new enumerator is created without being stepped, so it first advances on the
                // next Exec. For queue [A, B], the first call dequeues A, later calls step A while
                // it yields Running, Done from A dequeues B, and once B stops or yields Done with
                // the queue empty, false is returned.
                if (curr == null || !curr.MoveNext() || curr.Current != Status.Running)
                {
                    if (Task.Count == 0)
                    {
                        return false;
                    }
                    if (curr != null && curr.Current == Status.Terminal)
                    {
                        // The queue is emptied but true is still returned; the runner goes away
                        // only once the current task stops and the empty queue is found.
                        Task.Clear();
                    }
                    else
                    {
                        var t = Task.Dequeue();
                        curr = m_runner(t.Model, t.Cmd, t.Param);
                    }
                }
                return true;
            }
        }

        public void Add(string id, string model, string cmd, string parms)
        {
            TaskQueue queue = null;
            if (!_taskQueues.TryGetValue(id, out queue))
            {
                queue = new TaskQueue();
                _taskQueues.Add(id, queue);
            }
            queue.Enqueue(new Task(model, cmd, parms));
        }

        public bool Contains(string id, string model, string cmd)
        {
            TaskQueue queue = null;
            if (_taskQueues.TryGetValue(id, out queue))
            {
                // Only the first queued task with a matching model is compared against cmd.
                var t = queue.FirstOrDefault(r => r.Model == model);
                if (t.Cmd == cmd)
                {
                    return true;
                }
            }
            return false;
        }

        public void Run(string id, TaskDelegate func)
        {
            TaskQueue queue = null;
            // Run does nothing for an id that has no queue yet, or when a runner for that queue
            // already exists, so Add must come first.
            if (_taskQueues.TryGetValue(id, out queue))
            {
                if (FindRunningTask(id) == null)
                {
                    _runningTasks.Add(new TaskRunner(queue, func));
                }
            }
        }

        public void Terminal(string id, bool clear = true)
        {
            var task = FindRunningTask(id);
            if (task == null)
            {
                return;
            }
            if (clear)
            {
                // With clear false the queue keeps its tasks, so a later Run starts a new runner
                // at the next queued task and the interrupted one is abandoned.
                task.Task.Clear();
            }
            _runningTasks.Remove(task);
        }

        private TaskRunner FindRunningTask(string id)
        {
            TaskQueue queue = null;
            if (!_taskQueues.TryGetValue(id, out queue))
            {
                return null;
            }
            for (int i = _runningTasks.Count - 1; i > -1; i--)
            {
                // Runners are matched by queue reference, since they store the queue rather than
                // the id.
                if (_runningTasks[i].Task == queue)
                {
                    return _runningTasks[i];
                }
            }
            return null;
        }

        public void Update()
        {
            // Iterating backwards lets RemoveAt drop finished runners without skipping the next
            // one.
            for (int i = _runningTasks.Count - 1; i > -1; i--)
            {
                if (!_runningTasks[i].Exec())
                {
                    _runningTasks.RemoveAt(i);
                }
            }
        }
    }
}
