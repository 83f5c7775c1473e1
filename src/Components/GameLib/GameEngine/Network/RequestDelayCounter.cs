/*
 * Measures round-trip delay for configured request and response head pairs and publishes each
 * result on RespStream. Count registers one watcher per send head. Request stamps a pending entry
 * with the current epoch time, but only for registered heads. Response consumes the oldest pending
 * entry that expects the received head, then sweeps out overdue entries marked respWhenTimeout.
 * Reset reports overdue entries and drops every pending one.
 */
using System.Collections.Generic;
using UniRx;
using Nornerio.Bamboo;

namespace Components.GameLib.GameEngine.Network
{
	public class RequestDelayCounter
	{
		public Subject<IResponse> RespStream { get; } = new Subject<IResponse>();

		readonly Dictionary<string, Watcher> _watchers = new Dictionary<string, Watcher>();
		readonly List<(Watcher, long)> _reqs = new List<(Watcher, long)>();

		class Watcher
		{
			public string sendHead;
			public string recvHead;
			public int timeoutMs;
			public bool respWhenTimeout;
		}

		class _Response : IResponse
		{
			public bool Timeout { get; set; }
			public long DelayMs { get; set; }
			public string RespHead { get; set; }
			public string ReqHead { get; set; }
		}

		// 方便配置
		public void Count(string sendHead, string recvHead, int timeoutMs, bool respWhenTimeout = false)
		{
			// A repeated sendHead is ignored, so the first configuration registered stays in
			// force.
			if (_watchers.ContainsKey(sendHead))
			{
				return;
			}

			_watchers.Add(sendHead, new Watcher
			{
				sendHead = sendHead,
				recvHead = recvHead,
				timeoutMs = timeoutMs,
				respWhenTimeout = respWhenTimeout
			});
		}

		internal void Request(string head)
		{
			Watcher watcher;
			if (_watchers.TryGetValue(head, out watcher))
			{
				var t = EpochTime.ToEpochTime(System.DateTime.UtcNow);
				_reqs.Add((watcher, t));
			}
		}

		internal void Response(string head)
		{
			var respTime = EpochTime.ToEpochTime(System.DateTime.UtcNow);
			for (int i = 0; i < _reqs.Count; ++i)
			{
				if (_reqs[i].Item1.recvHead == head)
				{
					// Example: requested at 1000, answered at 1350, with timeoutMs 300, gives
					// DelayMs 350 and Timeout true. The entry is still removed.
					var timeDiff = respTime - _reqs[i].Item2;
					RespStream.OnNext(new _Response
					{
						ReqHead = _reqs[i].Item1.sendHead,
						RespHead = head,
						Timeout = timeDiff > _reqs[i].Item1.timeoutMs,
						DelayMs = timeDiff
					});
					_reqs.RemoveAt(i);
					// Only one pending entry is consumed per response. Entries are added in order,
					// so the earliest matching request is the one answered.
					break;
				}
			}

			// timeout check
			for (int i = 0; i < _reqs.Count; ++i)
			{
				if (_reqs[i].Item1.respWhenTimeout)
				{
					var timeDiff = respTime - _reqs[i].Item2;
					if (timeDiff > _reqs[i].Item1.timeoutMs)
					{
						RespStream.OnNext(new _Response
						{
							ReqHead = _reqs[i].Item1.sendHead,
							RespHead = head,
							Timeout = true,
							DelayMs = timeDiff
						});
						_reqs.RemoveAt(i);
						// Stepping back makes the loop check the element that RemoveAt shifted
						// into this slot.
						--i;
					}
				}
			}
		}

		internal void Reset()
		{
			var nowTime = EpochTime.ToEpochTime(System.DateTime.UtcNow);
			foreach (var req in _reqs)
			{
				var timeDiff = nowTime - req.Item2;
				// Entries whose age has not yet reached their timeout are dropped by the Clear
				// below without producing any event.
				if (timeDiff >= req.Item1.timeoutMs)
				{
					RespStream.OnNext(new _Response
					{
						RespHead = req.Item1.recvHead,
						ReqHead = req.Item1.sendHead,
						Timeout = true,
						DelayMs = timeDiff
					});
				}
			}

			_reqs.Clear();
		}
	}
} // namespace Network
