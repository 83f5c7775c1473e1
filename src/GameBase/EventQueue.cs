/*
 * Queues messages and hands each one to the registered receivers' handler methods, then to the
 * attached handlers. PushMsg stamps a message with the push time and its attribute's channel.
 * Update keeps taking the earliest message whose channel holds no block count and dispatches it,
 * while Dispatch skips the queue altogether. Handler methods are found by reflection over the
 * receiver's type and its base types, then cached per receiver type and message type in a static
 * table that every queue shares. Block counts are per channel and nest, so each RetainBlockCount
 * needs a ReleaseBlockCount before that channel's messages move again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameBase
{
    /// <summary>
    /// A queue of messages between the parts of a game (comm, controller, model, view). Writers
    /// push messages; Update hands each queued message, in order, to the receivers' handlers: the
    /// public or private instance methods taking (TMessage msg, long receiveTimeTicks) where
    /// TMessage carries an EventQueueMessageAttribute. A message whose channel is blocked stays
    /// queued, later messages of other channels pass it. Attached handlers see every message.
    /// </summary>
    public class EventQueue : IReadableEventQueue, IWritableEventQueue
    {
        public class Event
        {
            /// <summary>
            /// The message as pushed; never null, since PushMsg and Dispatch turn null away.
            /// </summary>
            public object Msg;
            /// <summary>
            /// DateTime.Now.Ticks at push or dispatch time, passed to each handler as its second
            /// argument.
            /// </summary>
            public long ReceiveTimeTicks;
            /// <summary>
            /// The message attribute's Channel, or empty when the message type has no attribute.
            /// </summary>
            public string Channel;
        }

        private class Handler
        {
            public object Receiver;
            public MethodInfo Method;
        }

        public string Name { get; set; }

        private readonly List<Event> m_events = new List<Event>();
        private readonly List<object> m_receivers = new List<object>();
        /// <summary>
        /// Channel to nesting count. A channel is blocked while its entry is above zero, and an
        /// entry is removed rather than kept at zero.
        /// </summary>
        private readonly Dictionary<string, int> m_blockCounts = new Dictionary<string, int>();
        /// <summary>
        /// Runs after the receivers' methods for every dispatched message, whatever its type.
        /// </summary>
        private Action<Event> m_handlers;

        /// <summary>
        /// Receiver type, then message type, to the matching handler methods. It is filled lazily
        /// and shared by all queues, and empty lists are kept too, so a type with no handler is not
        /// searched again.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<Type, List<MethodInfo>>> s_handlerMethods = new Dictionary<Type, Dictionary<Type, List<MethodInfo>>>();
        private static readonly MethodFilterDelegate s_methodFilter = IsHandlerMethod;

        public EventQueue()
        {
            Name = string.Empty;
        }

        public void Register(object receiver)
        {
            // Null and repeated receivers are ignored; receivers get messages in the order they
            // were registered.
            if (receiver != null && !m_receivers.Contains(receiver))
            {
                m_receivers.Add(receiver);
            }
        }

        public void Unregister(object receiver)
        {
            m_receivers.Remove(receiver);
        }

        public void RetainBlockCount(string channel)
        {
            channel = channel ?? string.Empty;
            int count;
            m_blockCounts.TryGetValue(channel, out count);
            // Retains nest: retaining "ui" twice gives 2, and after one release the count is 1, so
            // the channel is still blocked.
            m_blockCounts[channel] = count + 1;
        }

        public void ReleaseBlockCount(string channel)
        {
            channel = channel ?? string.Empty;
            int count;
            if (m_blockCounts.TryGetValue(channel, out count))
            {
                // Releasing a channel that was never retained does nothing, so a count never drops
                // below zero.
                if (count <= 1)
                {
                    m_blockCounts.Remove(channel);
                }
                else
                {
                    m_blockCounts[channel] = count - 1;
                }
            }
        }

        public void AttachHandler(Action<Event> ev)
        {
            m_handlers += ev;
        }

        public void DetachHandler(Action<Event> ev)
        {
            m_handlers -= ev;
        }

        public bool PushMsg<T>(T msg)
        {
            // Boxing to object lets one null check cover reference types and nullable values
            // alike; a null is not queued.
            object obj = msg;
            if (obj == null)
            {
                return false;
            }
            m_events.Add(NewEvent(obj));
            return true;
        }

        /// <summary>
        /// Hands the message on at once, without queueing it and whatever its channel's block.
        /// </summary>
        public bool Dispatch(object msg)
        {
            if (msg == null)
            {
                return false;
            }
            DispatchEvent(NewEvent(msg));
            return true;
        }

        /// <summary>
        /// Hands on every queued message whose channel is not blocked, including the ones the
        /// handlers push meanwhile.
        /// </summary>
        public void Update()
        {
            Event ev;
            // TakeNext is called again after each dispatch, so messages a handler pushes, or a
            // channel a handler releases, are handled within this same call. Example: with queue
            // [A on x, B on y] and x blocked, B goes now and A stays until x is released.
            while ((ev = TakeNext()) != null)
            {
                DispatchEvent(ev);
            }
        }

        /// <summary>
        /// Whether a message whose type name (Type.ToString()) is cmd is still queued.
        /// </summary>
        public bool ContainsCmd(string cmd)
        {
            // Type.ToString() gives the namespace-qualified name, so cmd must include the
            // namespace.
            foreach (var ev in m_events)
            {
                if (ev.Msg.GetType().ToString() == cmd)
                {
                    return true;
                }
            }
            return false;
        }

        private Event TakeNext()
        {
            // Scanning from the front each time keeps messages of one channel in their push order.
            for (int i = 0; i < m_events.Count; ++i)
            {
                var ev = m_events[i];
                if (!IsBlocked(ev.Channel))
                {
                    m_events.RemoveAt(i);
                    return ev;
                }
            }
            return null;
        }

        private bool IsBlocked(string channel)
        {
            int count;
            return m_blockCounts.TryGetValue(channel ?? string.Empty, out count) && count > 0;
        }

        private static Event NewEvent(object msg)
        {
            // Inherited attributes count, so a type derived from a message type takes its base
            // type's channel.
            var attr = GetMessageAttribute(msg.GetType());
            return new Event()
            {
                Msg = msg,
                ReceiveTimeTicks = DateTime.Now.Ticks,
                Channel = attr != null ? attr.Channel : string.Empty,
            };
        }

        private void DispatchEvent(Event ev)
        {
            var msgType = ev.Msg.GetType();
            // One argument array is reused for every handler call of this message.
            var args = new object[] { ev.Msg, ev.ReceiveTimeTicks };
            // A copy, so handlers may register and unregister receivers while a message is handed on.
            foreach (var receiver in m_receivers.ToArray())
            {
                // Skips a receiver that an earlier handler unregistered while this message was
                // being handed on.
                if (!m_receivers.Contains(receiver))
                {
                    continue;
                }
                foreach (var method in GetHandlers(receiver.GetType(), msgType))
                {
                    // DoNotWrapExceptions lets a handler's exception leave as thrown, not wrapped
                    // in TargetInvocationException. Such an exception ends this dispatch, and in
                    // Update the message has already been taken off the queue.
                    method.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
            }

            if (m_handlers != null)
            {
                m_handlers(ev);
            }
        }

        private static EventQueueMessageAttribute GetMessageAttribute(Type type)
        {
            var attrs = type.GetCustomAttributes(typeof(EventQueueMessageAttribute), true);
            return attrs.Length > 0 ? (EventQueueMessageAttribute)attrs[0] : null;
        }

        private static bool IsHandlerMethod(MethodInfo method, out string channel)
        {
            channel = null;
            // Static and open generic methods cannot be invoked on the receiver with the message.
            if (method.IsStatic || method.IsGenericMethodDefinition)
            {
                return false;
            }
            var ps = method.GetParameters();
            // Exactly (message, long), with the message not passed by ref or out.
            if (ps.Length != 2 || ps[1].ParameterType != typeof(long) || ps[0].ParameterType.IsByRef)
            {
                return false;
            }
            // The first parameter's type must carry the message attribute, directly or through
            // inheritance.
            var attr = GetMessageAttribute(ps[0].ParameterType);
            if (attr == null)
            {
                return false;
            }
            channel = attr.Channel;
            return true;
        }

        private static List<MethodInfo> GetHandlers(Type receiverType, Type msgType)
        {
            Dictionary<Type, List<MethodInfo>> byMsg;
            if (!s_handlerMethods.TryGetValue(receiverType, out byMsg))
            {
                byMsg = new Dictionary<Type, List<MethodInfo>>();
                s_handlerMethods[receiverType] = byMsg;
            }
            List<MethodInfo> methods;
            if (!byMsg.TryGetValue(msgType, out methods))
            {
                methods = new List<MethodInfo>();
                var seen = new HashSet<string>();
                // Most derived first: an override is found once, on the type that declares it last.
                for (var t = receiverType; t != null && t != typeof(object); t = t.BaseType)
                {
                    var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (var method in t.GetMethods(flags))
                    {
                        string channel;
                        if (!s_methodFilter(method, out channel))
                        {
                            continue;
                        }
                        // A handler whose parameter is a base type of the message also receives
                        // it, so one message can reach several methods of the same receiver.
                        if (!method.GetParameters()[0].ParameterType.IsAssignableFrom(msgType))
                        {
                            continue;
                        }
                        // Name plus parameter type identifies a signature across the hierarchy. A
                        // base method whose key matches one already found on a more derived type
                        // is skipped, even when it is private and not overridden.
                        var key = method.Name + "(" + method.GetParameters()[0].ParameterType.FullName + ")";
                        if (seen.Add(key))
                        {
                            methods.Add(method);
                        }
                    }
                }
                byMsg[msgType] = methods;
            }
            return methods;
        }
    }
}
