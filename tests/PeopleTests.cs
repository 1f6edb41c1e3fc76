/*
 * Tests how people behave: moods and speech lines, talking with the player, watching and joining
 * fights, lock-on, spawners and spawn zones, and random mob parts. Person builds each NPC inactive
 * and activates it last, so its components start with every field already set. With active false,
 * the object stays as a template for spawners. Host calls drive input and physics:
 * TriggerEnter/Exit for proximity, Talk for a button click across two frames, Run for timers.
 * Results are read back through PersonIndividualManager flags, TalkingManager text and Spawner
 * lists.
 */
using System.Linq;
using MyAsset;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using P = MyAsset.PersonIndividualManager.Personality;
using G = MyAsset.PersonIndividualManager.Gender;
using Id = MyAsset.PersonIndividualManager.Identify;
using Mg = MyAsset.PersonIndividualManager.MateGroup;
using ST = MyAsset.Spawner.SpawnType;

/// <summary>Jobs 14-20: person state, talking, watching fights, lock-on, spawning, spawn zones, mob parts.</summary>
public class PeopleTests : World
{
    readonly GameObject player, body, btn, panel, menu;
    readonly Collider bodyCol;
    /// <summary>
    /// info holds the talk prompt; talker and said show the player's side of a conversation.
    /// </summary>
    readonly Text info, talker, said;
    readonly TalkingTrigger tt;
    /// <summary>
    /// Spawner levels are chosen by the money score.
    /// </summary>
    readonly MoneyManager money;

    // The scene: hit effects, managers with music, the player (body child 0, puppet child 1) with the talk UI.
    public PeopleTests()
    {
        Make("HitEffect").AddComponent<ParticleSystem>();
        Make("HitEffectHigh").AddComponent<ParticleSystem>();
        var mgr = Make("Managers");
        mgr.AddComponent<AudioSource>();
        money = Host.Add<MoneyManager>(mgr);
        Host.Add<MyBgmManager>(mgr, "field", new AudioClip { name = "field" });
        player = Make("Player", null, "Player");
        // The player stays inactive while components are added and wired, and is activated at the
        // end of the constructor.
        player.SetActive(false);
        // Body is child 0 and carries the Player tag. Tests expect fighting and following targets
        // on the player to resolve to this body.
        body = Make("Body", player, "Player");
        body.AddComponent<Animator>();
        bodyCol = body.AddComponent<Collider>();
        Make("Puppet", player);
        player.AddComponent<AudioSource>();
        Host.Add<MyCommon>(player);
        Host.Add<HealthManager>(player, "isPlayer", true, "health", 100f);
        var ui = Make("UI");
        panel = Make("PanelTalking", ui);
        menu = Make("PanelTalkMenu", ui);
        btn = Make("talkBtn", ui);
        info = ui.AddComponent<Text>();
        talker = Make("Name", panel).AddComponent<Text>();
        said = panel.AddComponent<Text>();
        // TalkingTrigger on the player owns the prompt text, talk button, talk and menu panels,
        // and the name and content texts.
        tt = Host.Add<TalkingTrigger>(player, "textInfo", info, "btnTalk", btn, "panelTalking", panel, "panelTalkMenu", menu,
            "panelShopMenu", Make("PanelShop", ui), "textTalkerName", talker, "textTalkingContent", said);
        player.SetActive(true);
    }

    class Npc
    {
        public GameObject root, body; public Collider col; public PersonIndividualManager pi; public HealthManager hm;
        public GameObject bubble; public Text line;
    }

    // A person (scene object or prefab): body (child 0) with collider and fight encounter, speech bubble, health, profile.
    static Npc Person(string name, P p = P.Normal, G g = G.Male, Id id = Id.StudentNormal, Mg group = Mg.None, bool active = true, string targetTag = "Player")
    {
        var n = new Npc { root = Make(name, null, "PlayerAI") };
        n.root.SetActive(false);
        n.body = Make("Body", n.root, "PlayerAI");
        n.body.AddComponent<Animator>();
        n.col = n.body.AddComponent<Collider>();
        // The excluded tag is the other of Player and PlayerAI, so a person hunting one tag
        // ignores the other.
        Host.Add<FightEncounter>(n.body, "targetTag", targetTag, "excludeTargetTag", targetTag == "Player" ? "PlayerAI" : "Player");
        var talk = Make("Talk", n.root);
        n.bubble = Make("Bubble", talk);
        n.line = Make("Line", n.bubble).AddComponent<Text>();
        // Each person can talk. The message arrays supply the line a DmAI person says.
        Host.Add<TalkingManager>(talk, "canTalking", true, "panelTalking", n.bubble, "textTalkerName", Make("Name", n.bubble).AddComponent<Text>(),
            "textTalkingContent", n.line, "messagesEng", new[] { "Buy now" }, "messagesJpn", new[] { "買って" });
        n.root.AddComponent<AudioSource>();
        n.hm = Host.Add<HealthManager>(n.root, "health", 100f);
        n.pi = Host.Add<PersonIndividualManager>(n.root, "characterName", name, "personality", p, "gender", g, "identify", id, "mateGroup", group);
        // Activating last lets every component wake with its fields in place.
        n.root.SetActive(active);
        return n;
    }

    /// <summary>
    /// Applies 20 straight to the HealthManager; tests expect a 100-health person dead after it.
    /// The frame lets death handling run.
    /// </summary>
    static void Kill(Npc n) { n.hm.ApplyDamage(new object[] { 20f, Vector3.zero }); Host.Frame(); }

    /// <summary>
    /// Presses in one frame and releases in the next, as a button click.
    /// </summary>
    void Talk() { Host.Press("talkBtn"); Host.Frame(); Host.Release("talkBtn"); Host.Frame(); }

    [Fact]
    public void Job14_PersonState()
    {
        var ken = Person("Ken");
        Host.Frame();
        // BeAngry sets the angry state and its speech line. SetFightingTarget(player) is expected
        // to resolve to the player's body.
        ken.pi.BeAngry();
        Assert.True(ken.pi.IsAngry());
        Assert.Equal("I'm angry!", ken.line.text);
        ken.pi.SetFightingTarget(player);
        Assert.Same(body, ken.pi.GetFightingTarget());
        ken.pi.SetFollowing(body);
        Assert.True(ken.pi.IsFollower());
        Kill(ken);
        Assert.Equal("Oh my gosh...", ken.line.text);
        Assert.False(ken.pi.IsAlive());
    }

    [Fact]
    public void Job15_Talking()
    {
        var ken = Person("Ken");
        Host.Frame();
        // Entering the player's trigger shows the prompt with the person's name and the talk
        // button.
        Host.TriggerEnter(player, ken.col);
        Assert.Equal("Talk to Ken\n<Press Talk>", info.text);
        Assert.True(btn.activeSelf);
        // Talking opens the panel and menu, shows both greetings and links Ken to the player.
        Talk();
        Assert.True(panel.activeSelf && menu.activeSelf);
        Assert.Equal(("[ Player ]", "こんにちは Ken"), (talker.text, said.text));
        Assert.Equal("Hi!", ken.line.text);
        Assert.True(ken.pi.IsTalking());
        Assert.Same(player, ken.pi.talkingTarget);
        // FollowMe makes Ken a follower and closes the talk, menu and button. ByeBye then releases
        // the following.
        tt.FollowMe();
        Assert.Equal("Alright!", ken.line.text);
        Assert.True(ken.pi.IsFollower());
        Assert.False(ken.pi.isTalking || menu.activeSelf || btn.activeSelf);
        tt.ByeBye();
        Assert.False(ken.pi.isFollowing);
        // Walking away ends the talk.
        Host.TriggerEnter(player, ken.col);
        Talk();
        Host.TriggerExit(player, ken.col);
        Assert.False(ken.pi.isTalking || menu.activeSelf || btn.activeSelf);
        Assert.Equal("", info.text);
    }

    [Fact]
    public void Job16_WatchingFights()
    {
        var fighter = Person("Fighter");
        var watcher = Person("Watcher");
        // SearchFighting on the watcher's body sees fights inside its trigger.
        var trigger = Make("SearchFightingTrigger", watcher.body);
        Host.Add<SearchFighting>(trigger);
        fighter.root.transform.position = new Vector3(10, 0, 0);
        Host.Frame();
        fighter.pi.BeAngry();
        // An angry fighter entering the trigger makes the watcher record the fighter's body. On
        // the next frame the watcher turns to yaw 90, facing (10,0,0).
        Host.TriggerEnter(trigger, fighter.col);
        Assert.True(watcher.pi.isLookingOtherFighting);
        Assert.Same(fighter.body, watcher.pi.lookingOtherFightingTarget);
        Host.Frame();
        Assert.Equal(90f, watcher.body.transform.eulerAngles.y, 1);
        // 5.1 s after the fighter calms down, the watcher stops watching.
        fighter.pi.BeCalmdown();
        Host.Run(5.1f);
        Assert.False(watcher.pi.isLookingOtherFighting);
    }

    [Fact]
    public void Job17_LockOn()
    {
        var ken = Person("Ken");
        var lockOn = Make("LockOn", body);
        // LockOnController sits on the player's body and turns it toward a target in its trigger.
        Host.Add<LockOnController>(lockOn);
        ken.root.transform.position = new Vector3(0, 0, -10);
        Host.Frame();
        // A target at (0,0,-10) turns the body to yaw 180.
        Host.TriggerEnter(lockOn, ken.col);
        Host.Frame();
        Assert.Equal(180f, body.transform.eulerAngles.y, 1);
        // After exit, moving the target leaves the yaw at 180.
        Host.TriggerExit(lockOn, ken.col);
        ken.root.transform.position = new Vector3(10, 0, 0);
        Host.Frame();
        Assert.Equal(180f, body.transform.eulerAngles.y, 1);
        // A dead target is not followed.
        Host.TriggerEnter(lockOn, ken.col);
        Kill(ken);
        Assert.Equal(180f, body.transform.eulerAngles.y, 1);
    }

    Spawner MakeSpawner(ST type, int max, int need, params GameObject[] prefabs)
    {
        // Two spawn points: the origin and (5,0,0).
        var points = new[] { Make("Point1"), Make("Point2") };
        points[1].transform.position = new Vector3(5, 0, 0);
        // One spawn per second. Level 0 starts at the need score with 2 spawns, level 1 at
        // need+100 with 3. Only Endless spawners take names from the lists, Taro for men and
        // Hanako for women. Spawner_LevelsByMoney shows maxSpawnCount following the reached
        // level's count rather than the max argument.
        return Host.Add<Spawner>(Make("Spawner"), "canSpawn", true, "isRandomName", type == ST.Endless, "spawnType", type,
            "spawnObjects", prefabs, "spawnPoints", points, "spawnInterval", 1f, "maxSpawnCount", max,
            "levels", new[] { new level { needScore = need, spawnCount = 2 }, new level { needScore = need + 100, spawnCount = 3 } },
            "namesMan", new[] { new Name { nameJpn = "Taro" } }, "namesWoman", new[] { new Name { nameJpn = "Hanako" } });
    }

    [Fact]
    public void Job18_Spawning()
    {
        var prefab = Person("Girl", g: G.Female, active: false).root;
        var sp = MakeSpawner(ST.Endless, 1, 0, prefab);
        // After 1.2 s one active spawn exists, named Hanako because the prefab is female.
        Host.Run(1.2f);
        var first = Assert.Single(sp.listSpawns);
        Assert.True(first.activeSelf);
        Assert.Equal("Hanako", first.name);
        // Five more seconds bring the list to two, level 0's count.
        Host.Run(5);
        Assert.Equal(2, sp.listSpawns.Count);
        // A dead spawn leaves listSpawns and is replaced within 1.2 s.
        Kill(new Npc { hm = first.GetComponent<HealthManager>() });
        Assert.Single(sp.listSpawns);
        Host.Run(1.2f);
        Assert.Equal(2, sp.listSpawns.Count);
    }

    [Fact]
    public void Job19_SpawnZones()
    {
        var sp = MakeSpawner(ST.Endless, 1, 0, Person("Boy", active: false).root);
        // The zone, not the spawner, decides when spawning runs.
        sp.canSpawn = false;
        var zone = Make("Zone");
        Host.Add<SpawnTrigger>(zone, "spawners", new[] { sp }, "bgm", new AudioClip { name = "zone" });
        Host.Run(2);
        Assert.Empty(sp.listSpawns);
        // The player's body entering plays the zone music on Managers and lets the spawner work.
        Host.TriggerEnter(zone, bodyCol);
        Assert.Contains("[Audio] play zone on Managers", Host.Logs);
        Host.Run(1.2f);
        Assert.NotEmpty(sp.listSpawns);
        // Leaving stops spawning, deactivates the spawns and returns to field music. Entering
        // again reactivates them.
        Host.TriggerExit(zone, bodyCol);
        Assert.False(sp.canSpawn || sp.listSpawns.Any(o => o.activeSelf));
        Assert.Equal("[Audio] play field on Managers", Host.Logs.Last());
        Host.TriggerEnter(zone, bodyCol);
        Assert.All(sp.listSpawns, o => Assert.True(o.activeSelf));
    }

    [Fact]
    public void Job20_MobParts()
    {
        // Three sets, each with a hat and a bag; only the parts of set 0 are expected to remain
        // active.
        var sets = Enumerable.Range(0, 3).Select(i => new SetupParts { parts = new[] { Make("Hat" + i), Make("Bag" + i) } }).ToArray();
        Host.Add<MobPartsSetupper>(Make("Mob"), "isRandom", true, "setPartses", sets);
        Host.Frame();
        Assert.Equal("Hat0,Bag0", string.Join(",", sets.SelectMany(s => s.parts).Where(p => p.activeSelf).Select(p => p.name)));
    }

    [Fact]
    public void TalkLines_ByLanguagePersonalityGender_AndSilentKinds()
    {
        // systemLanguage picks the language of each line, so the test switches to English midway.
        Application.systemLanguage = SystemLanguage.Japanese;
        var aya = Person("Aya", g: G.Female); var ryu = Person("Ryu", P.Temper); var shy = Person("Shy", P.Cowardice);
        var shop = Person("Shop", P.ShopAI); var dm = Person("Dm", P.DmAI); var zed = Person("Zed", P.Evil, id: Id.Zombie);
        Host.Frame();
        aya.pi.FirstGreeting(); Assert.Equal("あら、どうしたの？", aya.line.text);
        aya.pi.PositiveReply(); Assert.Equal("いいわよ", aya.line.text);
        ryu.pi.FirstGreeting(); Assert.Equal("あ？なんだ？", ryu.line.text);
        dm.pi.FirstGreeting(); Assert.Equal("買って", dm.line.text);
        Application.systemLanguage = SystemLanguage.English;
        ryu.pi.BeAngry(); Assert.Equal("Fuck you!", ryu.line.text);
        shy.pi.BeAngry(); Assert.True(shy.pi.IsScared()); Assert.Equal("You are crazy!", shy.line.text);
        // The shop and zombie bubbles should stay hidden, and the DmAI person keeps its message
        // line.
        dm.pi.PositiveReply(); shop.pi.PositiveReply(); zed.pi.FirstGreeting(); zed.pi.BeAngry(); Kill(zed);
        Assert.False(shop.bubble.activeSelf || zed.bubble.activeSelf);
        Assert.Equal("買って", dm.line.text);
        // After 2.6 s the shown bubbles hide. A person who is already scared shows no bubble on
        // BeAngry.
        Host.Run(2.6f);
        Assert.False(aya.bubble.activeSelf || shy.bubble.activeSelf);
        shy.pi.BeAngry(); Assert.False(shy.bubble.activeSelf);
    }

    [Fact]
    public void TalkTrigger_PromptOnlyForFreeTalkers_AndTalkEnds()
    {
        var ken = Person("Ken"); var mute = Person("Mute"); var dm = Person("Dm", P.DmAI);
        // Mute cannot talk, and the DmAI person's body is given the DmAI tag.
        mute.root.GetComponentInChildren<TalkingManager>().canTalking = false;
        dm.body.tag = "DmAI";
        Host.Frame();
        // Touching mute and then the follower Ken shows no prompt, and talking starts nothing.
        Host.TriggerEnter(player, mute.col);
        ken.pi.SetFollowing(body);
        Host.TriggerEnter(player, ken.col);
        Assert.False(btn.activeSelf);
        Talk(); // the follower is not talked to, nor is the mute one touched before
        Assert.False(ken.pi.isTalking || mute.pi.isTalking || panel.activeSelf);
        // Once released, Ken can be talked to again.
        ken.pi.ReleaseFollowing();
        Host.TriggerEnter(player, ken.col); Talk();
        // The DmAI person leaving does not end Ken's talk; Ken leaving does.
        Host.TriggerExit(player, dm.col);
        Assert.True(ken.pi.isTalking && menu.activeSelf); // a bystander leaving
        Host.TriggerExit(player, ken.col);
        Assert.False(ken.pi.isTalking || menu.activeSelf);
        Host.TriggerEnter(player, ken.col); Talk();
        // Ken's death ends the talk and hides the menu and button.
        Kill(ken);
        Assert.False(ken.pi.isTalking || menu.activeSelf || btn.activeSelf);
    }

    [Fact]
    public void Mates_AndAssisting()
    {
        var mate = Person("Mate", group: Mg.Student); var pal = Person("Pal", group: Mg.Student);
        var bully = Person("Bully", group: Mg.Evil, targetTag: "PlayerAI"); var crony = Person("Crony", group: Mg.Evil);
        var loner = Person("Loner"); var loner2 = Person("Loner2");
        // Adds a SearchFighting trigger on a person's body.
        SearchFighting Eyes(Npc n) => Host.Add<SearchFighting>(Make("SearchFightingTrigger", n.body));
        var eyes = new[] { pal, crony, loner }.Select(Eyes).ToArray();
        Host.Frame();
        // Persons in the same MateGroup are mates. Different groups, two None persons and the
        // one-argument form are not.
        Assert.True(MyCommon.IsMate(pal.pi, mate.pi));
        Assert.False(MyCommon.IsMate(pal.pi, bully.pi) || MyCommon.IsMate(loner.pi, loner2.pi) || MyCommon.IsMate(loner.pi));
        // Following the player is expected to make the loner count as a mate of the Evil-group
        // bully.
        loner.pi.SetFollowing(body);
        Assert.True(MyCommon.IsMate(loner.pi, bully.pi) && loner.pi.IsFollower());
        // Pal sees a group mate fighting the player, joins in, and becomes angry at the player's
        // body.
        mate.pi.SetFightingTarget(player); mate.pi.BeAngry();
        Host.TriggerEnter(eyes[0].gameObject, mate.col);
        Assert.True(pal.pi.IsAngry());
        Assert.Same(body, pal.pi.GetFightingTarget());
        // A follower of the player only watches; a mate attacking the watcher is not helped.
        Host.TriggerEnter(eyes[2].gameObject, mate.col);
        Assert.True(loner.pi.isLookingOtherFighting && !loner.pi.IsAngry());
        // The bully attacks its own group's crony, and the crony neither reacts, watches nor takes
        // a target.
        bully.pi.SetFightingTarget(crony.body); bully.pi.BeAngry();
        Host.TriggerEnter(eyes[1].gameObject, bully.col);
        Assert.False(crony.pi.IsAngry() || crony.pi.isLookingOtherFighting);
        Assert.Null(crony.pi.GetFightingTarget());
    }

    [Fact]
    public void FightEncounter_TagAndSelfRules()
    {
        // A targets the Player tag, E targets PlayerAI, and twin shares E's name.
        var a = Person("A"); var e = Person("E", targetTag: "PlayerAI"); var b = Person("B"); var twin = Person("E");
        var car = Make("Car", null, "PlayerCar"); Make("Seat", car);
        Host.Frame();
        // Rejected targets: A to B (PlayerAI), A to the car (PlayerCar), and E to itself.
        a.pi.SetFightingTarget(b.body); a.pi.SetFightingTarget(car); e.pi.SetFightingTarget(e.body);
        Assert.Null(a.pi.GetFightingTarget()); Assert.Null(e.pi.GetFightingTarget());
        // A child of the player's body resolves to that body, and B's collider object resolves to
        // B's body.
        a.pi.SetFightingTarget(Make("Hand", body));
        Assert.Same(body, a.pi.GetFightingTarget());
        e.pi.SetFightingTarget(b.col.gameObject);
        Assert.Same(b.body, e.pi.GetFightingTarget());
        // 7 applied directly is expected to leave B dying, which E sees through its target.
        b.hm.ApplyDamage(new object[] { 7f, Vector3.zero });
        Assert.True(e.pi.GetIsTargetDying());
        // After the 1.1 s wait B is killed, and E's target is cleared.
        Host.Run(1.1f); Kill(b);
        Assert.Null(e.pi.GetFightingTarget());
        // Touching a person with the same name sets no target; touching the player's body collider
        // does.
        Host.CollisionEnter(e.body, twin.col);
        Assert.Null(e.pi.GetFightingTarget());
        Host.CollisionEnter(a.body, bodyCol);
        Assert.Same(body, a.pi.GetFightingTarget());
    }

    [Fact]
    public void Spawner_LevelsByMoney_OnceAndGroup()
    {
        var sp = MakeSpawner(ST.Endless, 1, 0, Person("Boy", active: false).root);
        var lead = Person("Lead", active: false).root; var member = Person("Member", active: false).root;
        // Group and random spawners need a score of 50, so nothing spawns before money is added.
        var group = MakeSpawner(ST.GroupOnce, 2, 50, lead, member);
        var once = MakeSpawner(ST.RandomOnce, 2, 50, lead, member);
        Host.Run(2);
        Assert.Empty(group.listSpawns);
        // 100 money brings sp to level 1 (need 0+100): max 3, three spawns. The group spawns Lead
        // and then Member, and Member follows Lead's body; the random spawner spawns two that
        // follow no one.
        money.IncreaseMoney(100);
        Host.Run(6);
        Assert.Equal(3, sp.maxSpawnCount);
        Assert.Equal(3, sp.listSpawns.Count);
        Assert.Equal(new[] { "Lead", "Member" }, group.listSpawns.Select(o => o.name));
        var pi = group.listSpawns[1].GetComponent<PersonIndividualManager>();
        Assert.True(pi.isFollowing);
        Assert.Same(group.listSpawns[0].transform.GetChild(0).gameObject, pi.followingTarget);
        Assert.Equal(2, once.listSpawns.Count);
        Assert.False(once.listSpawns[1].GetComponent<PersonIndividualManager>().isFollowing);
    }

    [Fact]
    public void SpawnZone_CarEnters_OthersIgnored_FieldMusicWithoutBgm()
    {
        // A spawner with no prefabs, so only canSpawn and the music are observed.
        var sp = MakeSpawner(ST.Endless, 1, 0);
        var zone = Make("Zone");
        Host.Add<SpawnTrigger>(zone, "spawners", new[] { sp });
        sp.canSpawn = false;
        var ken = Person("Ken");
        var car = Make("Car", null, "PlayerCar");
        var hull = Make("Hull", car).AddComponent<Collider>();
        Host.Frame();
        // A person entering is ignored. A collider under a PlayerCar object enables spawning and,
        // with no bgm set, plays field music.
        Host.TriggerEnter(zone, ken.col);
        Assert.False(sp.canSpawn);
        Host.TriggerEnter(zone, hull);
        Assert.True(sp.canSpawn);
        Assert.Equal("[Audio] play field on Managers", Host.Logs.Last());
        // The car leaving turns spawning off again.
        Host.TriggerExit(zone, hull);
        Assert.False(sp.canSpawn);
    }
}
