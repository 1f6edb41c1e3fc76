/*
 * Writes one player statistic, chosen by m_showKind, into a UI Text every frame. The value is
 * current or maximum health, money or a KO count, read from the player's health manager or from
 * the MoneyManager and ChallengeRecordManager singletons.
 */
using UnityEngine;
using MyAsset;

public class ShowStatus : MonoBehaviour
{
    public enum ShowKind
    {
        CurrentHealth,
        MaxHealth,
        Money,

        KoCountAll,
        KoCountStudent,
        KoCountZombie,
        KoCountGoblin,
        KoCountMutant
    }

    [SerializeField]
    private UnityEngine.UI.Text m_text;

    [SerializeField]
    private ShowKind m_showKind;

    // Use this for initialization
    void Start()
    {
        // Falls back to a Text on the same object; the text stays empty until the first Update
        // writes it.
        if (m_text == null)
        {
            m_text = this.gameObject.GetComponent<UnityEngine.UI.Text>();
        }

        m_text.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        Show();
    }

    /// <summary>
    /// Runs every frame, so the text follows changes in the managers without any notification.
    /// </summary>
    private void Show()
    {
        switch (m_showKind)
        {
            case ShowKind.CurrentHealth:
                // The ###0 format prints whole numbers without grouping and with at least one
                // digit; a fractional value is rounded, e.g. 87.6 shows as 88 and 0.2 as 0.
                m_text.text = MyCommon.GetPlayerHealthManager().GetCurrentHealth().ToString("###0");
                break;
            case ShowKind.MaxHealth:
                m_text.text = MyCommon.GetPlayerHealthManager().GetMaxHealth().ToString("###0");
                break;
            case ShowKind.Money:
                // The #,##0 format adds the current culture's group separators, e.g. 1234567 shows
                // as 1,234,567 YEN in an English culture.
                m_text.text = RootMotion.Singleton<MoneyManager>.instance.GetMoney().ToString("#,##0") + " YEN";
                break;

            case ShowKind.KoCountAll:
                m_text.text = RootMotion.Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Anyone).ToString("###0");
                break;
            case ShowKind.KoCountStudent:
                m_text.text = RootMotion.Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Student).ToString("###0");
                break;
            case ShowKind.KoCountZombie:
                m_text.text = RootMotion.Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Zombie).ToString("###0");
                break;
            case ShowKind.KoCountGoblin:
                m_text.text = RootMotion.Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Goblin).ToString("###0");
                break;
            case ShowKind.KoCountMutant:
                m_text.text = RootMotion.Singleton<ChallengeRecordManager>.instance.GetKoCount(ChallengeRecordManager.koCountType.Mutant).ToString("###0");
                break;
        }
    }
}
