/*
 * Drives the home scene. Init builds the consortia, prop, reset-password and login
 * sub-controllers, subscribes to app resume, login-entrance and scene-load events, reports Home as
 * the current scene and runs InitHome. When the user changes at login entrance, per-user state is
 * reset first. OnLogin then sets the static loginSucc flag, sets up the guide, recharge, props,
 * game records and team config, and starts the "home" TaskPool with HandleTask as its dispatcher.
 * HandleTask routes commands by model name to the record and prop controllers. Scene loads switch
 * the home view state and disconnect the team hall outside Home.
 */
using System;
using System.Collections.Generic;
using Common;
using Components.Chat;
using Components.DataCenter;
using Components.Login;
using Components.Queryable;
using Components.Recharge;
using Components.RoomScene.Comm;
using Components.Share;
using Components.Team;
using Components.User;
using Components.UserGuide;
using Components.UserInfo;
using Nornerio.Bamboo.PubSub;
using GameBase;
using Nornerio.Bamboo.Msg;
using LitJson;
using UnityEngine;
using UniRx;
using Components.Compatibility;
using com.basecity.View;
using Components.ResetPassword;
using Components.RoomStoredItems;
using Components.Cam;
using Components.Team.Model;
using Home;
using Home3D;
using Home2;

namespace Components.HomeScene
{
	public class HomeSceneController : QueuedModelingViewController
	{
		public HomeSceneController(PubSub pubSub) : base(pubSub)
		{
		}

		private Components.GlobalScene.GlobalSceneController globalScene
		{
			get
			{
				return App.controllerHub.GetOrCreateSceneController(SceneType.GlobalDefault) as Components.GlobalScene.GlobalSceneController;
			}
		}

		public override void Init()
		{
			this._consortiaCtrler = new ConsortiaCtrler
			{
				parent = this
			};
			// The game record controller is taken from the global scene rather than created here.
			this._gameRecordCtrler = this.globalScene.GameRecordCtrler;
			this._homePropCtrler = new HomePropCtrler
			{
				parent = this
			};
			this.ResetPasswrodCtrler = new ResetPasswrodCtrler
			{
				parent = this,
				UserReportCtrler = this.globalScene.UserReportCtrler
			};
			this.loginCtrler = new LoginCtrler
			{
				parent = this,
				resetPasswrodCtrler = this.ResetPasswrodCtrler,
				UserReportCtrler = this.globalScene.UserReportCtrler
			};
			// The reset-password and login controllers refer to each other, so this link can only
			// be set once both exist.
			this.ResetPasswrodCtrler.loginCtrler = this.loginCtrler;
			this.RegisterScreenShotAndShare();
			// Both handlers are removed in Dispose, but only while AppController still has an
			// instance.
			AppController.Instance.onResume += new Action<bool>(this.OnResume);
			AppController.Instance.onLoginEntrance += new Action<bool, bool>(this.OnLoginEntrance);
			// Tied to disposables, which Dispose clears and OnLoginEntrance replaces on a user
			// change.
			SceneLoader.Instance.OnSceneLoad.Subscribe(new Action<SceneType>(this.OnSceneLoad)).AddTo(this.disposables);
			App.dataUpdater.UpdateNowSceneData(new UserScene
			{
				SceneType = SceneType.Home
			});
			this.InitHome();
		}

		private void InitHome()
		{
			AppController.Instance.EntranceSceneAwake();
			this.loginCtrler.HandleUserLogin();
			base.PushToView(new SwitchUserButtonView.Model
			{
				onClick = new Action(this.OnSwitchUserBtnClick)
			});
			base.PushToView(new QuitAppButtonView.Model
			{
				onClick = delegate()
				{
					GAImportHome.TopbarExit();
					try
					{
						// haveTask picks the prompt text and is passed along with the player's
						// answer to the exit analytics call.
						bool haveTask = this.globalScene.taskListCtrler.TaskCount > 0;
						ConfirmationBox.ShowMessage(haveTask ? "您还有任务等待完成，真的要退出吗?" : "确定要退出游戏吗?", delegate(bool yes, object obj)
						{
							GAImportHome.TopbarExitComfirm(haveTask, yes);
							if (yes)
							{
								AppController.Instance.genericQuit();
							}
						}, ConfirmationBoxButtons.YesNo, "退出游戏", "取消", null, true, ButtonLayoutType.OKButtonOnLeft);
					}
					catch (Exception ex)
					{
						// If building the dialog throws, the app quits without asking.
						DebugWrapper.LogException(ex);
						AppController.Instance.genericQuit();
					}
				}
			});
			this.RefreshHome(true);
			App.VersionUpdate.Check();
		}

		private void RefreshHome(bool inHome3D)
		{
			// Inside Home this starts music, free-look camera and the UI camera. User info and the
			// game entrance list load only when a username is known.
			if (inHome3D)
			{
				SingletonSceneMonoBehaviour<Home3DAudioMgr>.FindInstance.PlayBackgroundMusic();
				SingletonSceneMonoBehaviour<CameraManager>.FindInstance.FreeLook(CameraPresetHelper.Home3D, false, null);
				SingletonSceneMonoBehaviour<CameraManager>.FindInstance.UICamera.enabled = true;
				if (App.database.CurrentUsername != null)
				{
					// A new UserCtrler is made for each refresh and not kept.
					new UserCtrler
					{
						parent = this
					}.RefreshUserInfo(null, null);
					this.globalScene.gameEntranceCtrler.ShowGameEntranceListView(null, null);
				}
				base.PushToView(Home2.HomePlayerEnterRoomView.Model.EnteredHome);
			}
			else
			{
				base.PushToView(Home2.HomePlayerEnterRoomView.Model.EnteringRoom);
			}
			base.PushToView(new Home3DShowHideView.Model
			{
				inHome3D = inHome3D
			});
		}

		private void OnSwitchUserBtnClick()
		{
			GAImportHome.TopbarUser();
			this.loginCtrler.ShowLogin(null);
		}

		public override void Dispose()
		{
			base.Dispose();
			this.disposables.Dispose();
			if (AppController.HasInstance)
			{
				AppController.Instance.onResume -= new Action<bool>(this.OnResume);
				AppController.Instance.onLoginEntrance -= new Action<bool, bool>(this.OnLoginEntrance);
			}
		}

		private void OnResume(bool isResume)
		{
			// Resume reruns the home task pool only after a login has succeeded. loginSucc is
			// static, so it holds across controller instances.
			if (isResume && HomeSceneController.loginSucc)
			{
				TaskPool.Instance.Run("home", new TaskPool.TaskDelegate(this.HandleTask));
			}
		}

		private static bool loginSucc = false;

		private void OnLoginEntrance(bool isChangedUser, bool isFirstLogin)
		{
			if (isChangedUser)
			{
				// On a user change, old subscriptions and team hall and chat state are dropped
				// before the new user's consortia are set up. The OnSceneLoad subscription made in
				// Init sits in the disposed set and is added again to the new set.
				this.disposables.Dispose();
				this.disposables = new CompositeDisposable();
				SceneLoader.Instance.OnSceneLoad.Subscribe(new Action<SceneType>(this.OnSceneLoad)).AddTo(this.disposables);
				// Passes true on a user change, while leaving Home in OnSceneLoad passes false.
				this._consortiaCtrler.DisconnectTeamHall(true);
				base.PushToView(new ChatListModel
				{
					Reset = true
				});
			}
			// Runs on first login and on user changes alike.
			this._consortiaCtrler.InitConsortia();
			UserCtrler userCtrler = new UserCtrler
			{
				parent = this
			};
			userCtrler.RefreshUserInfo(null, null);
			userCtrler.InitExchangeCoinsView();
			this.OnLogin();
		}

		private void OnSceneLoad(SceneType to)
		{
			// Any scene other than Home counts as not being in Home 3D. Entering RoomScene also
			// starts the team chat game mode.
			this.RefreshHome(to == SceneType.Home);
			if (to != SceneType.Home)
			{
				this._consortiaCtrler.DisconnectTeamHall(false);
				if (to == SceneType.RoomScene)
				{
					Components.Team.TeamChatController.Instance.EnterGame();
				}
			}
		}

		private void OnLogin()
		{
			HomeSceneController.loginSucc = true;
			this.InitGuide();
			this.globalScene.userCtrler.InitExchangeCoinsView();
			this.globalScene.userCtrler.InitRechargeView();
			this._homePropCtrler.InitGamePropSystem();
			this._gameRecordCtrler.InitGameRecord();
			TaskPool.Instance.Run("home", new TaskPool.TaskDelegate(this.HandleTask));
			this.globalScene.gameEntranceCtrler.ShowGameEntranceListView(null, null);
			TeamComm.GetTeamConfig();
			HostRoomViewController.SetMyRoomView(delegate(object obj)
			{
				base.PushToView(obj);
			});
			base.PushToHead(new EntranceVisibilityDelegateModel
			{
				SetEntranceVisibilityDelegate = delegate(bool active)
				{
					if (active)
					{
						this.globalScene.gameEntranceCtrler.ShowGameEntranceListView(null, null);
					}
					else
					{
						this.globalScene.gameEntranceCtrler.HideGameEntranceListView();
					}
				}
			});
		}

		private void InitGuide()
		{
			string cur_version = Configs.AppVersion;
			GuideRecord rec = GuideRecord.Load();
			// Example: a saved version equal to the current one with page 2 gives page 3, while a
			// different version restarts at page 0. The record is saved only when the guide's next
			// or close is used.
			rec.page = ((!(rec.version == cur_version)) ? 0 : (rec.page + 1));
			rec.version = cur_version;
			base.PushToView(new GuildListModel
			{
				show = true,
				page = rec.page,
				onNext = delegate()
				{
					rec.Save();
					base.PushToView(new GuildListModel
					{
						show = false
					});
				},
				onClose = delegate()
				{
					rec.Save();
					base.PushToView(new GuildListModel
					{
						show = false
					});
				}
			});
		}

		private IEnumerator<TaskPool.Status> HandleTask(string model, string cmd, string parms)
		{
			// A model name with no case returns null.
			IEnumerator<TaskPool.Status> e = null;
			switch (model)
			{
			case "replay":
				e = this._gameRecordCtrler.HandleReplay(cmd, parms);
				break;
			case "lottery":
				e = this.HandleLottery(cmd, parms);
				break;
			case "prop":
				e = this._homePropCtrler.HandleGameProp(cmd, parms);
				break;
			case "seed":
				e = this._homePropCtrler.HandleSeed(cmd, parms);
				break;
			case "hyperlink":
				e = this._homePropCtrler.HandleHyperlink(cmd, parms);
				break;
			}
			return e;
		}

		/// <summary>
		/// Lottery commands finish Done at once.
		/// </summary>
		private IEnumerator<TaskPool.Status> HandleLottery(string cmd, string parms)
		{
			yield return TaskPool.Status.Done;
			yield break;
		}

		private void RegisterScreenShotAndShare()
		{
			// Runs after every scene load finishes. On PC the share button is hidden; elsewhere it
			// is shown and captures the main camera when clicked.
			SceneLoader.Instance.OnSceneLoadFinish.Subscribe(delegate(SceneType _)
			{
				if (FeatureConfig.IsPC)
				{
					base.PushToView(new ShareScreenShotBtnView.Model
					{
						isShow = false
					});
				}
				else
				{
					base.PushToView(new ShareScreenShotBtnView.Model
					{
						isShow = true,
						onClick = delegate()
						{
							this.globalScene.ShareScreenShotCntrler.CreateShareScreenShot(1f, Camera.main, null);
						}
					});
				}
			});
		}

		private ConsortiaCtrler _consortiaCtrler;

		private GameRecordCtrler _gameRecordCtrler;

		private HomePropCtrler _homePropCtrler;

		public ResetPasswrodCtrler ResetPasswrodCtrler;

		public LoginCtrler loginCtrler;

		/// <summary>
		/// Replaced with a new set in OnLoginEntrance when the user changes.
		/// </summary>
		private CompositeDisposable disposables = new CompositeDisposable();
	}
}
