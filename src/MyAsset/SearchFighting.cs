/*
 * Watches a trigger around a character for others whose root tag contains PlayerAI and who are
 * alive and angry, then decides whether to watch that fight or join it. OnTriggerEnter records the
 * seen character and, depending on two MyCommon.IsMate checks, either marks the fight as watched
 * or takes over the watched character's fighting target and turns angry. UpdateLookingStatus
 * clears the watch once the watched character is gone, dead or calm, and copies the result into
 * this character's PersonIndividualManager. It runs every 5 real seconds from a coroutine and on
 * every GetIsLookingFight call, and while a fight is watched, Update turns this object's parent
 * toward the watched character.
 */
using UnityEngine;

namespace MyAsset
{
    public class SearchFighting : MonoBehaviour
    {
        private GameObject m_rootSelf;
        /// <summary>
        /// True while a living, angry character is watched without being joined; copied to
        /// isLookingOtherFighting.
        /// </summary>
        private bool m_isLookingFight;
        private PersonIndividualManager m_myCharacterPiMgr;
        /// <summary>
        /// Last character seen entering the trigger, whatever its state; m_currentLookingCharacter
        /// is only the one kept because it was fighting.
        /// </summary>
        private GameObject m_lookingCharacter;
        private GameObject m_currentLookingCharacter;
        /// <summary>
        /// Managers matching the two character fields above, taken from the root of each seen
        /// character.
        /// </summary>
        private PersonIndividualManager m_lookingCharacterPiMgr;
        private PersonIndividualManager m_currentLookingCharacterPiMgr;

        // Use this for initialization
        void Start()
        {
            m_rootSelf = this.gameObject.transform.root.gameObject;
            m_myCharacterPiMgr = m_rootSelf.GetComponent<PersonIndividualManager>();

            // Polling covers a watched character that calms down or dies while still inside the
            // trigger, which raises no trigger event.
            StartCoroutine(RegularlyUpdateStatus()); // 一定間隔で自分と相手の状態を自動更新する
        }

        // Update is called once per frame
        void Update()
        {
            // 注視している人がいるなら、私の向きを変える
            if (m_isLookingFight && m_currentLookingCharacterPiMgr != null && m_currentLookingCharacterPiMgr.IsAlive() && m_currentLookingCharacterPiMgr.IsAngry())
            {
                // Rotates the parent rather than this trigger object, so the whole character
                // turns; LookAt also tilts it when the heights differ.
                this.gameObject.transform.parent.LookAt(m_currentLookingCharacter.transform);
            }
        }

        /// <summary>
        /// 一定間隔で処理を実行
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator RegularlyUpdateStatus()
        {
            while (true)
            {
                UpdateLookingStatus();
                // A realtime wait, so the 5 s interval ignores Time.timeScale and keeps ticking
                // while the game is paused.
                yield return new WaitForSecondsRealtime(5.0f); // 5秒ごとに更新
            }
        }

        /// <summary>
        /// Refreshes before answering, so callers get the state as of this call.
        /// </summary>
        public bool GetIsLookingFight()
        {
            UpdateLookingStatus();
            return m_isLookingFight;
        }

        private void UpdateLookingStatus()
        {
            // 見ている人が戦っていなければリセットする
            if (m_currentLookingCharacterPiMgr == null || !m_currentLookingCharacterPiMgr.IsAlive() || !m_currentLookingCharacterPiMgr.IsAngry())
            {
                // m_lookingCharacterPiMgr is left as is; only the watch flag and targets are
                // reset.
                m_isLookingFight = false;
                m_lookingCharacter = null;
                m_currentLookingCharacter = null;
            }

            // トリガー情報を更新したらPIマネージャーへ通知する
            if (m_myCharacterPiMgr != null)
            {
                // Written on every check, even when unchanged, so the manager mirrors the latest
                // result.
                m_myCharacterPiMgr.isLookingOtherFighting = m_isLookingFight;
                m_myCharacterPiMgr.lookingOtherFightingTarget = m_currentLookingCharacter;
            }
        }

        // 手助けする
        private void AssistMate()
        {
            // Joins the watched character's fight by adopting its fighting target and turning
            // angry, unless that target is this character.
            GameObject lookingFightingTarget = m_currentLookingCharacterPiMgr.GetFightingTarget();
            if (m_currentLookingCharacterPiMgr == null || lookingFightingTarget == null)
            {
                return;
            }

            // Compares root GameObjects, so a target that is any part of this character counts as
            // this character, and it does not fight itself.
            if (m_myCharacterPiMgr.GetRoot().Equals(lookingFightingTarget.transform.root.gameObject)) // 見ている相手の攻撃相手が私である場合
            {
                return;
            }

            // 攻撃対象を設定する
            m_myCharacterPiMgr.SetFightingTarget(lookingFightingTarget);

            // 開戦する
            m_myCharacterPiMgr.BeAngry();
        }

        /// <summary>
        /// Targets the given manager's characterController object and turns angry, without the
        /// checks AssistMate makes.
        /// </summary>
        private void AssistPlayer(PersonIndividualManager targetPi)
        {
            m_myCharacterPiMgr.SetFightingTarget(targetPi.characterController);

            // 開戦する
            m_myCharacterPiMgr.BeAngry();
        }

        private void OnTriggerEnter(Collider other)
        {
            Transform otherRootTf = other.transform.root;

            // キャラクタオブジェクトだったら
            if (!otherRootTf.name.Equals(m_rootSelf.name) && otherRootTf.tag.Contains("PlayerAI"))
            {
                // 足元判定を除外する
                if (otherRootTf.GetChild(0).gameObject.Equals(m_currentLookingCharacter))
                {
                    // Returns when this character is already the watched one, so another collider
                    // of the same person, such as its feet, does not re-run the checks.
                    return;
                }
                // The other root must carry a PersonIndividualManager and at least one child;
                // child 0 is the character object stored and looked at.
                m_lookingCharacterPiMgr = otherRootTf.gameObject.GetComponent<PersonIndividualManager>();
                m_lookingCharacter = otherRootTf.GetChild(0).gameObject;

                // 人の状態を確認する
                if (m_lookingCharacterPiMgr.IsAlive() && m_lookingCharacterPiMgr.IsAngry()) // 生きていて戦闘中の人
                {
                    // Only a living, angry character replaces the watched one; a calm one stays
                    // only in m_lookingCharacter.
                    m_currentLookingCharacterPiMgr = m_lookingCharacterPiMgr;
                    m_currentLookingCharacter = m_lookingCharacter;

                    // 友達関係を知る
                    if (MyCommon.IsMate(m_myCharacterPiMgr))
                    {
                        // 友達が戦っている人を見て、安心して助けないプログラム
                        m_isLookingFight = true;
                        // Refreshed at once, so the manager learns of the watch without waiting
                        // for the 5 s poll.
                        UpdateLookingStatus();
                    }
                    else // 私が敵対種族であれば
                    {
                        if (MyCommon.IsMate(m_myCharacterPiMgr, m_currentLookingCharacterPiMgr)) // 友達が戦っている人を見て手助けする
                        {
                            // AssistMate does not set m_isLookingFight, so joining a fight is not
                            // reported as watching one.
                            AssistMate();
                        }
                        else // 第三者との戦いを見る
                        {
                            m_isLookingFight = true;
                            UpdateLookingStatus();
                        }
                    }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            Transform otherRootTf = other.transform.root;

            if (!otherRootTf.Equals(m_rootSelf) && otherRootTf.tag.Contains("PlayerAI"))
            {
                // 足元判定を除外する
                if (otherRootTf.GetChild(0).gameObject.Equals(m_lookingCharacter))
                {
                    m_lookingCharacter = null;
                    m_lookingCharacterPiMgr = null;
                }
                if (otherRootTf.GetChild(0).gameObject.Equals(m_currentLookingCharacter))
                {
                    // Leaving ends the watch at once, but the manager is told only at the next
                    // UpdateLookingStatus.
                    m_currentLookingCharacter = null;
                    m_currentLookingCharacterPiMgr = null;
                    m_isLookingFight = false;
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            return;
        }

        private void OnCollisionExit(Collision collision)
        {
            return;
        }
    }
}
