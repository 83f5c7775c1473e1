/*
 * Drives one queue entry in a quick-queue list. Init stores the room type and click callback and
 * builds a table of button and help text templates. RefreshModel then applies a Model: it shows or
 * hides the entry, picks a text row by status and tells the parent QuickQueueLayer. ToggleMachine
 * reads the static QuickQueueMenu.ActiveQueueMachine to disable every entry but the active one,
 * and forces the parent layout to reflow. JumpingSprites is a separate helper that colours and
 * animates a row of avatar images. Init must run before RefreshModel or a button click, because
 * both use the table and callback it sets.
 */
using AssetBundles;
using Components.Attributes;
using Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Queue
{
    /// <summary>
    /// Colours and animates a row of avatar images; each image needs an Animator component, because
    /// the Jumping setter uses it without a null check.
    /// </summary>
    public class JumpingSprites : MonoBehaviour
    {
        [SerializeField]
        private Color cNoPerson;
        [SerializeField]
        private Color cHavePerson;
        [SerializeField]
        private Image[] imgAvatars;

        public bool Jumping
        {
            set
            {
                for (int i = 0; i < imgAvatars.Length; i++)
                {
                    Animator animator = imgAvatars[i].GetComponent<Animator>();
                    // Staggers the avatars: "wait" is (1 + i) * 1.5, so avatar 0 gets 1.5, avatar
                    // 1 gets 3.0 and avatar 2 gets 4.5, and all of them receive the same start or
                    // stop trigger.
                    animator.SetFloat("wait", (1 + i) * 1.5f);
                    if (value)
                        animator.SetTrigger("start");
                    else
                        animator.SetTrigger("stop");
                }
            }
        }
        public int ActiveNum
        {
            set
            {
                for (int i = 0; i < imgAvatars.Length; i++)
                {
                    // The first value avatars take the occupied colour and the rest take the empty
                    // colour; with four avatars and value 2, avatars 0 and 1 are occupied, and
                    // zero or a negative value marks all of them empty.
                    imgAvatars[i].color = i < value ? cHavePerson : cNoPerson;
                }
            }
        }
    }

    [ExecuteInEditMode]
    public class QueueMachineView : MonoBehaviour
    {
        [SerializeField]
        private GameObject goRoot;
        [AllowNone]
        [SerializeField]
        private JumpingSprites jumpingSprites;
        [SerializeField]
        private Color cHightlight;
        [AllowNone]
        [SerializeField]
        private Text txtHelp;

        [SerializeField]
        private Button btnAct;
        [SerializeField]
        private Text txtAct;

        [SerializeField]
        private GameObject disableOverlay;

        /// <summary>
        /// Set by Init; it decides which text table is built.
        /// </summary>
        private Common.RoomType roomType;
        public Status Status { get { return status; } }

        public string id { get;private set; }

        /// <summary>
        /// When the overlay is assigned, it is shown exactly when the button is not interactable,
        /// so it covers a disabled entry.
        /// </summary>
        public bool interactable
        {
            get { return btnAct.interactable; }
            set
            {
                btnAct.interactable = value;
                if (disableOverlay != null)
                    disableOverlay.SetActive(!value);
            }
        }

        /// <summary>
        /// Only the direct parent is searched, so an extra level of nesting makes this null and
        /// skips the layer calls in RefreshModel and ToggleMachine.
        /// </summary>
        public QuickQueueLayer Layer
        {
            get
            {
                if (transform.parent == null)
                    return null;
                QuickQueueLayer layer = transform.parent.GetComponent<QuickQueueLayer>();
                if (layer != null)
                    LogLayout("find layer by accessing parent: {0}", layer.name);
                else
                    LogLayout("<color=red>Parent layer not found</color>");
                return layer;
            }
        }

        /// <summary>
        /// Rows are indexed by the numeric value of Status; each row holds an action-button
        /// template at [0] and a help template at [1], and a null row leaves both texts as they
        /// were.
        /// </summary>
        string[][] texts = null;
        Action<Status, QueueMachineView> OnClick = null;

        Status status;

        private void Awake()
        {
        }

        private void Start()
        {
            btnAct.onClick.AddListener(() =>
            {
                // Passes the status at click time, which RefreshModel keeps current, so the
                // receiver sees the latest model state rather than the one from Init.
                OnClick(status, this);
            });
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void Init(Common.RoomType roomType, Action<Status, QueueMachineView> onClick)
        {
            this.roomType = roomType;
            this.OnClick = onClick;
            this.status = Status.Hide;
            // The NORMAL labels depend on the room the app is in when Init runs; this value is
            // read once and not re-read later.
            Common.RoomType curRoomType = Common.AppController.Instance.EnterRoomType;
            switch (roomType)
            {
                case Common.RoomType.NORMAL:
                    texts = new string[][]{
                            null,
                            new string[]{
                                curRoomType==Common.RoomType.SPEED_MODE?"退出极速倍场" : "自由竞技",
                                "排队去{0}",
                            },
                            new string[]{
                                curRoomType==Common.RoomType.SPEED_MODE?"取消退出" : "取消排队",
                                "您正在{0}排队",
                            },
                            null
                    };
                    break;
                case Common.RoomType.SPEED_MODE:
                    texts = new string[][]
                      {
                            null,
                            new string[]{
                                "进入极速倍场",
                                ""
                            },
                            new string[]{
                                "取消进入",
                                ""
                            },
                            new string[]{
                                "正在升档",
                                ""
                            }
                      };
                    break;
            }
        }

        /// <summary>
        /// The entry is switched on first, so that a Hide status can then switch it off again; in
        /// both room types the jumping sprites are hidden. Status and id are stored before the
        /// texts refresh, the layer is told last, and the return value is 0 in every case.
        /// </summary>
        public float RefreshModel(Model m)
        {
            ToggleMachine(true);
            btnAct.gameObject.SetActive(true);
            if (this.roomType==Common.RoomType.SPEED_MODE)//极速倍场
            {
                if (jumpingSprites!=null)
                {
                    jumpingSprites.gameObject.SetActive(false);
                }
                Status status = m.status;
                if (status == Status.Hide)
                {
                    ToggleMachine(false);
                }    
            }
            else
            {
                if (jumpingSprites!=null)
                {
                    jumpingSprites.gameObject.SetActive(false);
                }
                Status status = m.status;
                if (status == Status.Hide)
                {
                    ToggleMachine(false);
                }
            }
            
            this.status = m.status;
            id = m.id;
            // Throws if Init has not filled the table, or if the status value falls outside its
            // four rows.
            RefreshTexts(texts[(int)this.status], m);
            QuickQueueLayer layer = Layer;
            if (layer != null)
                layer.OnMachineStatusChanged(this.status, this);


            return 0;
        }

        private void RefreshTexts(string[] txts, Model m)
        {
            if (txts != null)
            {
                string txtAct = txts[0];
                if (txtAct != null && this.txtAct != null)
                {
                    // Only the model id is offered to the action template, as argument {0}.
                    this.txtAct.text = string.Format(txtAct, m.id);
                }

                string txtHelp = txts[1];
                if (txtHelp != null && this.txtHelp != null)
                {
                    // The help template receives the destination as {0}, the queue count as {1}
                    // and the online count as {2}, each wrapped in the highlight colour; the
                    // SPEED_MODE rows hold empty templates, so their help text is cleared.
                    this.txtHelp.text = string.Format(txtHelp, UIUtils.WrapColor(m.dest, cHightlight), UIUtils.WrapColor(m.queueNum.ToString(), cHightlight), UIUtils.WrapColor(m.onlineNum.ToString(), cHightlight));
                }
            }
        }

        private void ToggleMachine(bool isOn)
        {
            base.gameObject.SetActive(isOn);
            // The entry is interactable when no machine is marked active or when this one is the
            // active one, so while one entry is queuing the others are disabled.
            this.interactable = QuickQueueMenu.ActiveQueueMachine == null || this == QuickQueueMenu.ActiveQueueMachine;
            // Rebuilds the parent layout at once so the list reflows in this frame; the layer is
            // then marked dirty for its own layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent as RectTransform);
            LogLayout("is {0}", isOn ? UIUtils.WrapColor("on", Color.green) : UIUtils.WrapColor("off", Color.red));
            QuickQueueLayer layer = Layer;
            if (layer != null)
            {
                LogLayout("request to update layer {0}...", layer.name);
                layer.SetLayoutDirty(true);
            }
        }

        private void LogLayout(string format, params object[] args)
        {
        }
    }
}
