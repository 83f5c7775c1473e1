/*
 * Shows a game name and version line and a server info line. InitInfo runs on Start and reads the
 * game config for the current sign. The model, a RoomInfoViewModel, fills or clears the server
 * line.
 */
using UnityEngine;
using UnityEngine.UI;

using GameBase;
using System.Xml.Serialization;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;
using System;
using Components;
using Components.Attributes;

namespace Common
{
public class RoomInfo : ModelingViewInTime<RoomInfoViewModel>
{
    [AllowNone]
    public Text GameName;
	[AllowNone]
	public Text Version;
    public Text ServerInfo;

	void Start()
	{
		InitInfo ();
	}

	void InitInfo()
    {
        if (GameName != null)
        {
            GameConfig.ConfigBase config = Configs.GetGameConfig(AppController.GameSign);
            // For example, a name "Game" with version "1.2" gives "Game_V1.2".
            GameName.text = config.GameName + "_V" + config.Version;
        }
    }

    public void UpdateServerInfo(string serverName, string bet, string roomId)
    {
        if (ServerInfo != null)
        {
            // Fields are joined by single spaces, so an empty roomId leaves a trailing space.
            ServerInfo.text = string.Format("{0} {1} {2}", serverName, bet, roomId);
        }
    }

    public void ClearInfo()
    {
        ServerInfo.text = string.Empty;
    }

    protected override void UpdateModel(RoomInfoViewModel model, ref float timeTaken)
    {
        // A null model blanks the server line instead of formatting it.
        if (model == null)
        {
            ClearInfo();
            return;
        }
        UpdateServerInfo(model.serverName ?? string.Empty, model.bet ?? string.Empty, model.roomId ?? string.Empty);
    }
}

public class RoomInfoViewModel
{
    public string serverName;
    public string bet;
    public string roomId;

    public RoomInfoViewModel(string serverName, string bet = null, string roomId = null)
    {
        this.serverName = serverName;
        this.bet = bet;
        this.roomId = roomId;
    }
}
}
