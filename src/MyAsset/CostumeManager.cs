/*
 * Keeps the player's costume and hairstyle state. It builds id-keyed catalogs of outfits, each a
 * list of child object names under the player, and stores owned ids and the equipped id in
 * PlayerPrefs. It equips an item by hiding every catalog entry's objects and then showing the
 * chosen one. Awake grants the two defaults and builds the catalogs, and Start restores the saved
 * choice, so the catalogs exist before the first equip. Equipping an unowned item shows a reward
 * ad, records ownership and asks the CostumeWindow to rebuild its dropdowns, which in turn calls
 * RefreshDic here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyAsset
{
  public class CostumeManager : MonoBehaviour
  {
    public GameObject player;
    public List<Costume> costumes;
    public List<HairStyle> hairStyles;
    /// <summary>
    /// Catalogs keyed by the int value of the enum; SetCostumeDic and SetHairStylesDic build them
    /// and also assign these fields themselves.
    /// </summary>
    Dictionary<int, Costume> m_dicCostumes;
    Dictionary<int, HairStyle> m_dicHairs;

    [SerializeField]
    private GameSettings m_gameSettings;
    [SerializeField]
    private CostumeWindow m_costumeWindow;

    [SerializeField]
    private int m_currentCostumeIndex;
    [SerializeField]
    private int m_currentHairStylesIndex;

    /// <summary>
    /// PlayerPrefs keys: the equip keys hold a single int enum value, and the own keys hold a list
    /// of owned ints handled through PlayerPrefsUtility.
    /// </summary>
    private const string KEY_EQUIP_COSTUME = "SaveData_EquipCostume";
    private const string KEY_EQUIP_HAIRSTYLE = "SaveData_EquipHairStyle";
    private const string KEY_OWN_COSTUMES = "SaveData_OwnCostumes";
    private const string KEY_OWN_HAIRSTYLES = "SaveData_OwnHairStyles";

    /// <summary>
    /// Last id passed to an equip call; ownership is saved for this value.
    /// </summary>
    costumeIdentify m_nowSelectCostume;
    hairStyleIdentify m_nowSelectHairStyle;

    /// <summary>
    /// Values run 0 to 6 in declaration order and serve as dictionary keys, saved ints and dropdown
    /// indices, so reordering or inserting changes what saved data and menu positions mean.
    /// </summary>
    public enum costumeIdentify
    {
      Uniform,
      SchoolSwimSuits,
      Casual,
      SexyOnepiece,
      Bikini,
      Suits,
      Uniform2
    };

    /// <summary>
    /// Values run 0 to 8, with the same three roles as costumeIdentify.
    /// </summary>
    public enum hairStyleIdentify
    {
      Medium,
      PattsunMedium,
      Long,
      PattsunLong,
      MediumOutHane,
      LongGorgeous,
      ShortA,
      YokowakeMedium,
      YokowakeLong
    };

    void Awake()
    {
      GetPlayerObject();
      // The two defaults are granted on every Awake; SaveOwn keeps an id that is already present
      // from being added again, so repeating this adds no copies.
      SaveOwnCostume(costumeIdentify.Uniform);
      SaveOwnHairStyle(hairStyleIdentify.Medium);

      InitEquipData();
    }

    void Start()
    {
      // Runs after Awake, so the catalogs from InitEquipData are in place before LoadEquip toggles
      // objects.
      LoadEquip();
    }

    void OnEnable()
    {
    }

    private void InitEquipData()
    {
      m_dicCostumes = new Dictionary<int, Costume>();
      m_dicHairs = new Dictionary<int, HairStyle>();

      SetCostumeDic();
      SetHairStylesDic();
    }

    public bool IsCostumeOwn(costumeIdentify id)
    {
      return IsOwn(KEY_OWN_COSTUMES, (int)id);
    }

    public bool IsHairStyleOwn(hairStyleIdentify id)
    {
      return IsOwn(KEY_OWN_HAIRSTYLES, (int)id);
    }

    private bool IsOwn(string key, int id)
    {
      // Reads the list from PlayerPrefs on every query rather than caching it, so ownership saved
      // elsewhere is seen at once.
      List<int> ownItems = PlayerPrefsUtility.LoadList<int>(key);
      return ownItems.Contains(id);
    }

    public void SaveOwnCostume(costumeIdentify id)
    {
      SaveOwn(KEY_OWN_COSTUMES, (int)id);
    }

    public void SaveOwnHairStyle(hairStyleIdentify id)
    {
      SaveOwn(KEY_OWN_HAIRSTYLES, (int)id);
    }

    public void SaveOwn(string key, int id)
    {
      List<int> ownItems = PlayerPrefsUtility.LoadList<int>(key);
      // Removing before adding means an id already present is not added twice, e.g. [0,3] plus 3
      // stays [0,3], while plus 5 becomes [0,3,5].
      ownItems.Remove(id);
      ownItems.Add(id);

      PlayerPrefsUtility.CleanSaveList<int>(key, ownItems);
    }


    public void SaveEquipCostume(costumeIdentify id)
    {
      PlayerPrefs.SetInt(KEY_EQUIP_COSTUME, (int)id);
    }

    public void SaveEquipHairStyle(hairStyleIdentify id)
    {
      PlayerPrefs.SetInt(KEY_EQUIP_HAIRSTYLE, (int)id);
    }

    public void LoadEquip()
    {
      // Load Costume
      if (PlayerPrefs.HasKey(KEY_EQUIP_COSTUME))
      {
        // Equipping the saved id goes through EquipCostume, so it also re-saves the same value and
        // runs the ad path if that id is not in the own list.
        EquipCostume((costumeIdentify)GetCurrentEquipCostume());
      }
      else
      {
        // With no saved key the default Uniform is equipped; without the key PlayerPrefs.GetInt
        // would also return 0, the same value.
        EquipCostume(costumeIdentify.Uniform);
      }

      if (PlayerPrefs.HasKey(KEY_EQUIP_HAIRSTYLE)) {
        EquipHairStyle((hairStyleIdentify)GetCurrentEquipHairStyle());
      }
      else
      {
        EquipHairStyle(hairStyleIdentify.Medium);
      }
    }

    public int GetCurrentEquipCostume()
    {
      // Returns 0, the Uniform value, when nothing has been saved.
      return PlayerPrefs.GetInt(KEY_EQUIP_COSTUME);
    }

    public int GetCurrentEquipHairStyle()
    {
      // Returns 0, the Medium value, when nothing has been saved.
      return PlayerPrefs.GetInt(KEY_EQUIP_HAIRSTYLE);
    }

    private GameObject GetPlayerObject()
    {
      // Resolves the player through MyCommon when none is assigned in the Inspector; every catalog
      // entry stores the result.
      if (player == null)
      {
        player = MyCommon.GetPlayerObject();
      }
      return player;
    }

    public void RefreshDic()
    {
      // Rebuilds both catalogs from scratch; CostumeWindow.RefreshDropdown calls this before
      // relisting its options.
      m_dicCostumes = SetCostumeDic();
      m_dicHairs = SetHairStylesDic();
    }

    public Dictionary<int, Costume> GetCostumeDic()
    {
      // An empty catalog is rebuilt on access, so after Awake callers do not get zero entries.
      if (m_dicCostumes.Count <= 0)
      {
        m_dicCostumes = SetCostumeDic();
      }
      return m_dicCostumes;
    }

    public Dictionary<int, HairStyle> GetHairStyleDic()
    {
      if (m_dicHairs.Count <= 0)
      {
        m_dicHairs = SetHairStylesDic();
      }

      return m_dicHairs;
    }

    private Dictionary<int, Costume> SetCostumeDic()
    {
      // Entries are added in enum order, ids 0 to 6, matching the index-to-enum cast in the
      // dropdown listener.
      m_dicCostumes = new Dictionary<int, Costume>();

      // school uniform
      string[] schoolUniformObjNames = { "BodyUpperIn", "BodyBottomAll", "CardiganClose", "Shirt", "LowSox", "UniformSkirt", "Pants", "Rofa"};
      // Body and clothing names overlap between outfits, e.g. BodyBottomAll and Pants appear in
      // several; this sharing is why equipping hides every entry before showing one.
      Costume schoolUniform = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.Uniform,
        costumeNameJpn = "学生服",
        costumeNameEng = "School Uniform",
        objectNames = schoolUniformObjNames
      };
      // Dictionary.Add throws on a repeated key, so each costumeId may appear only once.
      m_dicCostumes.Add((int)schoolUniform.costumeId, schoolUniform);

      // school swim suit
      string[] schoolSwimObjNames = { "BodyAll", "SchoolSwimSuits" };
      Costume schoolSwim = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.SchoolSwimSuits,
        costumeNameJpn = "競泳水着",
        costumeNameEng = "School Swim Suits",
        objectNames = schoolSwimObjNames
      };
      m_dicCostumes.Add((int)schoolSwim.costumeId, schoolSwim);

      // casual
      string[] casusalObjNames = { "BodyUpperInLong", "BodyBottomAll", "Y-ShirtLong", "MicroShortDenim", "GladiatorSandal" };
      Costume casual = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.Casual,
        costumeNameJpn = "カジュアル",
        costumeNameEng = "Casual Wear",
        objectNames = casusalObjNames
      };
      m_dicCostumes.Add((int)casual.costumeId, casual);

      // sexy onpiece
      string[] sexyOnpieceObjNames = { "BodyAll", "SexyOnepiece", "Pants", "Mule" };
      Costume sexyOnpiece = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.SexyOnepiece,
        costumeNameJpn = "セクシーワンピース",
        costumeNameEng = "Sexy Onepiece",
        objectNames = sexyOnpieceObjNames
      };
      m_dicCostumes.Add((int)sexyOnpiece.costumeId, sexyOnpiece);

      // swim suit
      string[] swimObjNames = { "BodyAll", "SwimSuits" };
      Costume swimSuit = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.Bikini,
        costumeNameJpn = "ビキニ水着",
        costumeNameEng = "Bikini",
        objectNames = swimObjNames
      };
      m_dicCostumes.Add((int)swimSuit.costumeId, swimSuit);

      // suits
      string[] suitsObjNames = { "BodyUpperIn", "BodyBottomAll", "SuitsJacket", "ShirtHalf", "SuitsSkirt", "Pants", "Heel" };
      Costume suits = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.Suits,
        costumeNameJpn = "スーツ",
        costumeNameEng = "Suits",
        objectNames = suitsObjNames
      };
      m_dicCostumes.Add((int)suits.costumeId, suits);

      // school uniform showbie
      string[] schooluniform2ObjNames = { "BodyUpperIn", "BodyBottomAll", "CardiganClose", "ShirtOpen", "LowSox", "UniformSkirt", "Pants", "Rofa" };
      Costume schooluniform2 = new Costume
      {
        player = GetPlayerObject(),
        costumeId = CostumeManager.costumeIdentify.Uniform2,
        costumeNameJpn = "胸元が開いた学生服",
        costumeNameEng = "Sexy School Uniform",
        objectNames = schooluniform2ObjNames
      };
      m_dicCostumes.Add((int)schooluniform2.costumeId, schooluniform2);

      return m_dicCostumes;
    }

    private Dictionary<int, HairStyle> SetHairStylesDic()
    {
      // Nine entries keyed 0 to 8, added in enum order; several share pieces such as HairFront1_2
      // and HairBack_Tail.
      m_dicHairs = new Dictionary<int, HairStyle>();

      // default medium
      string[] MedObjNames = { "HairFrontA", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Middle", "HairMiddleBackCull", "HairSideInCurl" };
      HairStyle defaultMedium = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.Medium,
        hairStyleNameJpn = "ミディアムヘア",
        hairStyleNameEng = "MiddiumHairA",
        objectNames = MedObjNames
      };
      m_dicHairs.Add((int)defaultMedium.hairStyleId, defaultMedium);

      // medium pattsun
      string[] MedPtsObjNames = { "HairFrontBob", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Middle", "HairMiddleBackCull", "HairSideInCurl" };
      HairStyle medPtsun = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.PattsunMedium,
        hairStyleNameJpn = "前髪ぱっつんミディアム",
        hairStyleNameEng = "MiddiumHairB",
        objectNames = MedPtsObjNames
      };
      m_dicHairs.Add((int)medPtsun.hairStyleId, medPtsun);

      // default long
      string[] LongObjNames = { "HairFrontA", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_LongWide", "HairLongBackCull", "HairSideInCurl" };
      HairStyle defaultLong = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.Long,
        hairStyleNameJpn = "ロングヘア",
        hairStyleNameEng = "LongHairA",
        objectNames = LongObjNames
      };
      m_dicHairs.Add((int)defaultLong.hairStyleId, defaultLong);

      // long pattsun
      string[] LongPtsObjNames = { "HairFrontBob", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_LongWide", "HairLongBackCull", "HairSideInCurl" };
      HairStyle longPtsun = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.PattsunLong,
        hairStyleNameJpn = "前髪ぱっつんロング",
        hairStyleNameEng = "LongHairB",
        objectNames = LongPtsObjNames
      };
      m_dicHairs.Add((int)longPtsun.hairStyleId, longPtsun);

      // medium OutHane
      string[] MedOutHaneObjNames = { "HairFrontA", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Middle", "HairMiddleBackCull", "HairSideOutHane" };
      HairStyle medOutHane = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.MediumOutHane,
        hairStyleNameJpn = "ミディアム外ハネ",
        hairStyleNameEng = "MiddiumHairC",
        objectNames = MedOutHaneObjNames
      };
      m_dicHairs.Add((int)medOutHane.hairStyleId, medOutHane);

      // long Gorgeous
      string[] LongGorgeousObjNames = { "HairFront_Gal", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Long", "HairLongBackCull", "HairSideInCurl" };
      HairStyle LongGorgeous = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.LongGorgeous,
        hairStyleNameJpn = "ゴージャスロングヘア",
        hairStyleNameEng = "LongHairC",
        objectNames = LongGorgeousObjNames
      };
      m_dicHairs.Add((int)LongGorgeous.hairStyleId, LongGorgeous);

      // Short A
      string[] ShortAObjNames = { "HairFront4_1", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Short" };
      HairStyle ShortA = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.ShortA,
        hairStyleNameJpn = "横分けショートヘア",
        hairStyleNameEng = "ShortHairA",
        objectNames = ShortAObjNames
      };
      m_dicHairs.Add((int)ShortA.hairStyleId, ShortA);

      // YokowakeMedium
      string[] YokowakeMedObjNames = { "HairFront4_1", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_Middle", "HairMiddleBackCull", "HairSideOutHane" };
      HairStyle YokowakeMedOut = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.YokowakeMedium,
        hairStyleNameJpn = "横分けミディアムヘア",
        hairStyleNameEng = "MiddiumHairD",
        objectNames = YokowakeMedObjNames
      };
      m_dicHairs.Add((int)YokowakeMedOut.hairStyleId, YokowakeMedOut);

      // YokowakeLong
      string[] YokowakeLongObjNames = { "HairFront4_1", "HairFront1_2", "HairFront1_4", "HairBack_Tail", "HairBack_LongWide", "HairLongBackCull", "HairSideInCurl" };
      HairStyle YokowakeLong = new HairStyle
      {
        player = GetPlayerObject(),
        hairStyleId = hairStyleIdentify.YokowakeLong,
        hairStyleNameJpn = "横分けロングヘア",
        hairStyleNameEng = "LongHairD",
        objectNames = YokowakeLongObjNames
      };
      m_dicHairs.Add((int)YokowakeLong.hairStyleId, YokowakeLong);

      return m_dicHairs;
    }

    void Update()
    {
    }

    private void AllUnequipCostume()
    {
      // Hides the objects of every catalog entry, so parts shared with the chosen outfit are
      // switched off here and back on by the ToggleCostume that follows.
      foreach (var pair in m_dicCostumes)
      {
        ToggleCostume(pair.Key, false);
      }
    }

    private void AllUnequipHairStyle()
    {
      foreach (var pair in m_dicHairs)
      {
        ToggleHairStyle(pair.Key, false);
      }
    }

    public void EquipCostume(costumeIdentify cosId)
    {
      // Runs first, so an unowned pick is unlocked before it is shown and saved.
      RewardAdProcessCostume(cosId);

      // Order matters: hiding everything before showing the pick keeps shared parts visible, e.g.
      // BodyAll when going from SchoolSwimSuits to Bikini. Showing first and then hiding the old
      // outfit would switch such parts off.
      AllUnequipCostume();
      ToggleCostume((int)cosId, true);
      // Persists the pick so LoadEquip restores it on the next Start.
      SaveEquipCostume(cosId);
    }

    public void EquipHairStyle(hairStyleIdentify hairId)
    {
      RewardAdProcessHairStyle(hairId);

      AllUnequipHairStyle();
      // Same hide-all-then-show order as costumes, because hair pieces such as HairBack_Tail are
      // shared across styles.
      ToggleHairStyle((int)hairId, true);
      SaveEquipHairStyle(hairId);
    }

    private void RewardAdProcessCostume(costumeIdentify cosId)
    {
      m_nowSelectCostume = cosId;
      // For an unowned id the ad is shown, ownership is saved right after the ShowRewardAd call
      // returns, and then both dropdowns are rebuilt with the new labels.
      if (!IsCostumeOwn(cosId))
      {
        m_gameSettings.ShowRewardAd();
        SaveOwnCostume(m_nowSelectCostume);
        // This goes through CostumeWindow.RefreshDropdown, which calls RefreshDic here and then
        // relists both dropdowns.
        RefreshDropdown();
      }
    }

    private void RewardAdProcessHairStyle(hairStyleIdentify hairId)
    {
      m_nowSelectHairStyle = hairId;
      if (!IsHairStyleOwn(hairId))
      {
        m_gameSettings.ShowRewardAd();
        SaveOwnHairStyle(m_nowSelectHairStyle);
        RefreshDropdown();
      }
    }

    /// <summary>
    /// Saves ownership of m_nowSelectCostume, the id set by RewardAdProcessCostume, only when
    /// completed is true, and then refreshes the dropdowns.
    /// </summary>
    private void CompleteCostumeAdCallback(bool completed, string advertiser)
    {
      if (completed)
      {
        SaveOwnCostume(m_nowSelectCostume);
        RefreshDropdown();
      }
    }

    private void CompleteHairStyleAdCallback(bool completed, string advertiser)
    {
      if (completed)
      {
        SaveOwnHairStyle(m_nowSelectHairStyle);
        RefreshDropdown();
      }
    }



    private void RefreshDropdown()
    {
      m_costumeWindow.RefreshDropdown();
    }

    private void ToggleCostume(int id, bool isVisible)
    {
      Costume costume;
      m_dicCostumes.TryGetValue(id, out costume);

      // Each name is searched for under the player on every toggle, so equipping does this search
      // for every name of every catalog entry.
      foreach (string objName in costume.objectNames)
      {
        GameObject target = player.FindDeep(objName, true);
        target.SetActive(isVisible);
      }
    }

    private void ToggleHairStyle(int id, bool isVisible)
    {
      HairStyle hairStyle;
      m_dicHairs.TryGetValue(id, out hairStyle);

      foreach (string objName in hairStyle.objectNames)
      {
        GameObject target = player.FindDeep(objName, true);
        target.SetActive(isVisible);
      }
    }

    private void UnequipCostume(int id)
    {
      // Reads the Inspector-set costumes list rather than the dictionary, so id here is a position
      // in that list.
      for (int i = 0; i < costumes[id].objectNames.Length; i++)
      {
        GameObject target = player.FindDeep(costumes[id].objectNames[i], true);
        target.SetActive(false);
      }
    }

    private void UnequipHairStyle(int id)
    {
      for (int i = 0; i < hairStyles[id].objectNames.Length; i++)
      {
        GameObject target = player.FindDeep(hairStyles[id].objectNames[i], true);
        target.SetActive(false);
      }
    }
  }
}
