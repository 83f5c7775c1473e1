/*
 * Runs the home scene's prop, seed and hyperlink commands as TaskPool coroutines. Each coroutine
 * yields Running until async callbacks set a captured status to Done. InitGamePropSystem builds
 * the prop notification queue from the usable props, then refreshes the fast prop package. For
 * "gain", HandleGameProp syncs the prop and then accepts it; if accepting fails, it syncs again to
 * choose an explanation. The seed and hyperlink handlers open a link and yield Done a single time.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.GameModel.View;
using Components.DataCenter;
using Components.Parsers.Json;
using Components.Prop;
using Components.Prop.Comm;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Msg;
using Nornerio.Bamboo.Notification;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine;

namespace Components.HomeScene
{
	public class HomePropCtrler : SubCtrler
	{
		private GameBase.TLoginInfo userLoginInfo
		{
			get
			{
				return AppController.Instance.getUserLoginInfo();
			}
		}

		private Components.GlobalScene.GlobalSceneController globalScene
		{
			get
			{
				return App.controllerHub.GetSceneController(SceneType.GlobalDefault) as Components.GlobalScene.GlobalSceneController;
			}
		}

		public void InitGamePropSystem()
		{
			// With no current notification the queue build is skipped. A build that throws is
			// logged to both logs and does not stop the package refresh below.
			if (PropEventNotification.Current != null)
			{
				try
				{
					PropEventNotification.Current.BuildQueue(App.database.UseableProps);
				}
				catch (Exception ex)
				{
					DebugWrapper.LogException(ex);
					GameBase.TextLog.writeLine(GameBase.TLogType.ltException, ex.ToString());
				}
			}
			this.globalScene.packageCtrler.RefreshFastPropPackage(null, null, null, false);
		}

		public IEnumerator<TaskPool.Status> HandleGameProp(string cmd, string parms)
		{
			// The subscription callbacks below capture this local, and the loop further down polls
			// it. It stays Running until a callback sets Done.
			TaskPool.Status status = TaskPool.Status.Running;
			if (cmd == "gain")
			{
				string propId = parms;
				// The synced info from before accepting supplies the giver's name for the messages
				// later on. A null result ends the task with nothing accepted.
				App.dataUpdater.SyncProp(propId).Subscribe(delegate(Property prePropInfo)
				{
					// If sync returns null, nothing is accepted and the task is marked Done.
					if (prePropInfo == null)
					{
						status = TaskPool.Status.Done;
					}
					if (prePropInfo != null)
					{
						App.dataUpdater.AcceptProp(propId).Subscribe(delegate(RespWithError<Property> resp)
						{
							// A server-side error shows a tip and marks the task Done, same as
							// the null case above.
							if (resp.HasError)
							{
								status = TaskPool.Status.Done;
								GAImportProp.AcceptPropFinish(propId, false);
								MessageBox.BadServerRespTips(resp.ErrorMsg);
							}
							else
							{
								// An expired prop is reported as a failed acceptance. Otherwise
								// success is reported and the package is refreshed only when the
								// player confirms the dialog.
								Property lastPropInfo = resp.respData;
								status = TaskPool.Status.Done;
								if (lastPropInfo != null)
								{
									if (lastPropInfo.status == PropertyStatus.Expired)
									{
										GAImportProp.AcceptPropFinish(propId, false);
										ConfirmationBox.ShowMessage(string.Format("噢！非常遗憾！<color=yellow>“{0}”</color>转赠的<color=yellow>{1}</color>已经过期.", prePropInfo.owner.userName, lastPropInfo.name), null, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
									}
									else
									{
										GAImportProp.AcceptPropFinish(propId, true);
										ConfirmationBox.ShowMessage(string.Format("您获得<color=yellow>“{0}”</color>送您的<color=yellow>{1}</color>, 已经放入您的道具包.", prePropInfo.owner.userName, lastPropInfo.name), delegate(bool ret, object a)
										{
											if (ret)
											{
												this.globalScene.packageCtrler.RefreshFastPropPackage(propId, null, null, false);
											}
										}, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
									}
								}
							}
						}, delegate(Exception err1)
						{
							// Accepting failed. A fresh sync of the prop decides which message to
							// show, using the current owner compared with the logged-in user's
							// name.
							GAImportProp.AcceptPropFinish(propId, false);
							App.dataUpdater.SyncProp(propId).Subscribe(delegate(Property lastPropInfo)
							{
								status = TaskPool.Status.Done;
								if (lastPropInfo != null)
								{
									if (lastPropInfo.owner.userName == this.userLoginInfo.userName)
									{
										ConfirmationBox.ShowMessage("很抱歉！不能领取自己的赠送道具", null, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
									}
									else if (lastPropInfo.owner.userName != this.userLoginInfo.userName)
									{
										ConfirmationBox.ShowMessage(string.Format("<color=yellow>“{0}”</color>已经被</color>“{1}”</color>领走了", lastPropInfo.name, lastPropInfo.owner.userName), null, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
									}
									else if (lastPropInfo.status == PropertyStatus.Expired)
									{
										ConfirmationBox.ShowMessage(string.Format("噢！非常遗憾！<color=yellow>“{0}”</color>转赠的</color>“{1}”</color>已经过期", prePropInfo.owner.userName, prePropInfo.name), null, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
									}
								}
							}, delegate(Exception err2)
							{
								status = TaskPool.Status.Done;
							});
							// Set right after subscribing, so the task does not wait for the
							// second sync to finish.
							status = TaskPool.Status.Done;
						});
					}
				}, delegate(Exception err0)
				{
					// A failed first sync counts as a failed acceptance and ends the task.
					GAImportProp.AcceptPropFinish(propId, false);
					status = TaskPool.Status.Done;
				});
				// Yields Running once per tick until one of the callbacks above marks the task
				// Done.
				while (status == TaskPool.Status.Running)
				{
					yield return status;
				}
			}
			// For any command other than "gain", status is still Running here. So this single
			// yield returns Running and then the enumerator ends.
			yield return status;
			yield break;
		}

		public IEnumerator<TaskPool.Status> HandleSeed(string cmd, string parms)
		{
			// Only "buy" opens the seed link; any other command just yields Done.
			if (cmd == "buy")
			{
				string seedId = parms;
				App.openerHub.OpenAsync<SeedHyperlink>(new SeedHyperlink
				{
					seedId = seedId
				});
			}
			yield return TaskPool.Status.Done;
			yield break;
		}

		public IEnumerator<TaskPool.Status> HandleHyperlink(string cmd, string parms)
		{
			if (cmd == "open")
			{
				// parms holds JSON for the link. A null parse result opens nothing.
				IHyperlink link = JsonSmartParser.Parse<IHyperlink>(parms);
				if (link != null)
				{
					App.openerHub.OpenAsync<IHyperlink>(link);
				}
			}
			yield return TaskPool.Status.Done;
			yield break;
		}
	}
}
