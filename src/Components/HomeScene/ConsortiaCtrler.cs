/*
 * Drives the guild screens of the home scene by fetching team data through TeamComm's observables,
 * wrapping the results in view models that carry callbacks, and handing them to the view with
 * PushToView. Clicking the button set up by InitConsortia starts GetConsortiaDataAndShow, which
 * opens the member view when the player's team has a leader and the team list otherwise. The
 * callbacks in each model lead back into this controller, and most finished actions call
 * GetConsortiaDataAndShow again to refresh. Most requests show a Waiting overlay that both the
 * success and error handlers clear. Team chat runs through the TeamChatController singleton, whose
 * model queue gets this controller's handler on connect and loses it on disconnect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Nornerio.Bamboo.Game;
using System.Linq;
using UnityEngine.UI;
using Nornerio.Bamboo.Prop.Data;
using DG.Tweening;
using FancyScrollView;
using AssetBundles;
using Common;
using Common.GameModel;
using Archility.Actions;
using SKCell;
using UnityEngine.Timeline;
using UnityEngine.Events;
using Artifact;
using Components.Team;
using Components.User;
using Consortia.View;
using GameBase;
using UniRx;

namespace Components.HomeScene
{
	public class ConsortiaCtrler : SubCtrler
    {
        /// <summary>
        /// Only registers the entry button; no data is requested until it is clicked.
        /// </summary>
        public void InitConsortia()
        {
            PushToView(new Home.ConsortiaBtnView.Model { clickCall = () => GetConsortiaDataAndShow() });
        }

        /// <summary>
        /// isCreateSucc is passed on as isFirstShow and is only true after a team was just created.
        /// The player counts as a member only when TeamInfo.TeamLeader is non-empty; a null result,
        /// a null TeamInfo or an empty leader all lead to the team list.
        /// </summary>
        private void GetConsortiaDataAndShow(bool isCreateSucc = false)
        {
			Waiting.CreateInstance("正在获取数据,请稍候...");
			TeamComm.GetTeamInfo().Subscribe(ret => {
				Waiting.ClearInstance();
				if (ret != null && ret.TeamInfo != null && !string.IsNullOrEmpty(ret.TeamInfo.TeamLeader))
				{
					ShowConsortiaView(ret, isCreateSucc);
				}
				else
				{
					GetConsortiaRankAndShow();
				}
			}, err => {
				Waiting.ClearInstance();
				MessageBox.BadNetworkTips();
			});
		}

		private void GetConsortiaRankAndShow()
		{
			// Any open chat connection is closed, with its cache cleared, before the no-team list
			// is shown.
			if (TeamChatController.Instance.IsConnected)
			{
				DisconnectTeamHall(true);
			}
			Waiting.CreateInstance("正在获取数据,请稍候...");
			TeamComm.GetTeamLeaderboard(30).Subscribe(ret => {
				Waiting.ClearInstance();
				var dataList = ret.TeamList;
				ShowConsortiaNoneView(dataList);
			}, err => {
				Waiting.ClearInstance();
				MessageBox.ShowMessage("获取公会列表失败！");
			});
		}

		private void ShowConsortiaView(Components.Team.Team team, bool isFirstShow)
		{
			// The leader check ignores case. Only a leader triggers the extra request for join
			// applications; every other member gets an application count of 0.
			var isSelfLeader = TeamComm.SelfUserName.strIsEqualIgnoreCase(team.TeamInfo.TeamLeader);
			if (isSelfLeader)
			{
				Waiting.CreateInstance("正在获取数据,请稍候...");
				TeamComm.GetJoinTeamRequests(TeamComm.SelfTeamName).Subscribe(dataList => {
					Waiting.ClearInstance();
					// The number of pending applications becomes applyAmount, e.g. three entries
					// in AskJoinList give 3.
					var applyAmount = dataList.AskJoinList.Length;
					ShowConsortiaView(team, isFirstShow, isSelfLeader, applyAmount);
				}, err => {
					Waiting.ClearInstance();
					MessageBox.ShowMessage("拉取申请列表信息失败！");
				});
			}
			else
			{
				ShowConsortiaView(team, isFirstShow, isSelfLeader, 0);
			}
		}

		private void ShowConsortiaView(Components.Team.Team team, bool isFirstShow, bool isSelfLeader, int applyAmount) 
		{
			// The main view gets callbacks for each sub-module, the quit action and chat setup,
			// and each of them routes back into a method of this controller.
			var viewModel = new ConsortiaView.Model
			{
				isShow = true,
				isFirstShow = isFirstShow,
				showModule = Module.Main,
				teamInfo = team,
				isLeader = isSelfLeader,
				applyAmount = applyAmount,
				onOpenReviewApply = () => ShowReviewApply(),
				onOpenLog = () => ShowConsortiaLog(),
				onOpenMemberList = leaderName => ShowConsortiaMemberList(leaderName),
				onOpenModifyNotice = isInNotice => ShowModifyNoticeView(isInNotice),
				quitCall = () => {
					Waiting.CreateInstance("正在处理,请稍候...");
					TeamComm.ExitTeam(TeamComm.SelfTeamName).Subscribe(ret => {
						Waiting.ClearInstance();
						// On a successful exit the chat is disconnected and the main view hidden
						// before the team list is fetched; on failure the server's error text is
						// shown and the view stays.
						if (ret.Succ)
						{
							DisconnectTeamHall(true);
							PushToView(new ConsortiaView.Model { isShow = false });
							GetConsortiaRankAndShow();
						}
						else
						{
							ConfirmationBox.ShowMessage(ret.ErrMsg);
						}
					}, err => {
						Waiting.ClearInstance();
						ConfirmationBox.ShowMessage("退出公会失败");
					});
				},
				initChatView = sendHistory => ConnectTeamHall(sendHistory)
			};
			PushToView(viewModel);
		}

		private void ShowReviewApply()
		{
			Waiting.CreateInstance("正在获取数据,请稍候...");
			TeamComm.GetJoinTeamRequests(TeamComm.SelfTeamName).Subscribe(dataList => {
				Waiting.ClearInstance();
				var viewModel = new ConsortiaView.Model
				{
					reviewApplyModel = new ReviewApplyWindow.Model(),					
					isShow = true,
					showModule = Module.ReviewApply
				};
				// The whole response is handed to the window, not only its AskJoinList.
				viewModel.reviewApplyModel.dataList = dataList;
				viewModel.reviewApplyModel.reviewCall = (selectList, isAgree, call) => DoReviewApply(selectList, isAgree, call);
				// Closing the review window fetches team info again, so the main view shows the
				// updated application count.
				viewModel.reviewApplyModel.closeCall = () => GetConsortiaDataAndShow();
				PushToView(viewModel);
			}, err =>{
				Waiting.ClearInstance();
				MessageBox.ShowMessage("拉取申请列表信息失败！");
			});
		}

		private void DoReviewApply(List<ReviewApplyWindow.SelectInfo> selectList, bool isAgree, Action<List<int>, bool> call)
		{
			Waiting.CreateInstance("正在处理,请稍候...");
			// All selected applications are answered in parallel. Catch turns a failed request
			// into a null result, so one failure does not abort WhenAll, and Select maps a success
			// to its id and anything else to -1.
			Observable.WhenAll(selectList.Select(selectInfo =>
				TeamComm.RespJoinTeamRequest(TeamComm.SelfTeamName, selectInfo.id, selectInfo.userName, isAgree)
				.Catch<TeamBaseResp, Exception>(exp =>
					Observable.Return<TeamBaseResp>(null))
				.Select(r =>
					(r != null && r.Succ) ? selectInfo.id : -1)
			)).Subscribe(rets => {
				Waiting.ClearInstance();
				// The callback gets the ids that succeeded and whether all did; with three
				// selected and two succeeding it gets two ids and false.
				var retIds = rets.Where(id => id >= 0).ToList();
				call(retIds, retIds.Count == selectList.Count);
			}, err => {
				Waiting.ClearInstance();
			});
		}

		private void ShowConsortiaLog()
		{
			// Without a team name no request is made and nothing is shown.
			if (TeamComm.SelfTeamName.IsNullOrEmpty()) return;
			Waiting.CreateInstance("正在获取数据,请稍候...");
			TeamComm.GetTeamLogList(TeamComm.SelfTeamName).Subscribe(ret => {
				Waiting.ClearInstance();
				var viewModel = new ConsortiaView.Model
				{
					isShow = true,
					showModule = Module.Log,
					logModel = new ConsortiaLogView.Model { logs = ret.TeamLogList },
				};
				PushToView(viewModel);
			}, err => {
				Waiting.ClearInstance();
				ConfirmationBox.ShowMessage("拉取公会日志失败！");
			});
		}

		private void ShowConsortiaMemberList(string leaderName)
		{
			Waiting.CreateInstance("正在获取数据,请稍候...");
			TeamComm.GetTeamMemberList(TeamComm.SelfTeamName).Subscribe(ret => {
				Waiting.ClearInstance();
				// The view's leader flag is worked out again from the leaderName handed in by the
				// view, so kick controls follow that name.
				var viewModel = new ConsortiaView.Model
				{
					isShow = true,
					showModule = Module.Members,
					membersModel = new ConsortiaMembersView.Model { isSelfLeader = TeamComm.SelfUserName.strIsEqualIgnoreCase(leaderName), leaderName = leaderName, memberList = ret.TeamMemberList,
						kickMembersCall = (kickNames, call) => DoKickMembers(kickNames, call), returnCall = () => GetConsortiaDataAndShow() }
				};
				PushToView(viewModel);
			}, err =>{
				Waiting.ClearInstance();
				MessageBox.ShowMessage("拉取成员列表信息失败！");
			});
		}

		private void DoKickMembers(List<string> kickNames, Action<List<string>, bool> call)
		{
			Waiting.CreateInstance("正在处理,请稍候...");
			// Kicks run in parallel like the review replies, with a null result marking a failed
			// or erroring request.
			Observable.WhenAll(kickNames.Select(username =>
				TeamComm.KickoutTeamMember(TeamComm.SelfTeamName, username)
				.Catch<TeamBaseResp, Exception>(exp =>
					Observable.Return<TeamBaseResp>(null))
				.Select(r => {
					if (r == null || !r.Succ) return null;
					return username;
				})
			)).Subscribe(rets => {
				Waiting.ClearInstance();
				// Null names are filtered out; the callback gets the names that were kicked and
				// whether every kick succeeded.
				var retNames = rets.Where(r => !string.IsNullOrEmpty(r)).ToList();
				call(retNames, retNames.Count == kickNames.Count);
			}, err => {
				Waiting.ClearInstance();
			});
		}

		private void ShowModifyNoticeView(bool isInNotice)
		{
			var viewModel = new ConsortiaView.Model
			{
				isShow = true,
				showModule = Module.ModifyNotice,
				modifyNoticeModel = new ModifyNoticeView.Model
				{
					isShow = true,
					isIn = isInNotice,
					modifyCall = (isIn, content) => {
						// isIn picks the request: true sets the team board and false sets the team
						// description, both with the same content.
						Waiting.CreateInstance("正在处理,请稍候...");
						(isIn ? TeamComm.SetTeamBoard(TeamComm.SelfTeamName, content) : TeamComm.SetTeamDescription(TeamComm.SelfTeamName, content)).Subscribe(ret => {
							Waiting.ClearInstance();
							if (ret.Succ)
							{
								// Hides the edit panel while keeping the ModifyNotice module, then
								// the refetch redraws the main view with the new text.
								PushToView(new ConsortiaView.Model { isShow = true, showModule = Module.ModifyNotice, modifyNoticeModel = new ModifyNoticeView.Model { isShow = false }});
								GetConsortiaDataAndShow();
							}
							else
							{
								ConfirmationBox.ShowMessage(ret.ErrMsg);
							}
						}, err => {
							Waiting.ClearInstance();
						});
					}
				}
			};
			PushToView(viewModel);
		}

		/// <summary>
		/// Search opens the apply view for any team whose info comes back, with no leader check; a
		/// null TeamInfo is reported as a missing team.
		/// </summary>
		private void ShowConsortiaNoneView(TeamInfo[] teamList)
		{
			var viewModel = new ConsortiaNoneView.Model
			{
				isShow = true,
				dataList = new List<ConsortiaWorldItemView.Model>(),
				searchCall = teamName => {
					Waiting.CreateInstance("正在获取数据,请稍候...");
					TeamComm.GetTeamInfo(teamName).Subscribe(ret => {
						Waiting.ClearInstance();
						if (ret != null && ret.TeamInfo != null)
						{
							ShowConsortiaApplyView(ret.TeamInfo);
						}
						else
						{
							ConfirmationBox.ShowMessage("该公会不存在！");
						}
					}, err => {
						Waiting.ClearInstance();
						ConfirmationBox.ShowMessage("拉取公会信息失败！");
					});
				},
				createCall = () => ShowConsortiaCreateView()
			};
			// teamList is read without a null check; each team becomes one row whose apply button
			// opens the apply view for that team.
			for (int i = 0; i < teamList.Length; i++)
			{
				var item = new ConsortiaWorldItemView.Model();
				item.consortiaInfo = teamList[i];
                item.applyCall = info => ShowConsortiaApplyView(info);
				viewModel.dataList.Add(item);
			}
			PushToView(viewModel);
		}

		private void ShowConsortiaApplyView(TeamInfo teamInfo)
		{
			var viewModel = new ConsortiaApplyView.Model
			{
				isShow = true,
				info = teamInfo,
				clickApplyCall = (teamName, content) => {
					TeamComm.AskJoinTeam(teamName, content).Subscribe(ret => {
						Waiting.ClearInstance();
						if (ret.Succ)
						{
							// On success a confirmation appears and only the apply view is hidden;
							// the team list behind it stays.
							ConfirmationBox.ShowMessage("申请成功！");
							PushToView(new ConsortiaApplyView.Model { isShow = false });
						}
						else
						{
							ConfirmationBox.ShowMessage(ret.ErrMsg);
						}
					}, err => {
						Waiting.ClearInstance();
						ConfirmationBox.ShowMessage("申请失败！");
					});
				}
			};

			PushToView(viewModel);
		}

		private void ShowConsortiaCreateView()
		{
			var viewModel = new ConsortiaCreateView.Model
			{
				isNormalShow = true,
				needWuXing = TeamComm.CreateTeamNeedWuxing,
				createCall = (teamName, notice) => {
					TeamComm.CreateTeam(teamName, notice).Subscribe(ret => {
						Waiting.ClearInstance();
						if (ret.Succ)
						{
							// After creation both the create and no-team views are hidden and the
							// creation cost is deducted locally, e.g. 500 wuxing with a cost of
							// 100 leaves 400. The player model is then pushed, and the new team is
							// fetched with isFirstShow true.
							PushToView(new ConsortiaCreateView.Model { isNormalShow = false });
							PushToView(new ConsortiaNoneView.Model { isShow = false });
							var userData = App.database.UserData;
							var leftWuXing = userData.UserInfo.wuxing - TeamComm.CreateTeamNeedWuxing;
							userData.SetWuxingLocally(leftWuXing);
							PushToView(new PlayerModel(userData));
							GetConsortiaDataAndShow(true);
						}
						else
						{
							ConfirmationBox.ShowMessage(ret.ErrMsg);
						}
					}, err => {
						Waiting.ClearInstance();
						ConfirmationBox.ShowMessage("创建公会失败！");
					});
				}
			};

			PushToView(viewModel);
		}

		/// <summary>
		/// The callback ignores its bool and always passes the sendHistory captured here. When
		/// already connected, the event queue is reset and the chat view set up again without
		/// reconnecting or attaching the handler a second time.
		/// </summary>
		private void ConnectTeamHall(bool sendHistory)
		{
			Action<bool> callback = isConnect => TeamChatController.Instance.InitChatView(sendHistory);

			if (TeamChatController.Instance.IsConnected)
			{
				TeamChatController.Instance.ResetChatEventQueue();
				callback(sendHistory);
				return;
			}

			// Login info is read before the asynchronous server lookup and captured for the
			// connect call.
			TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
			App.dataUpdater.GetOrSyncGameServers(ServerGameType.ServerGameType_Team).Subscribe(data => {
				// With no team servers the method returns without any message.
				if (data == null || data.Count() == 0)
				{
					return;
				}
				// Only the first server in the list is used.
				TGameServerBase server = data.First();
				// Connection is checked again because it may have been opened while the server
				// lookup was pending.
				if (TeamChatController.Instance.IsConnected)
				{
					return;
				}
				// A failed connect is logged and passed to recvChatError with ticks 0, which
				// offers a reconnect; only a success sets up the chat view.
				TeamChatController.Instance.ConnectChatServer(loginInfo, server.m_HostName, server.m_Port, ret => {
					if (!ret)
					{
						DebugWrapper.LogErrorFormat("#HomeSceneController#Connect chat server failed!");
						recvChatError(new ChatConnectError { ErrorMsg = "无法连接到公会聊天服务" }, 0);
					}
					if (ret)
					{
						callback(sendHistory);
					}
				});

				// The handler is attached and registered right after the connect starts, without
				// waiting for its result.
				TeamChatController.Instance.ModelQueue.AttachHandler(TeamModelMsgHandler);
				TeamChatController.Instance.ModelQueue.Register(this);
			});
		}

        /// <summary>
        /// Passes the Msg of each queued chat event straight to the view.
        /// </summary>
        private void TeamModelMsgHandler(GameBase.EventQueue.Event @event)
        {
			PushToView(@event.Msg);
		}

		/// <summary>
		/// clearCahe goes to the chat controller: leaving a team passes true and a connection error
		/// passes false.
		/// </summary>
		public void DisconnectTeamHall(bool clearCahe)
		{
			TeamChatController.Instance.DisconnectChatServer(clearCahe);
			TeamChatController.Instance.ModelQueue.DetachHandler(TeamModelMsgHandler);
			TeamChatController.Instance.ModelQueue.Unregister(this);
		}

		/// <summary>
		/// Disconnects while keeping the cache, then asks the user to choose: Yes reconnects
		/// without sending history, No hides the guild view.
		/// </summary>
		public void recvChatError(ChatConnectError error, long ticks)
		{
			DebugWrapper.LogErrorFormat("#Chat#Connection Error:{0}", error.ErrorMsg);

			DisconnectTeamHall(false);

			ConfirmationBox.ShowMessage(error.ErrorMsg,
				(ret, data) =>
				{
					if (ret) ConnectTeamHall(false);
					else PushToView(new ConsortiaView.Model { isShow = false });
				}, ConfirmationBoxButtons.YesNo, "重连", "退出", null, true);
        }
    }
}
