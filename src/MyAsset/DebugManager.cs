/*
 * Debug controls for warping the player and tuning spawners. Start lists the warp points by name
 * in a dropdown and copies each spawner's limit into its SpawnConfig, and buttons step every limit
 * up or down together. A warp moves the player's object, controller and puppet to the chosen point
 * and then cycles the puppet's mode.
 */
using RootMotion.Dynamics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyAsset
{
  /// <summary>
  /// Holds a working copy of one spawner's limit; the increase and decrease methods change this
  /// copy and then push it to the spawner.
  /// </summary>
  [System.Serializable]
  public class SpawnConfig
  {
    public Spawner spawner;
    public int maxspawnCount;
  }

    public class DebugManager : MonoBehaviour
    {
        public GameObject[] warpPoints;
        public Dropdown dropdown;

        [SerializeField]
        private SpawnConfig[] spawnConfigs;
        [SerializeField]
        private Text m_textSpawnCount;

        private int m_nowWp;

        private List<Dropdown.OptionData> lstOption;

        // Use this for initialization
        void Start()
        {
            lstOption = new List<Dropdown.OptionData>();
            for (int i = 0; i < warpPoints.Length; i++)
            {
                dropdown.options.Add(new Dropdown.OptionData() { text = warpPoints[i].name });
                // Updates the caption so it shows the selected option's name once options exist.
                dropdown.RefreshShownValue();
            }

            this.InitSpawnConfig();
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void InitSpawnConfig()
        {
            for (int i = 0; i < spawnConfigs.Length; i++)
            {
                spawnConfigs[i].maxspawnCount = spawnConfigs[i].spawner.maxSpawnCount;
                // Each pass overwrites the label, so it ends up showing the last spawner's limit.
                m_textSpawnCount.text = spawnConfigs[i].spawner.maxSpawnCount.ToString();
            }
        }

        public void IncreaseSpawnCount()
        {
            for (int i = 0; i < spawnConfigs.Length; i++)
            {
                spawnConfigs[i].maxspawnCount += 1;
                spawnConfigs[i].spawner.maxSpawnCount = spawnConfigs[i].maxspawnCount;
                m_textSpawnCount.text = spawnConfigs[i].spawner.maxSpawnCount.ToString();
            }
        }

        public void DecreaseSpawnCount()
        {
            for (int i = 0; i < spawnConfigs.Length; i++)
            {
                spawnConfigs[i].maxspawnCount -= 1;
                // Clamps at zero, e.g. 1 steps to 0 and stays 0 on later presses.
                if (spawnConfigs[i].maxspawnCount <= 0)
                {
                    spawnConfigs[i].maxspawnCount = 0;
                }
                spawnConfigs[i].spawner.maxSpawnCount = spawnConfigs[i].maxspawnCount;
                m_textSpawnCount.text = spawnConfigs[i].spawner.maxSpawnCount.ToString();
            }
        }

        public void Warp()
        {
            Warp(dropdown.value);
        }

        public void Warp(int idx)
        {
            // idx comes from the dropdown or from SequenceWarp and must be a valid warpPoints
            // index.
            MyCommon.GetPlayerObject().transform.position = warpPoints[idx].transform.position;
            MyCommon.playerController.transform.position = warpPoints[idx].transform.position;
            MyCommon.playerPuppet.transform.position = warpPoints[idx].transform.position;
            MyCommon.playerPuppet.transform.position = MyCommon.playerController.transform.position;
            StartCoroutine(DoWarp(idx));
        }

        private IEnumerator DoWarp(int idx)
        {
            // Waits use real time, so the 0.8 second sequence of mode switches runs even when
            // Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.2f);
            MyCommon.GetPlayerPuppetMaster().mode = PuppetMaster.Mode.Kinematic;
            yield return new WaitForSecondsRealtime(0.2f);
            MyCommon.GetPlayerPuppetMaster().mode = PuppetMaster.Mode.Active;
            yield return new WaitForSecondsRealtime(0.2f);
            MyCommon.GetPlayerPuppetMaster().mode = PuppetMaster.Mode.Kinematic;
            yield return new WaitForSecondsRealtime(0.2f);
            MyCommon.GetPlayerPuppetMaster().mode = PuppetMaster.Mode.Active;
        }

        public void SequenceWarp()
        {
            // Wraps back to 0 once the index passes the end, e.g. with 3 points successive calls
            // visit 0, 1, 2, 0.
            m_nowWp = warpPoints.Length <= m_nowWp ? 0 : m_nowWp;
            Warp(m_nowWp);
            m_nowWp++;
        }
    }
}
