/*
 * Holds server-list links back while a delay is on and forwards them to view models once it is
 * lifted. DelayEvent messages on the topics bus toggle the delay. While it is on, OpenAsync waits
 * on a shared TaskCompletionSource that lifting the delay completes. Each new link cancels the one
 * already waiting, so only the latest is published.
 */
using System;
using System.Threading.Tasks;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.PubSub;
using UniRx;


namespace Components.HyperlinkOpeners
{
	public class ServerListLinkOpener : AHyperlinkOpener<ServerListHyperlink>, IDisposable
	{
		public class DelayEvent
		{
			public bool EnableDelay;
		}
		
		private readonly CompositeDisposable _disposables;

		private readonly PubSub _viewModels;

		private TaskCompletionSource<Unit> _delayTaskSource;

		private bool _needDelay;

		public ServerListLinkOpener(PubSub topics, PubSub viewModels)
		{
			_viewModels = viewModels;
			
			_disposables = new CompositeDisposable
			{
				topics.Subscribe<DelayEvent>(Receive)
			};
		}

		/// <summary>
		/// Enabling only sets the flag for later links; disabling releases the waiting link, if
		/// any.
		/// </summary>
		private void Receive(DelayEvent delayEvent)
		{
			if (delayEvent.EnableDelay)
			{
				_needDelay = true;
			}
			else
			{
				_needDelay = false;
				_delayTaskSource?.SetResult(Unit.Default);
				_delayTaskSource = null;
			}
		}

		public override async Task<ServerListHyperlink> OpenAsync(ServerListHyperlink hyperlink)
		{
			if (_needDelay)
			{
				// The earlier waiter gets OperationCanceledException and returns null.
				_delayTaskSource?.SetCanceled();
				_delayTaskSource = new TaskCompletionSource<Unit>();

				try
				{
					await _delayTaskSource.Task;
				}
				catch (OperationCanceledException)
				{
					return null;
				}
			}

			await _viewModels.Publish(hyperlink);
			return hyperlink;
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}
	}
}
