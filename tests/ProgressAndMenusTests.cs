using System.Collections.Generic;
using System.Linq;
using MyAsset;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 25-32: money, HUD, KO records, challenges, costumes, settings, game over and music, debug tools.</summary>
public class ProgressAndMenusTests : World
{
    static AudioClip Clip(string name) => new AudioClip { name = name };

    // The managers a scene holds: money (with its audio source) and the KO records.
    static MoneyManager Managers()
    {
        var go = Make("Money");
        go.AddComponent<AudioSource>();
        Host.Add<ChallengeRecordManager>(Make("Records"));
        return Host.Add<MoneyManager>(go, "m_soundGainMoney", Clip("coin"));
    }

    static ChallengeRecordManager Records => ChallengeRecordManager.instance;

    // The player as MyCommon expects it: controller child 0 (with the animator), puppet child 1.
    static HealthManager Player()
    {
        Host.Add<ParticleSystem>(Make("HitEffect"));
        Host.Add<ParticleSystem>(Make("HitEffectHigh"));
        var p = Make("Player", null, "Player");
        Host.Add<Animator>(Make("Controller", p));
        Host.Add<PuppetMaster>(Make("Puppet", p));
        Make("Body", p);
        var hm = Host.Add<HealthManager>(p, "isPlayer", true, "health", 100f);
        Host.Add<MyCommon>(Make("Common"));
        return hm;
    }

    static Text Label(string name, GameObject parent = null) => Host.Add<Text>(Make(name, parent));

    // A challenge list with its panel and an item prefab holding "Content" and "Status" texts.
    static ChallengeManager Challenges()
    {
        var item = Make("Item");
        Label("Content", item); Label("Status", item);
        return Host.Add<ChallengeManager>(Make("Challenges"), "panel", Make("Panel"), "list", Make("List"), "listItemPrefab", item);
    }

    static Text[] Item(ChallengeManager cm, int id)
    {
        var t = cm.list.transform.GetChild(cm.list.transform.childCount - 1 - ((List<Challenge>)Host.Get(cm, "m_challenges")).Count + id);
        return new[] { t.Find("Content").GetComponent<Text>(), t.Find("Status").GetComponent<Text>() };
    }

    static string Status(ChallengeManager cm, int id) => Item(cm, id)[1].text;

    [Fact]
    public void Job25_Money()
    {
        var money = Managers();
        Host.Frame();
        money.IncreaseMoney(1500);
        money.DecreaseMoney(300);
        Assert.Equal(1200, PlayerPrefs.GetInt("Money"));
        Assert.Contains("[Audio] one shot coin on Money", Host.Logs);
    }

    [Fact]
    public void Job26_Hud()
    {
        var money = Managers();
        var player = Player();
        var health = Host.Add<ShowStatus>(Make("Health"), "m_showKind", ShowStatus.ShowKind.CurrentHealth, "m_text", new GameObject().AddComponent<Text>());
        var yen = Host.Add<ShowStatus>(Make("Yen"), "m_showKind", ShowStatus.ShowKind.Money);
        Host.Add<Text>(yen.gameObject);
        var zombies = Host.Add<ShowStatus>(Make("Zombies"), "m_showKind", ShowStatus.ShowKind.KoCountZombie);
        Host.Add<Text>(zombies.gameObject);
        Host.Frame();
        money.IncreaseMoney(1234);
        player.Healing(-25.4f);
        Records.KnockOutZombie();
        Host.Frame();
        Assert.Equal("75", ((Text)Host.Get(health, "m_text")).text);
        Assert.Equal("1,234 YEN", yen.GetComponent<Text>().text);
        Assert.Equal("1", zombies.GetComponent<Text>().text);
    }

    [Fact]
    public void Job27_KoRecords()
    {
        Managers();
        Host.Frame();
        Records.KnockOutStudent();
        Records.KnockOutGinzi();
        Records.KnockOutByCar();
        Records.DoneGetInTrain();
        Assert.Equal(2, Records.GetKoCount(ChallengeRecordManager.koCountType.Anyone));
        Assert.Equal(1, Records.GetKoCount(ChallengeRecordManager.koCountType.Ginji));
        Assert.Equal(1, Records.GetKoCountPerKind(ChallengeRecordManager.howKoType.Car));
        Assert.True(Records.IsDoneGetInTrain());
        Assert.Equal(1, PlayerPrefs.GetInt("KoCount_Student"));
    }

    [Fact]
    public void Job28_Challenges()
    {
        var money = Managers();
        var cm = Challenges();
        Host.Frame();
        Assert.False(cm.panel.activeSelf);
        money.IncreaseMoney(1000);
        cm.ShowChallenge();
        Assert.True(cm.panel.activeSelf);
        Assert.Equal(8, cm.list.transform.childCount);
        Assert.Equal("Gain the 1000YEN!", Item(cm, 2)[0].text);
        Assert.Equal("Clear", Status(cm, 2));
        Assert.Equal(Color.green, Item(cm, 2)[0].color);
        Assert.Equal("Not Clear", Status(cm, 1));
        Assert.Equal(Color.gray, Item(cm, 1)[1].color);
        Assert.Equal(1, PlayerPrefs.GetInt("ChallengeStatus_2"));
        cm.HideChallengeList();
        Assert.False(cm.panel.activeSelf);
    }

    // The costume manager and its (closed) window over a player holding every part the sets name.
    static CostumeManager Costumes(out CostumeWindow window)
    {
        var player = Player().gameObject;
        var settings = Host.Add<GameSettings>(Make("Settings"), "m_loadingPanel", Make("Loading"), "m_loadingBar", new GameObject().AddComponent<Slider>());
        var windowGo = Make("Window");
        windowGo.SetActive(false);
        window = Host.Add<CostumeWindow>(windowGo, "dropDownCostume", new GameObject().AddComponent<Dropdown>(), "dropDownHairstyle", new GameObject().AddComponent<Dropdown>());
        var cm = Host.Add<CostumeManager>(Make("Costumes"), "player", player, "m_gameSettings", settings, "m_costumeWindow", window);
        Host.Set(window, "m_costumeMgr", cm);
        foreach (var n in cm.GetCostumeDic().Values.SelectMany(c => c.objectNames).Concat(cm.GetHairStyleDic().Values.SelectMany(h => h.objectNames)).Distinct())
            Make(n, player.transform.Find("Body").gameObject);
        return cm;
    }

    static bool Shown(CostumeManager cm, string part) => cm.player.FindDeep(part, true).activeSelf;

    [Fact]
    public void Job29_Costumes()
    {
        var cm = Costumes(out var window);
        Host.Frame();
        Assert.True(Shown(cm, "Shirt"));
        Assert.False(Shown(cm, "SwimSuits"));

        window.gameObject.SetActive(true);
        Assert.Equal("[Watch AD to Unlock] Bikini", window.dropDownCostume.options[4].text);
        window.dropDownCostume.value = 4;
        Assert.Contains("[Ads] show rewardedVideo", Host.Logs);
        Assert.True(cm.IsCostumeOwn(CostumeManager.costumeIdentify.Bikini));
        Assert.Equal(" Bikini", window.dropDownCostume.options[4].text);
        Assert.True(Shown(cm, "SwimSuits"));
        Assert.False(Shown(cm, "Shirt"));
        Assert.Equal(4, cm.GetCurrentEquipCostume());
        window.gameObject.SetActive(false); window.gameObject.SetActive(true); // reopened: a pick still equips once
        Assert.All(new[] { window.dropDownCostume, window.dropDownHairstyle }, d => Assert.Single((System.Collections.IList)Host.Get(d.onValueChanged, "m_listeners")));
    }

    [Fact]
    public void Job30_Settings()
    {
        var bar = new GameObject("Bar").AddComponent<Slider>();
        var seen = new List<(float, bool)>();
        bar.onValueChanged.AddListener(v => seen.Add((v, Host.Logs.Contains("[Scene] loaded main"))));
        var panel = Make("Loading");
        var gs = Host.Add<GameSettings>(Make("Settings"), "m_loadingPanel", panel, "m_loadingBar", bar, "androidGameId", "a1", "iosGameId", "i1");
        var info = Label("Info");
        var sfs = Host.Add<AdvertiseSFS2>(Make("Sfs2"), "textInfo", info);
        Host.Frame();
        Assert.Contains("[Ads] initialize a1", Host.Logs);
        Assert.False(panel.activeSelf);
        Assert.Equal("New version is now on release!", info.text);

        gs.GoToMainWithAds();
        Assert.Contains("[Ads] show video", Host.Logs);
        Assert.True(panel.activeSelf);
        Host.Run(1.5f);
        Assert.Equal((1f, false), seen.Last());
        Assert.Contains("[Scene] loaded main", Host.Logs);

        gs.GameQuit();
        sfs.OpenSFS2();
        gs.SetResolutionMid();
        Assert.Equal(960, Screen.width);
        gs.SetResolutionHigh();
        Assert.Equal(1080, Screen.height);
        Assert.Contains("[Application] quit", Host.Logs);
        Assert.Contains("[Application] open URL " + sfs.urlSFS2, Host.Logs);
    }

    [Fact]
    public void Job31_GameOverAndMusic()
    {
        var player = Player();
        var panel = Make("GameOver");
        var text = Label("GameOverText");
        Host.Add<MyGameManager>(Make("Game"), "m_panelGameOver", panel, "m_textGameOver", text);
        var bgmGo = Make("Bgm");
        var source = bgmGo.AddComponent<AudioSource>();
        var bgm = Host.Add<MyBgmManager>(bgmGo, "field", Clip("field"), "battle", Clip("battle"), "battleBoss", Clip("boss"), "gameOver", Clip("over"));
        Host.Frame();
        Assert.False(panel.activeSelf);
        bgm.PlayField();
        bgm.PlayBattle();
        Assert.Equal("battle", source.clip.name);

        player.Healing(-200f);
        Host.Frame();
        Assert.True(panel.activeSelf);
        Assert.Equal("Game Over", text.text);
        Assert.Equal("over", source.clip.name);
        Assert.Equal(new[] { "[Audio] play field on Bgm", "[Audio] play battle on Bgm", "[Audio] play over on Bgm" },
            Host.Logs.Where(l => l.StartsWith("[Audio] play")));
    }

    // Three warp points and two spawners, with the debug manager over them.
    static DebugManager Debugger(out Spawner[] spawners)
    {
        var points = Enumerable.Range(0, 3).Select(i => { var w = Make("WP" + i); w.transform.position = new Vector3(i * 10, 0, 5); return w; }).ToArray();
        spawners = new[] { 2, 3 }.Select(n => Host.Add<Spawner>(Make("Spawner" + n), "maxSpawnCount", n, "spawnInterval", 1000f)).ToArray();
        var configs = spawners.Select(s => new SpawnConfig { spawner = s }).ToArray();
        return Host.Add<DebugManager>(Make("Debug"), "warpPoints", points, "dropdown", new GameObject().AddComponent<Dropdown>(),
            "spawnConfigs", configs, "m_textSpawnCount", new GameObject().AddComponent<Text>());
    }

    [Fact]
    public void Job32_DebugTools()
    {
        Player();
        var dm = Debugger(out var spawners);
        Host.Frame();
        Assert.Equal(new[] { "WP0", "WP1", "WP2" }, dm.dropdown.options.Select(o => o.text));
        dm.dropdown.value = 2;
        dm.Warp();
        Assert.Equal(new Vector3(20, 0, 5), MyCommon.playerPuppet.position);
        Assert.Equal(new Vector3(20, 0, 5), MyCommon.playerController.position);
        var puppet = MyCommon.GetPlayerPuppetMaster();
        Host.Run(0.2f);
        Assert.Equal(PuppetMaster.Mode.Kinematic, puppet.mode);
        Host.Run(0.6f);
        Assert.Equal(PuppetMaster.Mode.Active, puppet.mode);

        dm.IncreaseSpawnCount();
        Assert.Equal(new[] { 3, 4 }, spawners.Select(s => s.maxSpawnCount));
        Assert.Equal("4", ((Text)Host.Get(dm, "m_textSpawnCount")).text);

        MyDebug.Log("editor only");
        MyDebug.LogWarning(dm.dropdown);
        Assert.DoesNotContain("editor only", Host.Logs);
#if DEBUG
        Assert.Contains(Host.Logs, l => l.StartsWith("Warning: "));
#endif
    }

    [Fact]
    public void ChallengeConditions_DoingDecidesAlone_ClearStays()
    {
        var money = Managers();
        var cm = Challenges();
        Host.Frame();
        var extra = (List<Challenge>)Host.Get(cm, "m_challenges");
        ChallengeConditon Cond(ChallengeConditon.Type t, int need, ChallengeConditon.DoingKind d = 0, PersonIndividualManager.Identify who = 0) =>
            new ChallengeConditon { type = t, needValue = need, doingKind = d, identify = who };
        var car = Cond(ChallengeConditon.Type.Doing, 0, ChallengeConditon.DoingKind.GetInCar);
        var rich = Cond(ChallengeConditon.Type.Money, 1000000);
        extra.Add(new Challenge { challengeId = 9, conditons = new List<ChallengeConditon> { car, rich } });
        extra.Add(new Challenge { challengeId = 10, conditons = new List<ChallengeConditon> { rich, car } });
        extra.Add(new Challenge { challengeId = 11, conditons = new List<ChallengeConditon> { Cond(0, 4, 0, PersonIndividualManager.Identify.StudentPunk) } });
        string All() { cm.ShowChallenge(); return string.Concat(Enumerable.Range(1, 11).Select(i => Status(cm, i) == "Clear" ? "C" : ".")); }
        for (int i = 0; i < 4; i++) { Records.KnockOutStudent(); Records.KnockOutByCar(); }
        money.IncreaseMoney(999);
        Assert.Equal("..........C", All());
        Records.KnockOutGinzi(); Records.KnockOutGenzo(); Records.KnockOutByCar();
        Records.DoneGetInCar(); Records.DoneGetInTrain();
        money.IncreaseMoney(1);
        Assert.Equal("CCCCCCC.C.C", All());
        money.IncreaseMoney(4000);
        Assert.Equal("CCCCCCCCC.C", All());
        money.DecreaseMoney(5000);
        Assert.Equal("CCCCCCCCC.C", All());
    }

    [Fact]
    public void Costumes_OwnedOnce_DefaultsGranted_OnlyChosenShown_LabelsByLanguage()
    {
        Application.systemLanguage = SystemLanguage.Japanese;
        var cm = Costumes(out var window);
        Host.Frame();
        Assert.Equal("0", PlayerPrefs.GetString("SaveData_OwnCostumes"));
        Assert.Equal("0", PlayerPrefs.GetString("SaveData_OwnHairStyles"));
        cm.EquipCostume(CostumeManager.costumeIdentify.Suits);
        cm.EquipHairStyle(CostumeManager.hairStyleIdentify.Long);
        cm.EquipCostume(CostumeManager.costumeIdentify.Suits);
        Assert.Equal("0,5", PlayerPrefs.GetString("SaveData_OwnCostumes"));
        Assert.Equal(2, Host.Logs.Count(l => l == "[Ads] show rewardedVideo"));
        Assert.Equal(new[] { true, true, false, false, true, true, false },
            new[] { "Pants", "SuitsJacket", "Shirt", "UniformSkirt", "HairFrontA", "HairBack_LongWide", "HairBack_Middle" }.Select(p => Shown(cm, p)));
        Assert.Equal(" 学生服", window.dropDownCostume.options[0].text);
        Assert.Equal("[広告を見て解除] ビキニ水着", window.dropDownCostume.options[4].text);
        Assert.Equal(" ロングヘア", window.dropDownHairstyle.options[2].text);

        Host.Reset();
        cm = Costumes(out _);
        Host.Frame();
        Assert.True(Shown(cm, "SuitsJacket"));
        Assert.Equal("5,0", PlayerPrefs.GetString("SaveData_OwnCostumes"));
    }

    [Fact]
    public void SpawnCountFloor_SequenceWarpWraps_BgmNotRestarted()
    {
        Player();
        var dm = Debugger(out var spawners);
        var bgmGo = Make("Bgm");
        var source = bgmGo.AddComponent<AudioSource>();
        var bgm = Host.Add<MyBgmManager>(bgmGo, "field", Clip("field"), "battle", Clip("battle"));
        Host.Frame();
        for (int i = 0; i < 3; i++) dm.DecreaseSpawnCount();
        Assert.Equal(new[] { 0, 0 }, spawners.Select(s => s.maxSpawnCount));
        Assert.Equal("0", ((Text)Host.Get(dm, "m_textSpawnCount")).text);
        var xs = new List<float>();
        for (int i = 0; i < 4; i++) { dm.SequenceWarp(); xs.Add(MyCommon.GetPlayerObject().transform.position.x); }
        Assert.Equal(new[] { 0f, 10f, 20f, 0f }, xs);

        bgm.PlayField(); bgm.PlayField();
        Assert.Single(Host.Logs, l => l.StartsWith("[Audio] play field"));
        source.Stop();
        bgm.PlayField();
        Assert.Equal(2, Host.Logs.Count(l => l.StartsWith("[Audio] play field")));
    }
}
