/*
 * Lets the player start a conversation with a nearby character. OnTriggerEnter records the
 * character that came in range; if that character can talk and no talk panel is open, it shows a
 * prompt and the talk button. Update reacts to the touch "talkBtn" press by opening the panel that
 * fits the character's personality, showing the player's line and flagging the character's
 * PersonIndividualManager as talking to the player. FollowMe and ByeBye are menu actions that end
 * in EndTalking, as do OnTriggerExit and the partner's death; EndTalking hides the UI and clears
 * the partner's flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace MyAsset
{
    public class TalkingTrigger : MonoBehaviour
    {
        public Text textInfo;
        public GameObject btnTalk;
        public GameObject talkingTarget;
        public GameObject panelTalking;
        public GameObject panelTalkMenu;
        public GameObject panelShopMenu;
        public Text    textTalkerName;
        public Text    textTalkingContent;

        private GameObject m_rootSelf;
        /// <summary>
        /// Manager of the character in range; set by OnTriggerEnter and read again from
        /// talkingTarget when a talk starts.
        /// </summary>
        PersonIndividualManager m_talkingCharacterPiMgr;
        private System.IDisposable m_hideTimer;

        // Use this for initialization
        void Start()
        {
            m_rootSelf = gameObject.transform.root.gameObject;
            // Falls back to a text found by path on the touch canvas when none is assigned.
            if (this.textInfo == null)
            {
                textInfo = GameObject.Find("_TCKCanvas/TextTalkInfo").GetComponent<Text>();
            }
            this.textInfo.text = string.Empty;
            panelTalking.SetActive(false);
            panelTalkMenu.SetActive(false);
            this.btnTalk.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // A press while the character cannot talk clears its talking flags instead of starting
            // a conversation.
            if (TouchControlsKit.TCKInput.GetAction("talkBtn", TouchControlsKit.EActionEvent.Press))
            {
                if (CanTalking())
                {
                    // CanTalking returned true, so the manager is non-null here; the panel choice
                    // uses the manager stored on trigger entry.
                    ChooseShowPanelKind();
                    ShowTalkingMessage(m_rootSelf.name, "こんにちは "+ this.talkingTarget.name);

                    // Marks the partner as busy with the player root as its target, then asks it
                    // for its first greeting.
                    m_talkingCharacterPiMgr = talkingTarget.GetComponent<PersonIndividualManager>();
                    m_talkingCharacterPiMgr.isTalking = true;
                    m_talkingCharacterPiMgr.talkingTarget = m_rootSelf;
                    m_talkingCharacterPiMgr.FirstGreeting();
                }
                else
                {
                    ClearTalkingTarget();
                }
            }

            // Checked every frame, so a partner that dies mid-talk closes the conversation at
            // once.
            if (m_talkingCharacterPiMgr != null)
            {
                if (!m_talkingCharacterPiMgr.IsAlive())
                {
                    EndTalking();
                }
            }
        }

        /// <summary>
        /// Normal and Cowardice get the talk panel and menu, while ShopAI turns both off; any other
        /// personality leaves the panels unchanged.
        /// </summary>
        private void ChooseShowPanelKind()
        {
            switch (m_talkingCharacterPiMgr.personality)
            {
                case PersonIndividualManager.Personality.Normal:
                case PersonIndividualManager.Personality.Cowardice:
                    ShowTalkingPanel();
                    break;
                case PersonIndividualManager.Personality.ShopAI:
                    ShowShopPanel();
                    break;
            }
        }

        // ボタンから呼ばれます
        public void FollowMe()
        {
            if (m_talkingCharacterPiMgr == null)
            {
                return;
            }

            // The partner answers first, then follows the player's first child object, and the
            // talk closes; the player root needs at least one child for GetChild(0).
            m_talkingCharacterPiMgr.PositiveReply();
            m_talkingCharacterPiMgr.SetFollowing(m_rootSelf.transform.GetChild(0).gameObject);
            EndTalking();
        }

        // ボタンから呼ばれます
        public void ByeBye()
        {
            if (m_talkingCharacterPiMgr == null)
            {
                return;
            }

            // Releases the partner from following before the talk closes.
            HideTalkingPanel();
            HideTalkingMenuPanel();
            m_talkingCharacterPiMgr.ReleaseFollowing();
            EndTalking();
        }

        private void ClearTalkingTarget()
        {
            if (m_talkingCharacterPiMgr == null)
            {
                return;
            }

            m_talkingCharacterPiMgr.isTalking = false;
            m_talkingCharacterPiMgr.talkingTarget = null;
        }

        /// <summary>
        /// Returns false when no partner is recorded; otherwise the partner must be alive and
        /// report itself able to talk.
        /// </summary>
        private bool CanTalking()
        {
            if (m_talkingCharacterPiMgr == null)
            {
                return false;
            }
            return m_talkingCharacterPiMgr.IsAlive() && m_talkingCharacterPiMgr.CanTalking();
        }

        void OnTriggerEnter(Collider other)
        {
            var colTransform = other.transform;

            // Entry accepts any tag containing "PlayerAI" or exactly "DmAI", while the exit check
            // compares "PlayerAI" exactly.
            if (colTransform.tag.Contains("PlayerAI") || colTransform.tag.Equals("DmAI"))
            {
                var rootObj = colTransform.root.gameObject;
                m_talkingCharacterPiMgr = rootObj.GetComponent<PersonIndividualManager>();
                if (m_talkingCharacterPiMgr.isFollowing)
                {
                    // フォロー中なら無視 (the current talk target's manager is put back)
                    m_talkingCharacterPiMgr = talkingTarget != null ? talkingTarget.GetComponent<PersonIndividualManager>() : null;
                    return;
                }
                this.talkingTarget = rootObj;
                // An open talk panel suppresses the prompt, so a character walking by
                // mid-conversation does not bring up the button.
                if (this.CanTalking() && !this.NowTalking())
                {
                    this.ShowTalkToMessage();
                    this.btnTalk.SetActive(true);
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            var colTransform = other.transform;

            // Only the current partner leaving ends the talk; other characters passing out of
            // range are ignored.
            if (colTransform.root.gameObject.Equals(this.talkingTarget) && 
                 (colTransform.tag.Equals("PlayerAI") || colTransform.tag.Equals("DmAI")))
            {
                this.EndTalking();
            }
        }

        /// <summary>
        /// talkingTarget is cleared but m_talkingCharacterPiMgr is kept, so the per-frame alive
        /// check in Update keeps reading it.
        /// </summary>
        private void EndTalking()
        {
            this.talkingTarget = null;
            this.HideMessage();
            this.HideTalkingPanel();
            this.HideTalkingMenuPanel();
            this.ClearTalkingTarget();
            this.btnTalk.SetActive(false);
        }

        /// <summary>
        /// NowTalking is true only while the talk panel is active, so the 2-second timer that hides
        /// the panel also ends this state.
        /// </summary>
        private bool NowTalking()
        {
            return this.panelTalking.activeSelf;
        }

        private void ShowTalkToMessage()
        {
            this.textInfo.text = "Talk to " + this.m_talkingCharacterPiMgr.GetName() + "\n<Press Talk>";
        }

        private void HideMessage()
        {
            this.textInfo.text = string.Empty;
        }

        private void ShowTalkingPanel()
        {
            panelTalking.SetActive(true);
            panelTalkMenu.SetActive(true);
            textTalkerName.text = string.Empty;
            textTalkingContent.text = string.Empty;
        }

        /// <summary>
        /// For a shop character, turns the talk panel and menu off and blanks both texts.
        /// </summary>
        private void ShowShopPanel()
        {
            panelTalking.SetActive(false);
            panelTalkMenu.SetActive(false);
            textTalkerName.text = string.Empty;
            textTalkingContent.text = string.Empty;
        }

        void ShowTalkingMessage(string name, string content)
        {
            textTalkerName.text = "[ "+name + " ]";
            textTalkingContent.text = content;
            // Clears the name and text after 2 seconds; a newer message cancels the older timer.
            if (m_hideTimer != null)
            {
                m_hideTimer.Dispose();
            }
            m_hideTimer = UniRx.Observable.Timer(System.TimeSpan.FromSeconds(2)).Subscribe(_ =>
            {
                HideTalkingPanel();
            });
        }

        /// <summary>
        /// Leaves panelTalkMenu as it is; HideTalkingMenuPanel handles that separately.
        /// </summary>
        private void HideTalkingPanel()
        {
            panelTalking.SetActive(false);
            textTalkerName.text = string.Empty;
            textTalkingContent.text = string.Empty;
        }

        private void HideTalkingMenuPanel()
        {
            panelTalkMenu.SetActive(false);
        }
    }
}
