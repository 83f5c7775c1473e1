/*
 * Base class for server message parsers. On construction it finds, by reflection, every method
 * tagged with MsgParserFuncAttribute whose first parameter is List<string>, and maps each tag's
 * MsgHead to a delegate. It then registers itself as a receiver on its named event queue.
 * didReceiveCommMsg looks up the parser by the message's first data element and pushes the parsed
 * result onto that queue. BuildParser keeps one parser per type in a static list. ReleaseParser
 * only disables a parser, so it stays in the list and is re-enabled on the next build.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameBase;

namespace Components {
	/// <summary>
	/// 服务端消息解析类
	/// </summary>
	public abstract class CommMsgParser {
		/// <summary>
		/// Subclasses override this to use another queue; Enable, Disable and EventQueue all go
		/// through this name.
		/// </summary>
		protected virtual string EventQueueName {
			get {
				return "EQ_Msg_Parser";
			}
		}

		/// <summary>
		/// Each access calls RegisterQueue with the queue name.
		/// </summary>
		public GameBase.EventQueue EventQueue {
			get {
				return GameBase.EventDispatcher.Instance.RegisterQueue (EventQueueName);
			}
		}

		/// <summary>
		/// Guards Enable and Disable so the receiver is registered or unregistered once per state
		/// change.
		/// </summary>
		protected bool IsEnable { get; private set; }

		/// <summary>
		/// MsgParserFuncAttribute 标记的方法该传入的第一个参数类型
		/// </summary>
		private static Type MsgInParamType = typeof (List<string>);
		private static Type MsgParserType = typeof (MsgParserFuncAttribute);
		private static Type MsgParseFuncType = typeof (ParseFunc);

		/// <summary>
		/// 消息解析器具
		/// </summary>
		private static List<CommMsgParser> s_parserList = new List<CommMsgParser> ();

		/// <summary>
		/// 消息解析方法标记
		/// </summary>
		[AttributeUsage (AttributeTargets.Method, AllowMultiple = true)]
		protected class MsgParserFuncAttribute : Attribute {
			public string MsgHead;
			/// <summary>
			/// Returning the instance rather than the type gives each attribute its own identity,
			/// so several MsgHead tags on one method are not merged.
			/// </summary>
			public override object TypeId
			{
				get
				{
					return this;
				}
			}
		}

		/// <summary>
		/// 消息解析方法
		/// </summary>
		protected delegate object ParseFunc (List<string> data);

		/// <summary>
		/// 消息和解析方法的map
		/// </summary>
		private Dictionary<string, ParseFunc> m_parserDict = new Dictionary<string, ParseFunc> ();

		/// <summary>
		/// Parsers and receiver registration are set up here, before any subclass constructor body
		/// runs.
		/// </summary>
		protected CommMsgParser () {
			initParsers ();
			Enable ();
		}

		/// <summary>
		/// 开始消息监听
		/// </summary>
		public void Enable () {
			if (!IsEnable)
			{
				GameBase.EventDispatcher.Instance.RegisterReceiver (EventQueueName, this);
				IsEnable = true;
			}
		}

		/// <summary>
		/// 停止消息监听
		/// </summary>
		public void Disable () {
			if (IsEnable)
			{
				GameBase.EventDispatcher.Instance.UnregisterReceiver (EventQueueName, this);
				IsEnable = false;
			}
		}

		/// <summary>
		/// Returns the first existing parser of type T (or a subclass), re-enabled; otherwise a new
		/// one is created and kept for reuse.
		/// </summary>
		public static T BuildParser<T> () where T : CommMsgParser, new () {
			foreach (var parser in s_parserList)
			{
				if (parser is T)
				{
					parser.Enable ();
					return (T) parser;
				}
			}
			var item = new T ();
			s_parserList.Add (item);
			return item;
		}

		/// <summary>
		/// 释放消息解析器
		/// </summary>
		/// <param name="parser"></param>
		public static void ReleaseParser (CommMsgParser parser) {
			parser.Disable ();
		}

		/// <summary>
		/// 初始化 m_parserDict 中对应的解析方法
		/// </summary>
		private void initParsers () {
			// Non-public and static methods are scanned too, so private parser methods are found.
			foreach (var method in GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Static methods are bound without a target and instance methods to this parser;
				// the first head match wins and later duplicates are skipped.
				if (method.ReturnType.IsClass && method.GetParameters ().Length > 0 && method.GetParameters () [0].ParameterType == MsgInParamType)
				{
					// The IsClass check above keeps only methods that return reference types,
					// which can bind to ParseFunc's object return.
					foreach (var attr in method.GetCustomAttributes (MsgParserType, false))
					{
						if (!m_parserDict.ContainsKey (((MsgParserFuncAttribute) attr).MsgHead))
						{
							m_parserDict.Add (((MsgParserFuncAttribute) attr).MsgHead, (ParseFunc) (method.IsStatic ? Delegate.CreateDelegate (MsgParseFuncType, method) : Delegate.CreateDelegate (MsgParseFuncType, this, method)));
						}
					}
				}
			}
		}

		/// <summary>
		/// 新消息到来的回调
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="receiveTimeTicks"></param>
		public void didReceiveCommMsg (CommMsg msg, long receiveTimeTicks) {
			ParseFunc parser = null;
			// The first element is the message head, and the whole list, head included, goes to
			// the parser; unknown heads are ignored.
			if (m_parserDict.TryGetValue (msg.data [0], out parser))
			{
				EventQueue.PushMsg (parser (msg.data));
			}
		}
	}
}
