/*
 * Shows received letters and drives writing and sending a letter to a chosen receiver.
 * ReceiveLetter loads the friend list; only when the sender is a friend and the user holds a valid
 * chat right does confirming close the letter and open the send view addressed to the sender. The
 * draft receiver and text live in _sendEdit across re-shows of the send view, are checked, passed
 * through the sensitive-word filter and sent as a letter event. Every way of closing the send view
 * invokes the caller's callback and resets the draft, and views are shown or hidden by pushing
 * models with IsShow true or false.
 */
using System.Linq;
using System.Threading.Tasks;
using Components.Prop.View;
using Components.SensitiveWords;
using Components.ServerEvent;
using Components.User;
using Components.UserStoreInfo;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using UniRx;
using UnityEngine.Events;

namespace Components.GlobalScene
{
    public class PropLetterCtrler : SubCtrler
    {
        /// <summary>
        /// Draft of the letter being written; filled by SelectReceiver and OnEditTextContentEnd and
        /// read by OnSend.
        /// </summary>
        private sealed class SendEditInfo
        {
            public UserPropInfo receiver;
            public string textContent;
        }

        public FriendsViewCtrler FriendsViewCtrler;

        /// <summary>
        /// Replaced with a fresh instance on every close, so a draft never carries over to the next
        /// letter.
        /// </summary>
        private SendEditInfo _sendEdit = new SendEditInfo();
        
        public void ReceiveLetter(string senderName, string textContent)
        {
            // The continuation runs on the captured synchronization context because it pushes
            // views.
            this.FriendsViewCtrler.GetAllFriends().ContinueWith(t =>
            {
                // If loading friends faults or is cancelled, the letter is still shown under the
                // raw sender name and confirming only closes it.
                if (t.Status != TaskStatus.RanToCompletion)
                {
                    ShowReceiveLetter(senderName, textContent, CloseReceiveLetter);
                    return;
                }
                var friends = t.Result;
                var friendsExist = friends.Any();
                var senderFriend = friends.FirstOrDefault(friend => friend.Username == senderName);
                var loginUsername = App.database.UserInfo;
                var userStore = App.database;
                // A reply is offered only when the sender is found among the friends and the
                // current user has a valid chat right.
                if (friendsExist && senderFriend != null && ExtendStoredItemHub.GetValidChatRight(loginUsername, userStore) != null)
                {
                    ShowReceiveLetter(senderFriend.GetNickOrName(), textContent, () =>
                    {
                        CloseReceiveLetter();
                        // No send-finish callback is passed for a reply.
                        SelectReceiver(senderFriend.UserInfo, null);
                    });
                }
                else
                {
                    ShowReceiveLetter(senderName, textContent, CloseReceiveLetter);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        void ShowReceiveLetter(string senderName, string textContent, System.Action onConfirm)
        {
            // The confirm button reads "回复" when a valid chat right exists and "确认" otherwise,
            // matching whether confirming opens a reply.
            PushToView(new LetterReceiveView.Model()
            {
                IsShow = true,
                SenderUserName = senderName,
                TextContent = textContent,
                OnClose = CloseReceiveLetter,
                OnConfirm = onConfirm,
                ConfirmText = ExtendStoredItemHub.GetValidChatRight(App.database.UserInfo, App.database) == null ? "确认" : "回复"
            });
        }
        
        
        void CloseReceiveLetter()
        {
            PushToView(new LetterReceiveView.Model()
            {
                IsShow = false
            });
        }

        void ShowSendLetter(System.Action onSendFinish, string receiverName = "", string textContent = "", string errorTip = "")
        {
            // Called on every show, including re-shows after a failed check.
            LetterPropReport.Create();
            
            var userInfo = App.database.UserInfo;
            var userStore = App.database;
            // The chat right is looked up once per show, but the remaining time is recomputed from
            // the current prop-server time on each call.
            var chatRight = ExtendStoredItemHub.GetValidChatRight(userInfo, userStore);

            PushToView(new LetterSendView.Model()
            {
                IsShow = true,
                OnClose = () =>
                {
                    StopSendLetter(onSendFinish);
                },
                ReceiverName = receiverName,
                TextContent = textContent,
                ErrorTip = errorTip,
                OnEditTextContentEnd = OnEditTextContentEnd,
                OnSend = () =>
                {
                    OnSend(onSendFinish);
                },
                GetRemainTime = () => chatRight.GetExpireTime().GetRemainTime(App.database.NowMsInPropSvr)
            });
        }
        
        /// <summary>
        /// Keeps any text already typed, so changing the receiver does not lose the draft.
        /// </summary>
        public void SelectReceiver(UserPropInfo receiver, System.Action onSendFinish)
        {
            _sendEdit.receiver = receiver;

            ShowSendLetter(
                onSendFinish: onSendFinish,
                receiverName: GetNickName(receiver),
                textContent: _sendEdit.textContent
            );
        }
        
        /// <summary>
        /// The text is stored only when editing ends; OnSend reads this stored copy.
        /// </summary>
        void OnEditTextContentEnd(string textContent)
        {
            _sendEdit.textContent = textContent;
        }

        void OnSend(System.Action callback)
        {
            // On a failed check the send view is shown again with the error tip and the draft
            // kept.
            if (!IsSendInfoValid(out var error))
            {
                ShowSendLetter(
                    onSendFinish: callback,
                    receiverName: GetNickName(_sendEdit.receiver),
                    textContent: _sendEdit.textContent,
                    errorTip: error
                );
                return;
            }

            SensitiveWordsComm.SensitiveWordsFilter(_sendEdit.textContent)
            .Subscribe(data =>
                {
                    LetterPropReport.Send();
                    // sent makes the first result close the view with the send animation and
                    // ignores later results; completion without any result, or an error, closes it
                    // without animation.
                    var sent = false;
                    
                    ClientSendEventComm.SendLetterEvent(
                            toUserName: _sendEdit.receiver.userName,
                            senderName: App.database.UserInfo.userName,
                            textContent: data.Treated)
                        .Subscribe(_ =>
                        {
                            if (sent) return;
                            sent = true;
                            CloseSendLetter(callback, true);
                        }, _ =>
                        {
                            CloseSendLetter(callback, false);
                        }, () =>
                        {
                            if (!sent) CloseSendLetter(callback, false);
                        });
                },
                e =>
                {
                    // When filtering fails only a message box is shown; the send view stays open
                    // and the draft is kept.
                    ConfirmationBox.ShowMessage(
                        "网络异常，发送失败",
                        (isCommit, context) => { },
                        ConfirmationBoxButtons.Yes,
                        buttonLayoutType: ButtonLayoutType.OKButtonOnRight);
                });
        }

        /// <summary>
        /// The receiver is checked before the text, so with both empty only the receiver error is
        /// returned.
        /// </summary>
        bool IsSendInfoValid(out string error)
        {
            if (string.IsNullOrEmpty(_sendEdit.receiver?.userName))
            {
                error = "用户不能为空！";
                return false;
            }

            if (string.IsNullOrEmpty(_sendEdit.textContent))
            {
                error = "内容不能为空！";
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns an empty string for null, the nickname when set, otherwise the user name.
        /// </summary>
        string GetNickName(UserPropInfo user)
        {
            if (user == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(user.nickName))
            {
                return user.nickName;
            }

            return user.userName;
        }

        /// <summary>
        /// Reports the cancel before closing.
        /// </summary>
        void StopSendLetter(System.Action callback)
        {
            LetterPropReport.Cancel();
            CloseSendLetter(callback);
        }
        
        /// <summary>
        /// The callback runs before the draft is reset and the view hidden.
        /// </summary>
        void CloseSendLetter(System.Action callback, bool playAnim = false)
        {
            callback?.Invoke();
            _sendEdit = new SendEditInfo();
            PushToView(new LetterSendView.Model()
            {
                PlaySendAnim = playAnim,
                IsShow = false
            });
        }
    }
}
