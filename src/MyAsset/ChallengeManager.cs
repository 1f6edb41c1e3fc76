//record challenge status with playerprefs. these params are "ChallengeStatus_"+"challenge id". answer is 0 or 1. 
using UnityEngine;
using System.Collections.Generic;
using RootMotion;
using UnityEngine.UI;

namespace MyAsset
{
    /// <summary>
    /// One challenge: its localized text, the conditions CheckClear evaluates, and its saved
    /// status.
    /// </summary>
    [System.Serializable]
    public class Challenge
    {
        public int challengeId;
        public string challengeJpn;
        public string challengeEng;
        public List<ChallengeConditon> conditons;
        /// <summary>
        /// Saved as its int value, so NotClear is 0 and Clear is 1; a missing key reads as 0 and
        /// thus NotClear.
        /// </summary>
        public enum Status
        {
            NotClear,
            Clear,
        };
        public Status status;
    }

    /// <summary>
    /// One requirement of a challenge; type selects which of the other fields CheckClear reads.
    /// </summary>
    [System.Serializable]
    public class ChallengeConditon
    {
        /// <summary>
        /// KoCount compares needValue with a knockout counter, Money with the money held now, and
        /// Doing checks a recorded action.
        /// </summary>
        public enum Type{
            KoCount,
            Money,
            Doing,
        };
        public Type type;
        public enum DoingKind
        {
            GoToSchool,
            GetInCar,
            GetInTrain,
            KnockOutByCar,
            KnockOutByTrain,
        }
        public PersonIndividualManager.Identify identify; //Use KoCount judgement
        public int needValue;//if KoCount is 2, you must beat 2 people for example.
        /// <summary>
        /// Read only for Doing conditions; KnockOutByCar and KnockOutByTrain also use needValue as
        /// the required count, the other kinds ignore it.
        /// </summary>
        public DoingKind doingKind;
    }
	/// <summary>
	/// Builds the fixed challenge list at start; each time the panel is shown it rebuilds the UI
	/// rows, rechecks every challenge against ChallengeRecordManager and MoneyManager, and saves
	/// the result.
	/// </summary>
	public class ChallengeManager : MonoBehaviour {
        /// <summary>
        /// Filled once in Start; its order is the order of rows in the UI.
        /// </summary>
        private List<Challenge> m_challenges  = new List<Challenge>();
        const string CHALLENGE_STATUS = "ChallengeStatus_";
        public GameObject panel;
        public GameObject list;
        public GameObject listItemPrefab;

        /// <summary>
        /// The panel starts hidden, and the challenges are loaded before any ShowChallenge made
        /// after Start reads them.
        /// </summary>
        void Start()
        {
            InitChallnge();
            HideChallengeList();
        }
        private void Update()
        {
        }

        /// <summary>
        /// Written for every challenge on each list rebuild, cleared or not.
        /// </summary>
        private void SaveStatus(int id, Challenge.Status status)
        {
            PlayerPrefs.SetInt(CHALLENGE_STATUS + id, (int)status);
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a key never written, which casts to NotClear.
        /// </summary>
        private Challenge.Status GetStatus(int id)
        {
            int status = PlayerPrefs.GetInt(CHALLENGE_STATUS + id);
            return (Challenge.Status)status;
        }

        /// <summary>
        /// Defines the eight challenges in code; each block builds a fresh condition list and hands
        /// it to CreateChallnge.
        /// </summary>
        private void InitChallnge()
        {
            List<ChallengeConditon> list = new List<ChallengeConditon>();
            ChallengeConditon cond = new ChallengeConditon();
            // Post-incremented per challenge, so ids run 1 to 8 in the order written; reordering
            // the blocks would attach saved statuses to different challenges.
            int id = 1;


            //1
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.KoCount;
            cond.identify = PersonIndividualManager.Identify.Anyone;
            cond.needValue = 5;
            list.Add(cond);
            CreateChallnge(id++, "5人倒せ！","Beat five a people!" ,list);
            //2
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.Money;
            cond.needValue = 1000;
            list.Add(cond);
            CreateChallnge(id++, "1000YENを獲得せよ！","Gain the 1000YEN!" ,list);
            //3
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.KoCount;
            cond.identify = PersonIndividualManager.Identify.Ginji;
            cond.needValue = 1;
            list.Add(cond);
            CreateChallnge(id++, "[番格ぎんじ]を倒せ！","Beat the Ginji!" ,list);
            //4
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.KoCount;
            cond.identify = PersonIndividualManager.Identify.Genzo;
            cond.needValue = 1;
            list.Add(cond);
            CreateChallnge(id++, "[番格ゲンゾー]を倒せ！","Beat the Genzo!" ,list);
            //5
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            // Car and train ride conditions leave needValue at 0; CheckClear reads only the
            // recorded flag for them.
            cond.type = ChallengeConditon.Type.Doing;
            cond.doingKind = ChallengeConditon.DoingKind.GetInCar;
            list.Add(cond);
            CreateChallnge(id++, "クルマに乗れ！","Get in a Car!" ,list);           
            //6
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.Doing;
            cond.doingKind = ChallengeConditon.DoingKind.GetInTrain;
            list.Add(cond);
            CreateChallnge(id++, "電車に乗れ！","Get in a Train!" ,list);           
            //7
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.Doing;
            cond.doingKind = ChallengeConditon.DoingKind.KnockOutByCar;
            // Compared with the car knockout counter, so this clears after five knockouts by car.
            cond.needValue = 5;
            list.Add(cond);
            CreateChallnge(id++, "クルマで5人倒せ！","Beat five a people by Car!" ,list);           
            //8
            list = new List<ChallengeConditon>();
            cond = new ChallengeConditon();
            cond.type = ChallengeConditon.Type.Money;
            cond.needValue = 5000;
            list.Add(cond);
            CreateChallnge(id++, "5000YENを獲得せよ！", "Gain the 5000YEN!", list);
            }

        /// <summary>
        /// Status is loaded from PlayerPrefs on creation, so a challenge cleared in an earlier
        /// session starts as Clear.
        /// </summary>
        private void CreateChallnge(int id, string nameJp, string nameEn, List<ChallengeConditon> conds)
        {
            Challenge challenge = new Challenge();
            challenge.challengeId = id;
            challenge.challengeJpn = nameJp;
            challenge.challengeEng = nameEn;
            challenge.conditons = conds;
            challenge.status = GetStatus(id);
            m_challenges.Add(challenge);
        }

        /// <summary>
        /// Rebuilds the rows before showing the panel so statuses reflect the records at the moment
        /// it opens.
        /// </summary>
        public void ShowChallenge()
        {
            SetChallengeList();
            panel.SetActive(true);
        }
        public void HideChallengeList()
        {
            panel.SetActive(false);
        }
        /// <summary>
        /// Removes the previous rows; without this each ShowChallenge would append another full
        /// set.
        /// </summary>
        private void InitSetChallengeList()
        {
            foreach (Transform child in list.transform)
            {               
                Destroy(child.gameObject);
            }
        }
        /// <summary>
        /// Builds one row per challenge from listItemPrefab, which needs children named Content and
        /// Status carrying Text components.
        /// </summary>
        private void SetChallengeList()
        {
            InitSetChallengeList();
            for (int i = 0; i < m_challenges.Count; ++i){
                GameObject instantiated = Instantiate(listItemPrefab);
                // Passing false keeps the prefab's local layout under the list instead of
                // preserving its world position.
                instantiated.transform.SetParent(list.transform, false);
                instantiated.transform.Find("Content").GetComponent<Text>().text = MyCommon.IsJapanese()?m_challenges[i].challengeJpn:m_challenges[i].challengeEng ;
                // A stored Clear makes CheckClear return true at once, so a cleared challenge
                // keeps showing Clear even if money later drops below its need.
                if (CheckClear(m_challenges[i]))  
                {
                    SaveStatus(m_challenges[i].challengeId,Challenge.Status.Clear);
                    instantiated.transform.Find("Status").GetComponent<Text>().text = "Clear";
                    instantiated.transform.Find("Content").GetComponent<Text>().color = Color.green;
                    instantiated.transform.Find("Status").GetComponent<Text>().color = Color.green;
                }
                else {
                    // This only overwrites a status that was not Clear, since a stored Clear takes
                    // the branch above.
                    SaveStatus(m_challenges[i].challengeId, Challenge.Status.NotClear);
                    instantiated.transform.Find("Status").GetComponent<Text>().text = "Not Clear";
                    instantiated.transform.Find("Content").GetComponent<Text>().color = Color.gray;
                    instantiated.transform.Find("Status").GetComponent<Text>().color = Color.gray;
                }
            }
        }

        /// <summary>
        /// Returns true for a stored Clear; otherwise walks the conditions in order and fails on
        /// the first KoCount or Money condition not met. A Doing condition returns its own result
        /// at once, so conditions after it are not checked. An empty condition list counts as
        /// cleared.
        /// </summary>
        private bool CheckClear(Challenge challenge){
            
            if (GetStatus(challenge.challengeId) == Challenge.Status.Clear)
            {
                return true;
            }
            for (int i = 0; i < challenge.conditons.Count; ++i)
            {
                ChallengeConditon cond = challenge.conditons[i];
                if (cond.type == ChallengeConditon.Type.KoCount)
                {
                    // Identities with no case below leave koCount at 0, so such a condition passes
                    // only when needValue is 0 or less.
                    int koCount = 0;
                    switch (cond.identify){
                        // The three student identities share the single Student counter.
                        case PersonIndividualManager.Identify.StudentNormal:
                        case PersonIndividualManager.Identify.StudentEvil:
                        case PersonIndividualManager.Identify.StudentPunk:
                            koCount  = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Student);
                            break;
                        case PersonIndividualManager.Identify.Zombie:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Zombie);
                            break;
                        case PersonIndividualManager.Identify.Goblin:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Goblin);
                            break;
                        case PersonIndividualManager.Identify.Mutant:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Mutant);
                            break;
                        case PersonIndividualManager.Identify.Ginji:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Ginji);
                            break;
                        case PersonIndividualManager.Identify.Genzo:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Genzo);
                            break;
                        case PersonIndividualManager.Identify.Anyone:
                            koCount = Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Anyone);
                            break;
                    }

                    // Example: challenge 1 needs 5; with the Anyone counter at 4 it fails, at 5 it
                    // passes.
                    if (cond.needValue <= koCount)
                    {
                        continue;
                    }
                    else{
                        return false;
                    }
                }
                else if (cond.type == ChallengeConditon.Type.Money)
                {
                    // Uses the money held now, so spending can take a Money challenge back below
                    // its need before it is saved as Clear.
                    if (cond.needValue <= Singleton<MoneyManager>.instance.GetMoney())
                    {
                        continue;
                    }
                    else{
                        return false;
                    }
                }
                else if (cond.type == ChallengeConditon.Type.Doing)
                {
                    switch (cond.doingKind)
                    {
                        case ChallengeConditon.DoingKind.GetInTrain:
                            return Singleton<ChallengeRecordManager>.instance.IsDoneGetInTrain();
                        case ChallengeConditon.DoingKind.GetInCar:
                            return Singleton<ChallengeRecordManager>.instance.IsDoneGetInCar();
                        case ChallengeConditon.DoingKind.GoToSchool:
                            return Singleton<ChallengeRecordManager>.instance.IsDoneGoToSchool();
                        case ChallengeConditon.DoingKind.KnockOutByCar:
                            // needValue is compared with the per-vehicle counter raised by
                            // ChallengeRecordManager.KnockOutByCar or KnockOutByTrain.
                            return cond.needValue <= Singleton<ChallengeRecordManager>.instance.GetKoCountPerKind(ChallengeRecordManager.howKoType.Car);
                        case ChallengeConditon.DoingKind.KnockOutByTrain:
                            return cond.needValue <= Singleton<ChallengeRecordManager>.instance.GetKoCountPerKind(ChallengeRecordManager.howKoType.Train);
                    }
                }
            }
            // Reached when every KoCount and Money condition passed and no Doing condition was
            // met.
            return true;
        }
	}
}
