/*
 * Fills two UI dropdowns, one for costumes and one for hairstyles, from the dictionaries held by
 * the serialized CostumeManager, labelling each entry in Japanese or English and marking unowned
 * ones with an ad-unlock prefix. Choosing an entry calls back into the manager to equip it. After
 * granting ownership, the manager calls RefreshDropdown, which rebuilds the manager's dictionaries
 * and then both lists.
 */
using MyAsset;
using UnityEngine;
using UnityEngine.UI;

public class CostumeWindow : MonoBehaviour
{
  public Dropdown dropDownCostume;
  public Dropdown dropDownHairstyle;

  [SerializeField]
  private CostumeManager m_costumeMgr;

  [SerializeField]
  private GameSettings m_gameSettings;

  void Start()
  {

  }

  void Update()
  {

  }

  void OnEnable()
  {
    // Runs every time the window is enabled, so the labels pick up ownership saved while the
    // window was hidden.
    SetCostumeList(dropDownCostume);
    SetHairStyleList(dropDownHairstyle);
  }

  public void RefreshDropdown()
  {
    GetCostumeManager().RefreshDic();
    SetCostumeList(dropDownCostume);
    SetHairStyleList(dropDownHairstyle);
  }

  private CostumeManager GetCostumeManager()
  {
    return m_costumeMgr;
  }

  private void SetCostumeList(Dropdown dropdown)
  {
    dropdown.options.Clear();
    foreach (var pair in GetCostumeManager().GetCostumeDic())
    {
      bool isOwn = GetCostumeManager().IsCostumeOwn(pair.Value.costumeId);
      // This text goes before the item name, e.g. "[Watch AD to Unlock] Bikini".
      // Owned items get an empty string plus a leading space.
      string prefix = isOwn ? string.Empty : MyCommon.IsJapanese() ? "[広告を見て解除]" : "[Watch AD to Unlock]";
      dropdown.options.Add(new Dropdown.OptionData() { text = prefix + " " + (MyCommon.IsJapanese() ? pair.Value.costumeNameJpn : pair.Value.costumeNameEng) });

      // Only the last entry's listener stays, so a pick equips once however often the list is rebuilt.
      dropdown.onValueChanged.RemoveAllListeners();
      dropdown.onValueChanged.AddListener(delegate
      {
        // dropdown.value is an option index cast straight to the enum, so option n must be enum
        // value n; SetCostumeDic inserts ids 0 to 6 in enum order to keep the two aligned.
        GetCostumeManager().EquipCostume((CostumeManager.costumeIdentify)dropdown.value);
      });
    }
  }

  private void SetHairStyleList(Dropdown dropdown)
  {
    dropdown.options.Clear();
    foreach (var pair in GetCostumeManager().GetHairStyleDic())
    {
      bool isOwn = GetCostumeManager().IsHairStyleOwn(pair.Value.hairStyleId);
      string prefix = isOwn ? string.Empty : MyCommon.IsJapanese() ? "[広告を見て解除]" : "[Watch AD to Unlock]";
      dropdown.options.Add(new Dropdown.OptionData() { text = prefix + " " + (MyCommon.IsJapanese() ? pair.Value.hairStyleNameJpn : pair.Value.hairStyleNameEng) });

      dropdown.onValueChanged.RemoveAllListeners();
      dropdown.onValueChanged.AddListener(delegate
      {
        GetCostumeManager().EquipHairStyle((CostumeManager.hairStyleIdentify)dropdown.value);
      });
    }
  }
}
