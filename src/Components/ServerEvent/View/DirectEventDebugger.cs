/*
 * Inspector-clickable test hooks for direct server events. RunTestCase builds six fixed
 * DirectEventViewModel samples with different mixes of message, location, source and buttons,
 * applies the inspector settings to all of them, and publishes the one at testIndex. RunRawJsonMsg
 * pushes a stored JSON string into the server event stream. SendEdnMsgToUser sends a parsed EDN
 * message to another client. testIndex is shared by the first two methods and wraps to 0 at the
 * end of whichever list is in use.
 */
using System.Linq;
using Components.Cam;
using Components.ServerEvent.View;
using Components.User;
using GameBase.Http;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.ServerEvent;
using Robertluo;
using UnityEngine;

namespace Components.ServerEvent.View
{
    public class DirectEventDebugger : MonoBehaviour
    {
        [SerializeField] public ServerEventType testEventType;
        [SerializeField] public StoredAvatarGenderType testGenderType;
        [SerializeField] public long testEffectLevel;
        [SerializeField] public int testIndex;
        /// <summary>
        /// Number of buttons each sample gets; 0 gives an empty array, and a negative value makes
        /// Enumerable.Range throw.
        /// </summary>
        [SerializeField] public int testButtonCount = 1;

        /// <summary>
        /// Indexed by the same testIndex as the RunTestCase samples.
        /// </summary>
        [SerializeField] private string[] rawJsonMsg;

        [SerializeField] private string toUserName;
        [SerializeField] private string toUserEdnMsg;

        [Cheers.ClickMe]
        public void RunTestCase()
        {
            // The first string of each pair is only a label listing which parts the sample fills.
            // Samples with a source user start with a UserData built from an empty string.
            var vmList = new (string, DirectEventViewModel)[]
            {
                ("信息+地点+来源+按钮",
                    new DirectEventViewModel
                    {
                        From = "用户三四五",
                        userOfFrom = new UserData(""),
                        Location = "地点三四五六七八九十",
                        Message = "一二三四五六七八九十一二三四五六七八九十一二三四五六七八九十一二三四五六七八九十"
                    }),
                ("仅信息+按钮", new DirectEventViewModel
                {
                    Message = "一二三四五六七八九十",
                }),
                ("信息+地点+按钮", new DirectEventViewModel
                {
                    Location = "地点三四五六七八九十",
                    Message = "一二三四五六七八九十"
                }),
                ("信息+来源+按钮", new DirectEventViewModel
                {
                    From = "文本三四五",
                    Message = "一二三四五六七八九十"
                }),
                ("信息+地点+来源+按钮",
                    new DirectEventViewModel
                    {
                        From = "用户三四五",
                        userOfFrom = new UserData(""),
                        Location = "地点三四五六七八九十",
                        Message = "一二三四五六七八九十"
                    }),
                ("信息+地点+来源+按钮",
                    new DirectEventViewModel
                    {
                        From = "用户三四五",
                        userOfFrom = new UserData(""),
                        Location = "地点三四五六七八九十",
                        Message = "一二三四五六七八九十一二三四五六七八九十"
                    }),
            };
            foreach (var t in vmList)
            {
                // Only samples that have a source user get their UserData run through an updater
                // that carries testGenderType.
                if (t.Item2.userOfFrom != null)
                    t.Item2.userOfFrom =
                        UserData.GetUpdater(new UserPropInfo{avatarGender = testGenderType})(t.Item2.userOfFrom);
                
                // Button titles are the 1-based number followed by a fixed suffix; clicks do
                // nothing.
                t.Item2.Buttons = Enumerable.Range(1, testButtonCount).Select(i => new DirectEventViewModel.ButtonModel
                {
                    Title = i + "按钮三四",
                    OnClick = () => { }
                }).ToArray();
                t.Item2.OnClickLocation = () => { Debug.Log("OnClickLocation"); };
                t.Item2.OnClickFrom = () => { Debug.Log("OnClickFrom"); };
                t.Item2.EffectLevel = testEffectLevel;
                t.Item2.EventType = testEventType;
            }

            // testIndex must lie within 0..5 here. It then advances and wraps, so 5 is followed by
            // 0.
            App.viewModelPubsub.Publish(vmList[testIndex].Item2);

            testIndex++;
            if (testIndex >= vmList.Length)
                testIndex = 0;
        }

        [Cheers.ClickMe]
        public void RunRawJsonMsg()
        {
            ((UniRx.ISubject<string>) ServerEventCommNew.EventsJsonString).OnNext(rawJsonMsg[testIndex]);
            testIndex++;
            if (testIndex >= rawJsonMsg.Length)
                testIndex = 0;
        }
        
        [Cheers.ClickMe]
        public void SendEdnMsgToUser()
        {
            // An empty name falls back to the current user and is stored in the field, so later
            // calls reuse it.
            if (string.IsNullOrEmpty(toUserName))
                toUserName = App.database.CurrentUsername;
            var edn = Edn.Parse(toUserEdnMsg);
            var req = ClientSendEventComm.SendEventToOtherClient(toUserName, edn);
            // The request is run, but its result is not observed here.
            ObservableHttp.ForceRun(req);
        }
    }
}
