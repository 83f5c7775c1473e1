// Tests for the mahjong school (MJSchool): the quiz room that AppController.GoToMJSchool opens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MJSchool;
using MJSchool.View;
using Nornerio.Bamboo.PubSub;
using UnityEngine;
using Xunit;

public class MJSchoolTests
{
    /// <summary>The school's views' place on the view PubSub: keeps the models they are given.</summary>
    sealed class SchoolViews : ISubscriber
    {
        public readonly List<object> Models = new List<object>();
        public Task HandleTopic(object topic) { Models.Add(topic); return Task.CompletedTask; }
        public IEnumerable<Type> GetSupportTopics() { yield return typeof(object); }
        public T Last<T>() => Models.OfType<T>().Last();
    }

    /// <summary>The tiles that complete the question's hand by the game's rule (the pool's tiles, none of which the
    /// hand holds four of).</summary>
    static int[] WinningTiles(PrepareLevelModel level) =>
        Enumerable.Range(level.poolStartCode, level.poolEndCode - level.poolStartCode + 1)
            .Where(c => level.handCodes.Count(h => h == c) < 4
                        && new Mahjong.AI.MahjongCombo(new Mahjong.AI.CSMJRule(), level.handCodes.Append(c)).winHands.Length > 0)
            .ToArray();

    [Fact]
    public void TheSchoolAsksAQuestionAndJudgesARightAndAWrongAnswer()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        StartTests.RunTheStartOnce();
        // A new player's scene loader and app controller (other tests leave theirs mid-way); the controller runs the
        // app's event queue that the school's room sends its views' models on.
        var sceneLoader = typeof(SceneLoader).GetField("m_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        sceneLoader.SetValue(null, null);
        Player.Scenes.Install();
        _ = Common.AppController.Instance;
        var views = new SchoolViews();
        Components.App.viewModelPubsub.Subscribe(views);
        try
        {
            // the school's normal mode of the CSMJ rules: the cut scene fades in, then the school's scene loads
            Common.AppController.Instance.GoToMJSchool(GameType.CSMJ, Mode.Normal);
            for (int i = 0; i < 600 && !views.Models.OfType<BeginModel>().Any(); i++) EngineLoop.RunFrames(1);
            Assert.Contains("MJSchool", Player.Scenes.Built);
            Assert.Equal(Common.GameSigns.MJSchool, Common.AppController.GameSign);

            // the begin screen: five questions of 30 s; its start button starts the game
            var begin = views.Last<BeginModel>();
            Assert.Equal((5, 30), (begin.TotalQuestionCount, begin.QuestionCountDownTime));
            begin.startGameCallback();
            EngineLoop.RunFrames(5);

            // the first question: 13 tiles; its answering begins after the first-question wait
            var level = views.Last<PrepareLevelModel>();
            Assert.Equal((1, 13), (level.level, level.handCodes.Length));
            views.Last<FirstQuestionWaitModel>().beginLevelCallback();
            EngineLoop.RunFrames(5);
            views.Last<AnswerCountDownModel>().onStartCountDown();
            var answers = WinningTiles(level);
            Assert.True(answers.Length >= 2);
            foreach (var code in answers) level.onTileSelected(code, true);
            EngineLoop.RunFrames(5);
            views.Last<SubmitAnswerModel>().submitAnswerCallback();
            EngineLoop.RunFrames(5);
            var right = views.Last<LevelResultModel>();
            Assert.Equal((answers.Length, 0, 0), (right.correctNum, right.wrongNum, right.missNum));
            Assert.True(right.levelScore > 0);
            Assert.Equal(answers, right.answers);

            // the second question, answered with a tile that does not win
            right.onContinue();
            EngineLoop.RunFrames(5);
            level = views.Last<PrepareLevelModel>();
            Assert.Equal(2, level.level);
            views.Last<AnswerCountDownModel>().onStartCountDown();
            answers = WinningTiles(level);
            var wrongCode = Enumerable.Range(level.poolStartCode, level.poolEndCode - level.poolStartCode + 1)
                .First(c => !answers.Contains(c));
            level.onTileSelected(wrongCode, true);
            EngineLoop.RunFrames(5);
            views.Last<SubmitAnswerModel>().submitAnswerCallback();
            EngineLoop.RunFrames(5);
            var wrong = views.Last<LevelResultModel>();
            Assert.Equal((0, 1, answers.Length, 0), (wrong.correctNum, wrong.wrongNum, wrong.missNum, wrong.levelScore));
            Assert.Equal(right.levelScore, wrong.totalScore);
            Assert.Equal(answers, wrong.answers);
        }
        finally
        {
            Components.App.viewModelPubsub.UnSubscribe(views);
            sceneLoader.SetValue(null, null);
            EngineLoop.Reset();
            typeof(Common.AppController).GetField("_gs", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            Configs.initOnlineGameInfos();
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
            Debug.WriteToConsole = true;
        }
    }
}
