/*
 * Keeps static access to the player's root Transform, its controller and puppet children, and the
 * health, puppet-master and blood-decal components, and supplies helpers to show, hide and move
 * the player and to check language and allegiance. All of these references are filled in this
 * component's Start, so a static getter called before that Start runs returns null, and
 * GetPlayerObject throws.
 */
using System;
using MyAsset;
using RootMotion.Demos;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;

namespace MyAsset
{
    public class MyCommon : MonoBehaviour
    {
        // Playerオブジェクト関係 //////////////////////////////////////////、
        public const string playerRootName = "Player"; // Playerの実体のルートオブジェクト名(Resources/Playerをロードしたときのルート)
        public static Transform playerTranform; // PlayerのTransform
        public static Transform playerController; // Playerの実体のController
        public static Transform playerPuppet; // Playerの実体のPuppet
        private static HealthManager m_playerHealthMgr; // Playerのヘルス管理のヤツ
        private static PuppetMaster m_playerPuppetMaster; // Playerのマスターのヤツ
        private static BloodDecalManager m_bloodDecalMgr; // Playerの血マネージャー

        public const string npcTag = "PlayerAI";
        public const string dmNpcTag = "DmAI";
        public const string playerRelationTag = "Player";
        public const string playerCarTag = "PlayerCar";

        public const string defaultTag = "Untagged";
        ////////////////////////////////////////////////////////////////////


        public const string moneyUnit = "YEN"; // 通貨単位


        public enum HowAttackKind
        {
            // 犯人
            NonPlayer,
            // プレイヤー
            Fist,
            Kick,
            Car,
            Train,
            Bat,
            Chair,
            Block,
            Hanmmer,
            Sword,
        }

        private void Start()
        {
            // Find is given the literal name and only finds an active object. Child order is
            // assumed to be controller at index 0 and puppet at index 1.
            playerTranform = GameObject.Find("Player").transform;
            playerController = playerTranform.GetChild(0);
            playerPuppet = playerTranform.GetChild(1);
            m_playerHealthMgr = GetPlayerObject().GetComponent<HealthManager>();
            // GetComponentInChildren also searches the root itself, so these two components may
            // sit on the root or on any descendant.
            m_playerPuppetMaster = GetPlayerObject().GetComponentInChildren<PuppetMaster>();
            m_bloodDecalMgr = GetPlayerObject().GetComponentInChildren<BloodDecalManager>();
        }

        private void Update()
        {
        }

        // Playerオブジェクトのゲームオブジェクトを取得
        public static GameObject GetPlayerObject()
        {
            return playerTranform.gameObject;
        }

        // PlayerのHPマネージャを取得
        public static HealthManager GetPlayerHealthManager()
        {
            return m_playerHealthMgr;
        }

        // PlayerのMasterを取得
        public static PuppetMaster GetPlayerPuppetMaster()
        {
            return m_playerPuppetMaster;
        }

        // Playerの血マネージャを取得
        public static BloodDecalManager GetPlayerBloodDecalManager() {
            return m_bloodDecalMgr;
        }

        // プレーヤーを表示
        public static void ShowPlayerObject()
        {
            GetPlayerObject().SetActive(true);
        }

        // プレーヤーを表示
        public static void ShowPlayerObject(Vector3 pos)
        {
            playerTranform.position = pos;
            // The children are set explicitly after the root so both land exactly on pos, whatever
            // their local offsets were.
            playerController.position = pos;
            playerPuppet.position = pos;
            ShowPlayerObject();
        }

        // プレーヤーを非表示
        public static void HidePlayerObject()
        {
            GetPlayerObject().SetActive(false);
        }

        // 日本語使用？
        public static bool IsJapanese()
        {
            return Application.systemLanguage == SystemLanguage.Japanese;
        }

        public static bool IsChinese()
        {
            return Application.systemLanguage == SystemLanguage.Chinese ||
                Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                Application.systemLanguage == SystemLanguage.ChineseTraditional;
        }

        // グループ一致
        public static bool IsMate(PersonIndividualManager myPiMgr, PersonIndividualManager otherPiMgr)
        {
            // True when both share a group other than None, or when the first person follows the
            // player's controller. The second person's follow state is never checked: if B follows
            // the player and A does not, IsMate(A, B) is false unless their groups match.
            return (myPiMgr.mateGroup != PersonIndividualManager.MateGroup.None
                && myPiMgr.mateGroup == otherPiMgr.mateGroup)
                || (myPiMgr.isFollowing && myPiMgr.followingTarget.Equals(playerController.gameObject));
        }

        // Playerと仲間かどうか
        public static bool IsMate(PersonIndividualManager myPiMgr)
        {
            // Only following the player counts here; mateGroup is ignored.
            return (myPiMgr.isFollowing && myPiMgr.followingTarget.Equals(playerController.gameObject));
        }
    }
}
