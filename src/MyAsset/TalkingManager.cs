/*
 * Shows a character's spoken line in a UI panel, choosing the text from the character's
 * personality, gender and the game language. Greeting, Reply, Angry and Dying each build a string
 * through a matching getter, then hand it to ShowTalkingMessage. ShowTalkingMessage drops empty
 * lines and lines from Zombie, Goblin and Mutant identities, fills the panel and starts a UniRx
 * timer that hides it. The getters and ShowTalkingMessage all read m_myPiMgr, so it must be
 * resolved in Start before any of them run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace MyAsset
{
    public class TalkingManager : MonoBehaviour
    {
        public bool canTalking;
        public GameObject panelTalking;
        public Text    textTalkerName;
        public Text    textTalkingContent;
        /// <summary>
        /// These pools are used only by the DmAI greeting, one for Japanese and one for English,
        /// and one entry is picked at random per greeting.
        /// </summary>
        public string[] messagesJpn;
        public string[] messagesEng;

        /// <summary>
        /// Set in the inspector, or taken from the root object in Start when left empty; read by
        /// every text getter and by the identity check.
        /// </summary>
        [SerializeField]
        private PersonIndividualManager m_myPiMgr;

        private GameObject m_rootSelf;

        const float DISPLAYTIME = 3f;
        /// <summary>
        /// Reset to zero whenever a line is shown; DisplayTimeCounter adds to it and compares it
        /// against DISPLAYTIME.
        /// </summary>
        private float m_currentDispTime;
        /// <summary>
        /// Handle of the pending hide timer; disposing it cancels the hide scheduled for an older
        /// line.
        /// </summary>
        private System.IDisposable m_hideTimer;

        // Use this for initialization
        void Start()
        {
            // The root of the hierarchy is used, so this component can sit on any child of the
            // character.
            m_rootSelf = gameObject.transform.root.gameObject;
            if (m_myPiMgr == null)
            {
                m_myPiMgr = m_rootSelf.GetComponent<PersonIndividualManager>();
            }

            // The panel starts hidden and empty until the first line is shown.
            HideTalkingPanel();
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Each of the four public entry points shows nothing when its getter yields an empty
        /// string.
        /// </summary>
        public void Greeting()
        {
            ShowTalkingMessage(GetGreeting());
        }

        public void Reply()
        {
            ShowTalkingMessage(GetReply());
        }

        public void Angry()
        {
            ShowTalkingMessage(GetAngryWord());
        }

        public void Dying()
        {
            ShowTalkingMessage(GetDyingWord());
        }

        /// <summary>
        /// Only the Japanese texts use this; the English lines are the same for both genders.
        /// </summary>
        private bool IsMens()
        {
            return m_myPiMgr.gender == PersonIndividualManager.Gender.Male;
        }

        /// <summary>
        /// Picks the line by language, then by personality; for Normal, Temper and Evil in
        /// Japanese, the gender picks one of two lines. A personality with no case leaves the
        /// builder empty, and ShowTalkingMessage ignores the empty result.
        /// </summary>
        private string GetGreeting()
        {
            var words = new System.Text.StringBuilder();

            if (MyCommon.IsJapanese()) // 日本語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append(IsMens() ? "やあ、どうしたの？" : "あら、どうしたの？");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append(IsMens() ? "あ？なんだ？" : "は？なんか用？");
                        break;
                    case PersonIndividualManager.Personality.Evil:
                        words.Append(IsMens() ? "テメー！この野郎！！" : "アンタ！ふざけてんじゃないよ！");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("こ、こんにちは…");
                        break;
                    case PersonIndividualManager.Personality.ShopAI:
                        words.Append("いらっしゃいませ");
                        break;
                    case PersonIndividualManager.Personality.DmAI:
                        // Random.Range with int arguments excludes the upper bound, so a 3-entry
                        // array yields index 0, 1 or 2; an empty array gives Range(0, 0), which
                        // returns 0, and the index lookup throws.
                        words.Append(this.messagesJpn[Random.Range(0, messagesJpn.Length)]);
                        break;
                }
            }
            else // 英語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append("Hi!");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append("What's up bro?!");
                        break;
                    case PersonIndividualManager.Personality.Evil:
                        words.Append("Beat you!!");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("Hello...");
                        break;
                    case PersonIndividualManager.Personality.ShopAI:
                        words.Append("May I help you?");
                        break;
                    case PersonIndividualManager.Personality.DmAI:
                        words.Append(this.messagesEng[Random.Range(0, messagesEng.Length)]);
                        break;
                }
            }
            return words.ToString();
        }

        /// <summary>
        /// Only Normal, Temper and Cowardice have a reply; Evil, ShopAI and DmAI get an empty
        /// string, so Reply shows nothing for them.
        /// </summary>
        private string GetReply()
        {
            var words = new System.Text.StringBuilder();
            if (MyCommon.IsJapanese()) // 日本語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append(IsMens() ? "いいよ" : "いいわよ");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append("いいぜ");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("い、いいけど…");
                        break;
                }
            }
            else // 英語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append("Alright!");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append("OK");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("OK...");
                        break;
                }
            }
            return words.ToString();
        }

        /// <summary>
        /// ShopAI and DmAI have no angry line, so Angry leaves the panel as it is for them. In
        /// English, Temper and Evil share one line through the stacked case labels.
        /// </summary>
        private string GetAngryWord()
        {
            var words = new System.Text.StringBuilder();
            if (MyCommon.IsJapanese()) // 日本語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append(IsMens() ? "おいおい、なんだよ！" : "きゃっ！ちょっと何なの？！");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append(IsMens() ? "テメー！ふざんけな！！" : "アンタ！待ちな！！");
                        break;
                    case PersonIndividualManager.Personality.Evil:
                        words.Append(IsMens() ? "そこのお前！ちょっと待てよー！！" : "ちょっとアンタ！ナメてんの！？");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("ひぃぃぃ…");
                        break;
                }
            }
            else // 英語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append("I'm angry!");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                    case PersonIndividualManager.Personality.Evil:
                        words.Append("Fuck you!");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("You are crazy!");
                        break;
                }
            }
            return words.ToString();
        }

        /// <summary>
        /// Follows the layout of GetAngryWord: four personalities have a line, and in English
        /// Temper and Evil fall through to a shared one.
        /// </summary>
        private string GetDyingWord()
        {
            var words = new System.Text.StringBuilder();
            if (MyCommon.IsJapanese()) // 日本語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append("ひぃ、誰か助けて～！");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                        words.Append(IsMens() ? "ちっ！なんだよコイツ…！" : "ちょっと、何なの！？強ぇーじゃん…。");
                        break;
                    case PersonIndividualManager.Personality.Evil:
                        words.Append(IsMens() ? "クソっ！強ぇなコイツ！！" : "何なの！？チョー強いんですけど！！");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("ひぃぃぃ…誰か～…");
                        break;
                }
            }
            else // 英語
            {
                switch (m_myPiMgr.personality)
                {
                    case PersonIndividualManager.Personality.Normal:
                        words.Append("Oh my gosh...");
                        break;
                    case PersonIndividualManager.Personality.Temper:
                    case PersonIndividualManager.Personality.Evil:
                        words.Append("What the fuck. Too strong.");
                        break;
                    case PersonIndividualManager.Personality.Cowardice:
                        words.Append("Help me!");
                        break;
                }
            }
            return words.ToString();
        }

        private bool NowShowingTalkingPanel()
        {
            return this.panelTalking.activeSelf;
        }

        /// <summary>
        /// Clears both texts after activating the panel; ShowTalkingMessage fills them right after.
        /// </summary>
        private void ShowTalkingPanel()
        {
            panelTalking.SetActive(true);
            textTalkerName.text = string.Empty;
            textTalkingContent.text = string.Empty;
        }
        /// <summary>
        /// The empty check and the identity check come first, so a refused line neither opens the
        /// panel nor cancels the timer of a line already showing.
        /// </summary>
        private void ShowTalkingMessage(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // Characters with these three identities never show a panel, whatever the getter
            // returned.
            switch (m_myPiMgr.identify)
            {
                case PersonIndividualManager.Identify.Zombie:
                case PersonIndividualManager.Identify.Goblin:
                case PersonIndividualManager.Identify.Mutant:
                    return;
            }

            ShowTalkingPanel();
            // The talker's name is framed in brackets, so a name "Guard" is shown as "[ Guard ]".
            textTalkerName.text = "[ "+m_myPiMgr.GetName() + " ]";
            textTalkingContent.text = content;
            m_currentDispTime = 0f;
            // A newer line cancels the older line's timer, so each line shows its full 2.5 seconds.
            if (m_hideTimer != null)
            {
                m_hideTimer.Dispose();
            }
            // Observable.Timer fires once after the delay, and the subscription's callback hides
            // and clears the panel.
            m_hideTimer = UniRx.Observable.Timer(System.TimeSpan.FromSeconds(2.5)).Subscribe(_ =>
            {
                HideTalkingPanel();
            });
        }

        /// <summary>
        /// Ticks once per real-time second, ignoring Time.timeScale. The check against DISPLAYTIME
        /// (3 s) first passes on the fourth tick, when the count is 4; the panel is then hidden and
        /// the count starts over.
        /// </summary>
        private IEnumerator DisplayTimeCounter()
        {
            var time = 1f;

            while (true)
            {
                yield return new WaitForSecondsRealtime(time);

                this.m_currentDispTime += time;
                if (DISPLAYTIME < this.m_currentDispTime)
                {
                    this.HideTalkingPanel();
                    this.m_currentDispTime = 0f;
                }
            }
        }

        /// <summary>
        /// Deactivates the panel and clears both texts, so a later ShowTalkingPanel starts from
        /// blank.
        /// </summary>
        private void HideTalkingPanel()
        {
            panelTalking.SetActive(false);
            textTalkerName.text = string.Empty;
            textTalkingContent.text = string.Empty;
        }
    }
}
