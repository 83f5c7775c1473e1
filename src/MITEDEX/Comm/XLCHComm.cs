/*
 * Turns server text messages for this mahjong variant into response structs, each tagged with its
 * header and the game.mitedex.comm channel. Every Parse reads fixed positions in the split message
 * list with int.Parse, so a non-numeric field throws FormatException. MITEDEXRoomComm turns on the
 * action-key flag for requests and responses and then registers every response nested in Resp,
 * which is what makes SelectAction read its extra action key field.
 */
using System.Collections.Generic;
using GameBase;
using Mahjong;
using Mahjong.Messages;
using Common.Tools;
using System;

namespace MITEDEX.Comm
{

  public class Resp : Mahjong.Messages.Resp
  {

    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Dice_Drop>")]
    public struct DiceDrop : IResponse
    {
      public int seatIndex;
      public int seed;

      public void Parse(List<string> strList, long ticks)
      {
        seatIndex = int.Parse(strList[2]);
        seed = int.Parse(strList[3]);
      }
    }

    /// <summary>
    /// Declared with new because it hides a SelectAction of the same name in the base Resp; this
    /// version also parses a gang list.
    /// </summary>
    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Select_Action>")]
    public new struct SelectAction : IResponse
    {
      public int seatIndex;
      public int actionKey;
      public int tileCode;
      public bool canPeng;
      public bool canWin;
      public List<GangInfo> gangList;

      public void Parse(List<string> strList, long ticks)
      {
        var index = 2;
        seatIndex = int.Parse(strList[index++]);
        // The action key is present only when useActionKey is set, and it shifts every later field
        // by one position; the room comm sets the flag before registering.
        if (useActionKey) actionKey = int.Parse(strList[index++]);
        tileCode = int.Parse(strList[index++]);
        canPeng = SysImport.strToBool(strList[index++]);
        canWin = SysImport.strToBool(strList[index++]);
        // The gang field is optional: when the list ends after canWin, null is passed and gangList
        // becomes an empty list rather than null.
        ParseGangInfos(out this.gangList, strList.Count > index ? strList[index++] : null);
      }
      void ParseGangInfos(out List<GangInfo> list, string str)
      {
        list = new List<GangInfo>();
        if (str == null) { return; }
        // Entries alternate tile code and gang type, so "12;1;15;2" yields two GangInfo values,
        // (12, type 1) and (15, type 2); empty entries from stray semicolons are dropped before
        // pairing.
        var strArray = str.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        for (var i = 0; i < strArray.Length; i += 2)
        {
          var ele = new GangInfo(int.Parse(strArray[i]), (GangInfo.Type)int.Parse(strArray[i + 1]));
          list.Add(ele);
        }
      }
    }

    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Birds_Rule>")]
    public struct BirdRule : IResponse
    {
      public BirdRuleType ruleType;
      public int remainTileCount;
      public void Parse(List<string> strList, long ticks)
      {
        // Unlike the other messages here, the rule type is read from position 1 rather than 2.
        ruleType = (BirdRuleType)int.Parse(strList[1]);
        remainTileCount = int.Parse(strList[2]);
      }
    }

    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Flop_Pai>")]
    public struct BirdFlop : IResponse
    {
      public int tile;
      public int flopPoint;
      public void Parse(List<string> strList, long ticks)
      {
        tile = int.Parse(strList[2]);
        flopPoint = int.Parse(strList[3]);
      }
    }
    

    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Bird_Pai>")]
    public struct BirdPai : IResponse
    {
      public int[] tiles;
      public int[] hits;
      public void Parse(List<string> strList, long ticks)
      {
        tiles = parseTileList(strList[2]);
        hits = parseTileList(strList[3]);
      }
    }

    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Jin_Pai>")]
    public struct JinPai : IResponse
    {
      public int seatIndex;
      public int[] tiles;
      public void Parse(List<string> strList, long ticks)
      {
        seatIndex = int.Parse(strList[2]);
        tiles = parseTileList(strList[3]);
      }
    }
    
    [EventQueueMessageAttribute("", "game.mitedex.comm")]
    [CommHeaderAttribute("<sg_Win_Fan>")]
    public struct WinFan : IResponse
    {
      public int seatIndex;
      public int totalScore; // 总分
      public int jinScore; // 进牌
      public int birdScore; // 鸟分
      public List<string> winTypes; // 胡牌的番数类型
      public List<int> winScores; // 胡牌的番数分数
      public int paiScore; // 牌分
      
      public void Parse(List<string> strList, long ticks)
      {
        this.seatIndex = int.Parse(strList[2]);
        this.totalScore = int.Parse(strList[3]);
        this.jinScore = int.Parse(strList[4]);
        this.birdScore = int.Parse(strList[5]);
        
        winTypes = new List<string>();
        winScores = new List<int>();
        // After the four fixed scores, fields come as type and score pairs, and one unpaired
        // trailing field is the pai score. With 11 fields, pairs are read at 6 and 8, the loop
        // stops at i = 10 and field 10 becomes paiScore; with 10 fields no pai score is assigned.
        int i = 6;
        for (; i + 1 < strList.Count; i += 2)
        {
          var type = strList[i];
          var score = int.Parse(strList[i + 1]);
          winTypes.Add(type);
          winScores.Add(score);
        }

        if (i < strList.Count)
        {
          this.paiScore = int.Parse(strList[i]);
        }
      }      
    }
    
    private static int[] parseTileList(string tiles, char sp = ';')
    {
      // Null or empty input gives an empty array; otherwise each separated piece must be an
      // integer.
      if (string.IsNullOrEmpty(tiles)) return new int[0];
      return Array.ConvertAll(tiles.Split(sp), (s) =>
      {
        return int.Parse(s);
      });
    }
  }
    
  public class MITEDEXRoomComm : MahjongRoomComm<Resp.DiceDrop, Resp.WinFan>
  {
    public const string Channel = "game.mitedex.comm";
    protected override void registerMsgProcs()
    {
      base.registerMsgProcs();
      // Set before the responses are registered, because SelectAction.Parse depends on
      // Resp.useActionKey to find its later fields.
      Resp.useActionKey = true;
      Req.useActionKey = true;
      this.RegisterAllResponsesInType<Resp>();
    }
  }
}
