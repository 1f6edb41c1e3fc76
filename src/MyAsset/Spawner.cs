/*
 * Spawns characters at random spawn points and tracks them so they can be shown, hidden or counted
 * down. In Endless mode, a coroutine spawns a random prefab every spawnInterval seconds while
 * canSpawn is set and fewer than maxSpawnCount are alive, and money-based levels adjust
 * maxSpawnCount. The once modes spawn spawnObjects in order, one per interval, until maxSpawnCount
 * have been made, and only once money reaches levels[0].needScore. GroupOnce makes the first
 * spawned character the one the rest follow. Each spawn gets a random name or its own name and
 * stays in listSpawns until DecreaseSpawnCount removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyAsset
{
    /// <summary>
    /// One step of the Endless spawn ramp: once money reaches needScore, maxSpawnCount becomes
    /// spawnCount.
    /// </summary>
    [System.Serializable]
    public class level
    {
        public int needScore;
        public int spawnCount;
    }

    /// <summary>
    /// A pair of names; GetRandomName reads only nameJpn.
    /// </summary>
    [System.Serializable]
    public class Name
    {
        public string nameJpn;
        public string nameEng;
    }

    public class Spawner : MonoBehaviour
    {
        /// <summary>
        /// RandomOnce and GroupOnce both run OnceSpawnControl and differ only in the follow setup
        /// that GroupOnce adds.
        /// </summary>
        public enum SpawnType
        {
            Endless,
            RandomOnce,
            GroupOnce
        }

        public bool canSpawn;
        public bool isRandomName;
        public SpawnType spawnType;
        public GameObject[] spawnObjects;
        public GameObject[] spawnPoints;
        public float spawnInterval;
        /// <summary>
        /// In Endless mode this caps how many spawns exist at once and is overwritten by
        /// LevelCheck; in the once modes it is the total, and it must not exceed
        /// spawnObjects.Length because it indexes that array.
        /// </summary>
        public int maxSpawnCount;
        public List<GameObject> listSpawns;
        public level[] levels;
        public Name[] namesMan;
        public Name[] namesWoman;

        [SerializeField]
        private int m_currentLevel;
        [SerializeField]
        private int m_currentSpawnCount;
        [SerializeField]
        private float m_currentSpawnPassTime;
        private bool m_isSpawnComplete;

        /// <summary>
        /// Child 0 of the first GroupOnce spawn, which later spawns follow.
        /// </summary>
        private GameObject m_followTarget;

        // Use this for initialization
        void Start()
        {
            listSpawns = new List<GameObject>();

            if (this.spawnType == SpawnType.Endless)
            {
                StartCoroutine(EndlessSpawnControl());
            }
            else // RandomOnce or GroupOnce
            {
                StartCoroutine(OnceSpawnControl());
            }

            // Both coroutines wait 0.1 s before their first check, so these values are set before
            // either reads them.
            m_currentLevel = 0;
            m_isSpawnComplete = false;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Picks the highest level whose needScore the current money meets, scanning from the last
        /// entry down. Example: levels needing 0, 100 and 500 with 250 money select level 1 and set
        /// maxSpawnCount to its spawnCount. If no level matches, nothing changes; once the last
        /// level above 0 is reached, the scan is skipped.
        /// </summary>
        private void LevelCheck()
        {
            if (0 < m_currentLevel && m_currentLevel == levels.Length - 1)
            {
                return;
            }

            for (int n = levels.Length - 1; 0 <= n; n--)
            {
                if (levels[n].needScore <= RootMotion.Singleton<MoneyManager>.instance.GetMoney())
                {
                    m_currentLevel = n;

                    // スポーン数を上げる
                    maxSpawnCount = levels[n].spawnCount;
                    break;
                }
            }
        }

        /// <summary>
        /// Frees a slot for Endless spawning and drops obj from listSpawns, so Show and Hide no
        /// longer touch it; the count drops even if obj was not in the list.
        /// </summary>
        public void DecreaseSpawnCount(GameObject obj)
        {
            m_currentSpawnCount--;
            listSpawns.Remove(obj);
        }

        /// <summary>
        /// Reactivates every listed spawn and allows new ones; HideSpawnObjects does the reverse
        /// and keeps the objects listed.
        /// </summary>
        public void ShowSpawnObjects()
        {
            canSpawn = true;
            for (int n = 0; n < listSpawns.Count; n++)
            {
                listSpawns[n].SetActive(true);
            }
        }

        public void HideSpawnObjects()
        {
            canSpawn = false;
            for (int n = 0; n < listSpawns.Count; n++)
            {
                listSpawns[n].SetActive(false);
            }
        }

        // スポーン間隔時間制御: 無制限リスポーン
        private System.Collections.IEnumerator EndlessSpawnControl()
        {
            // Time counts in 0.1 s steps of real time, so spawnInterval has 0.1 s resolution and
            // ignores Time.timeScale; an interval of 3 spawns roughly every 30 steps.
            float time = 0.1f;
            while (true)
            {
                yield return new WaitForSecondsRealtime(time);
                m_currentSpawnPassTime = m_currentSpawnPassTime + time;
                if (this.spawnInterval <= m_currentSpawnPassTime)
                {
                    m_currentSpawnPassTime = 0;
                    // The counter rises before the spawn, and only DecreaseSpawnCount lowers it.
                    if (this.canSpawn && m_currentSpawnCount < this.maxSpawnCount)
                    {
                        m_currentSpawnCount++;
                        DoRadomSpawn();
                    }

                    // レベル制御
                    LevelCheck();
                }
            }
        }

        // スポーン間隔時間制御: １回のみ
        private System.Collections.IEnumerator OnceSpawnControl()
        {
            float time = 0.1f;
            while (true)
            {
                yield return new WaitForSecondsRealtime(time);
                m_currentSpawnPassTime = m_currentSpawnPassTime + time;
                // Time keeps adding up while money is short of levels[0].needScore, so the next
                // spawn happens as soon as the score is met; levels must not be empty.
                if (m_isSpawnComplete == false && this.spawnInterval <= m_currentSpawnPassTime)
                {
                    if (this.levels[0].needScore <= RootMotion.Singleton<MoneyManager>.instance.GetMoney())
                    {
                        m_currentSpawnPassTime = 0;
                        if (this.canSpawn)
                        {
                            // Completion is noticed only at the interval after the last spawn, and
                            // only while canSpawn is true.
                            if (this.maxSpawnCount <= m_currentSpawnCount)
                            {
                                m_isSpawnComplete = true;// もう2度と実行しない
                            }
                            else
                            {
                                DoSpawn(m_currentSpawnCount);
                                m_currentSpawnCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so every prefab and every point can be
        /// picked; both arrays must be non-empty.
        /// </summary>
        private void DoRadomSpawn()
        {
            // 設定したものから出現数をランダムで出現させる
            GameObject obj = spawnObjects[Random.Range(0, spawnObjects.Length)];

            // 設定したスポーン地点にランダムで出現させる
            GameObject spot = spawnPoints[Random.Range(0, spawnPoints.Length)];

            obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(obj, spot.transform.position, Quaternion.identity);
            PersonIndividualManager piMgr = obj.GetComponent<PersonIndividualManager>();
            HealthManager healthMgr = obj.GetComponent<HealthManager>();
            // Only this Endless path registers the spawner with the HealthManager; DoSpawn does
            // not.
            healthMgr.SetSpawner(this);

            // 名前付ける
            if (this.isRandomName)
            {
                string name = GetRandomName(piMgr);
                piMgr.characterName = name;
                obj.name = name;
            }
            else
            {
                obj.name = piMgr.GetName();
            }

            listSpawns.Add(obj);

            // スポーンさせる
            obj.SetActive(true);
        }

        private void DoSpawn(int objIdx)
        {
            DoSpawn(objIdx, Random.Range(0, spawnPoints.Length));
        }

        private void DoSpawn(int objIdx, int spotIdx)
        {
            // 設定したものから出現数をランダムで出現させる
            GameObject obj = spawnObjects[objIdx];

            // 設定したスポーン地点にランダムで出現させる
            GameObject spot = spawnPoints[spotIdx];

            obj = Opsive.ThirdPersonController.ObjectPool.Instantiate(obj, spot.transform.position, Quaternion.identity);
            PersonIndividualManager piMgr = obj.GetComponent<PersonIndividualManager>();

            // 名前付ける
            SetName(piMgr, obj);

            listSpawns.Add(obj);

            // スポーンさせる
            obj.SetActive(true);

            // The once modes spawn in index order, so index 0 arrives first and becomes the leader
            // whose child 0 the later spawns follow.
            if (this.spawnType == SpawnType.GroupOnce)
            {
                if (objIdx == 0)
                {
                    m_followTarget = obj.transform.GetChild(0).gameObject;
                }
                else
                {
                    piMgr.followingTarget = m_followTarget;
                    piMgr.isFollowing = true;
                }
            }
        }

        private void SetName(PersonIndividualManager piMgr, GameObject obj)
        {
            if (this.isRandomName)
            {
                string name = GetRandomName(piMgr);
                piMgr.characterName = name;
                obj.name = name;
            }
            else
            {
                obj.name = piMgr.GetName();
            }
        }

        /// <summary>
        /// Any gender other than Male or Female falls back to the male list; the list chosen must
        /// not be empty.
        /// </summary>
        private string GetRandomName(PersonIndividualManager piMgr)
        {
            switch (piMgr.gender)
            {
                case PersonIndividualManager.Gender.Male:
                    return namesMan[Random.Range(0, namesMan.Length)].nameJpn;
                case PersonIndividualManager.Gender.Female:
                    return namesWoman[Random.Range(0, namesWoman.Length)].nameJpn;
            }
            return namesMan[Random.Range(0, namesMan.Length)].nameJpn;
        }
    }
}
