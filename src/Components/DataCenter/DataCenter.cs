/*
 * Keeps a tree of nodes addressed by string paths, each holding one object value plus children
 * created on demand. Set walks or builds the path with Get and accepts the value only if the
 * caller's priority is at least the node's stored priority. Each node can push its value changes
 * as an Rx stream, or have its value driven by an upstream stream. The extension methods and
 * Dict<T> give typed views: an observable of one node's value, and a string-keyed map over a
 * node's direct children.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UniRx;

namespace Components.DataCenter
{
    public class DataCenter : IDataCenter
    {
        private Dictionary<string, IDataCenter> _children;
        /// <summary>
        /// Created lazily, so leaf nodes that never get children allocate no dictionary.
        /// </summary>
        private Dictionary<string, IDataCenter> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new Dictionary<string, IDataCenter>();
                }

                return _children;
            }
        }

        private object _value;

        /// <summary>
        /// 直接取的值可能不会有push操作(比如用了RPC接口的旁路接口API,服务器状态会和本地路径里的值不一致)
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            private set
            {
                // Equal values are ignored and raise no notification; under object.Equals, null
                // equals null.
                if (object.Equals(_value, value))
                {
                    return;
                }

                _value = value;
                // The subject exists only after ValueStream has been read once. Before that,
                // changes are stored without notifying anyone.
                if (ValueChangedObserver != null)
                {
                    ValueChangedObserver.OnNext(_value);
                }
            }
        }

        public IEnumerable<object> Values
        {
            get
            {
                return Children.Values.Select(dc => dc.Value);
            }
        }

        private ISubject<object> _valueChangedSubject;

        public IObservable<object> ValueStream
        {
            get
            {
                if (_valueChangedSubject == null)
                {
                    _valueChangedSubject = new Subject<object>();
                }

                // StartWith takes Value as it is when this getter runs, so subscribers first get
                // that snapshot and then every later change.
                return _valueChangedSubject.StartWith(Value);
            }
            set
            {
                // Assigning a stream replaces any earlier binding, and assigning null only removes
                // it. An error logs and unbinds, and completion unbinds, so the node keeps its
                // last value.
                DisposeValueUpdateTask();

                if (value != null)
                {
                    valueUpdateTask = value.Subscribe(v =>
                    {
                        Value = v;
                    }, (err) =>
                    {
                        DisposeValueUpdateTask();
                        DebugWrapper.LogErrorFormat("#DataCenter# update value stream error!\n{0}\n{1}", err.Message, err.StackTrace);
                    }, DisposeValueUpdateTask);
                }
            }
        }

        private IDisposable valueUpdateTask;

        private void DisposeValueUpdateTask()
        {
            if (valueUpdateTask != null)
            {
                valueUpdateTask.Dispose();
                valueUpdateTask = null;
            }
        }

        private IObserver<object> ValueChangedObserver { get { return _valueChangedSubject; } }

        /// <summary>
        /// 用KeyValuePair的写法毕竟难以阅读,有没有用索引器写出等价的代码呢?
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                // Reading goes through Get with auto-create on, so reading a missing key adds an
                // empty child and returns null.
                return Get(new[] { key }).Value;
            }
            set
            {
                Set(key, value);
            }
        }

        public bool Contains(IEnumerable<string> path)
        {
            // An empty path asks about this node itself, which counts as present only when its
            // value is non-null.
            if (path == null || path.Count() == 0)
            {
                return _value != null;
            }

            // A null segment is stored and looked up as the empty string key.
            var key = path.First() ?? string.Empty;
            return Children.ContainsKey(key) && Children[key].Contains(path.Skip(1));
        }

        /// <summary>
        /// 返回的IDataCenter是为了获得在整颗树路径上的DataCenter实例而已,将来可能会做到不可更改的,以防没有提交push请求可数据却更改了
        /// </summary>
        /// <param name="path"></param>
        /// <param name="autoCreate"></param>
        /// <returns></returns>
        public IDataCenter Get(System.Collections.Generic.IEnumerable<string> path, bool autoCreate = true)
        {
            if (path == null || path.Count() == 0)
            {
                return this;
            }

            // Each call consumes one segment and recurses. For example, path ["a","b"] on an empty
            // tree adds "a", then "b" under it, and returns the "b" node.
            var key = path.First() ?? string.Empty;
            if (Children.ContainsKey(key))
            {
                return Children[key].Get(path.Skip(1), autoCreate);
            }
            else if (autoCreate)
            {
                var child = new DataCenter();
                Children.Add(key, child);

                return child.Get(path.Skip(1), autoCreate);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 不同的写入方可以有优先级,高优先级的才能覆盖低优先级的,且高优先级的能覆盖当前值,较低优先级的不能覆盖当前值而默默丢弃
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        /// <param name="priority">数字越大,优先级越高!</param>
        public void Set(IEnumerable<string> path, object value, byte priority = 0)
        {
            // For example, after Set(p, x, 2), a call to Set(p, y, 1) is dropped, while Set(p, y,
            // 2) or a higher priority replaces x. Priority is updated even when the value is equal
            // and no change is pushed.
            var target = Get(path) as DataCenter;
            if (target.priority <= priority)
            {
                target.Value = value;
                target.priority = priority;
            }
        }

        /// <summary>
        /// The string is one key and is not split into segments.
        /// </summary>
        public void Set(string path, object value, byte priority = 0)
        {
            Set(new string[] { path }, value, priority);
        }

        /// <summary>
        /// Always creates the path if it is missing.
        /// </summary>
        public IDataCenter Get(params string[] path)
        {
            return Get(path, true);
        }

        /// <summary>
        /// Starts at 0, so any first write with the default priority succeeds.
        /// </summary>
        private byte priority;
    }

    public static class DataCenterExtension
    {
        public static Dict<T> ToDict<T>(this IDataCenter dataCenter)
        {
            return new Dict<T>(dataCenter);
        }

        public static IObservable<T> ToObservable<T>(this IDataCenter dataCenter)
        {
            // Only DataCenter nodes support streams; each value is cast to T as it is emitted.
            if (dataCenter is DataCenter)
            {
                return (dataCenter as DataCenter).ValueStream.Select(v => (T)v);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static void FromObservable<T>(this IDataCenter dataCenter, IObservable<T> valueStream)
        {
            if (dataCenter is DataCenter)
            {
                (dataCenter as DataCenter).ValueStream = valueStream.Select(v => (object)v);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Wraps one node and treats its direct children as a map from key to a value of type T. Reads
    /// cast the value, and writes go through Set with a priority.
    /// </summary>
    public class Dict<T>
    {
        private IDataCenter dataCenter;

        public Dict(IDataCenter dataCenter)
        {
            this.dataCenter = dataCenter;
        }
        
        public T this[string index]
        {
            get
            {
                return (T)dataCenter[index];
            }
            set
            {
                dataCenter[index] = value;
            }
        }

        public bool Contains(string index)
        {
            return dataCenter.Contains(new[] { index });
        }

        /// <summary>
        /// Values come in the children dictionary's enumeration order.
        /// </summary>
        public IEnumerable<T> GetAll()
        {
            if(dataCenter is DataCenter)
            {
                return (dataCenter as DataCenter).Values.Select(v => (T)v);
            }
            else
            {
                throw new NotSupportedException("只有DataCenter支持此方法调用!");
            }
        }

        public void Set(string key, T value, byte priority = 0)
        {
            dataCenter.Set(key, value, priority);
        }

    }
}
