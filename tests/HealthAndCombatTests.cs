/*
 * Tests health, damage, death, KO records, damage numbers, blood decals and impact sounds. Each
 * test builds a small scene in the World host and drives it with SendMessage, simulated collisions
 * and triggers, and timed runs. Tests build on the constructor's scene and call Host.Frame once so
 * components start. They then inject hits: Hit packs the damage payload, and Logged searches the
 * host's log lines for effects and sounds that played. The expected health values fit one rule
 * here: an unguarded hit of v takes 10·v from an NPC and 7·v from the player.
 */
using System.Linq;
using MyAsset;
using RootMotion.Demos;
using UnityEngine;
using UnityEngine.UI;
using Ungamed.Dismember;
using Xunit;
using Kind = MyAsset.MyCommon.HowAttackKind;
using Id = MyAsset.PersonIndividualManager.Identify;

/// <summary>Jobs 4-10: health, death, damage sources, prop hits, damage number, blood decal, impacts.</summary>
public class HealthAndCombatTests : World
{
    readonly GameObject player, panel;
    readonly HealthManager playerHm;
    readonly BloodDecalManager decal;
    readonly Renderer skin;
    readonly Text number;
    /// <summary>
    /// Decal textures in blood-level order. The tests expect tex[0] on the skin at the start and
    /// after the level decays, and tex[1] after three consecutive KOs.
    /// </summary>
    readonly Texture[] tex = { new Texture { name = "Blood0" }, new Texture { name = "Blood1" }, new Texture { name = "Blood2" } };
    readonly ChallengeRecordManager records;

    // The scene: hit effects, camera, records, music, game-over panel, the player and MyCommon.
    public HealthAndCombatTests()
    {
        Make("HitEffect").AddComponent<ParticleSystem>();
        Make("HitEffectHigh").AddComponent<ParticleSystem>();
        // A yaw of 90 degrees gives the camera a rotation other than identity, so Job08 can check
        // that the damage number copies it.
        Make("Main Camera", null, "MainCamera").AddComponent<Camera>().transform.rotation = Quaternion.Euler(0, 90, 0);
        records = Make("Records").AddComponent<ChallengeRecordManager>();
        var bgm = Make("Bgm");
        bgm.AddComponent<AudioSource>();
        Host.Add<MyBgmManager>(bgm, "gameOver", Clip("GameOverBgm"));
        panel = Make("GameOverPanel");
        Host.Add<MyGameManager>(Make("GameManager"), "m_panelGameOver", panel, "m_textGameOver", panel.AddComponent<Text>());

        // Children are added in a fixed order because Controller reads child 0. Adding another
        // child first would change which object every test treats as the attacker and as the owner
        // of the animator.
        player = Make("Player", null, "Player");
        Make("Controller", player).AddComponent<Animator>();
        var puppet = Make("Puppet", player);
        skin = puppet.AddComponent<SkinnedMeshRenderer>();
        // The decal manager sits on the puppet and writes its texture into the skin's material,
        // which Job09 and the blood-level test read back.
        decal = Host.Add<BloodDecalManager>(puppet, "renderers", new[] { skin }, "texBlood", tex);
        var text = Make("Number", player);
        number = text.AddComponent<Text>();
        text.AddComponent<DamageUI>();
        var blood = Make("Blood", player);
        Make("Particles", blood).AddComponent<ParticleSystem>();
        blood.AddComponent<FXCollisionBlood>();
        player.AddComponent<AudioSource>();
        // Player health starts at 100. For example, Hit(5f) in Job04 leaves 65 and shows 35.
        playerHm = Host.Add<HealthManager>(player, "isPlayer", true, "health", 100f);
        Make("Common").AddComponent<MyCommon>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// Builds the ApplyDamage payload: the damage value, then Vector3.one as the hit point (so
    /// effect logs read (1.00, 1.00, 1.00)), then optional extras such as the attack kind and the
    /// attacker. Hit(2f, Kind.Fist, Controller) gives { 2f, (1,1,1), Fist, Controller }.
    /// </summary>
    static object[] Hit(float v, params object[] rest) => new object[] { v, Vector3.one }.Concat(rest).ToArray();
    /// <summary>
    /// Matches a substring against every log line recorded so far. It proves a message appeared at
    /// some point in the test, not that the latest step produced it.
    /// </summary>
    bool Logged(string part) => Host.Logs.Any(l => l.Contains(part));
    GameObject Controller => player.transform.GetChild(0).gameObject;

    // An NPC as a spawned prefab holds it: body (animator, fight encounter), talk UI, health and profile on the root.
    (GameObject root, HealthManager hm, PersonIndividualManager pi) Npc(Id id = Id.Anyone, params object[] health)
    {
        var root = Make("Npc", null, "PlayerAI");
        var body = Make("Body", root);
        body.AddComponent<Animator>();
        Host.Add<FightEncounter>(body, "targetTag", "Player");
        var talk = Make("Talk", root);
        var tp = Make("Panel", talk);
        Host.Add<TalkingManager>(talk, "panelTalking", tp, "textTalkerName", tp.AddComponent<Text>(), "textTalkingContent", tp.AddComponent<Text>());
        root.AddComponent<AudioSource>();
        // Extra field/value pairs are appended after the default health of 100. Tests such as the
        // immunity test rely on a later "health" pair replacing that default.
        var hm = Host.Add<HealthManager>(root, new object[] { "health", 100f }.Concat(health).ToArray());
        var pi = Host.Add<PersonIndividualManager>(root, "identify", id, "characterName", "Taro");
        return (root, hm, pi);
    }

    /// <summary>
    /// Builds a tagged collider whose rigidbody moves at the given velocity. The layer lets
    /// Damager's mask accept it, and the damage expected in Job06 and Job07 scales with this
    /// velocity.
    /// </summary>
    static Collider Part(GameObject parent, string name, string tag, Vector3 velocity, int layer = 0)
    {
        var go = Make(name, parent, tag);
        go.layer = layer;
        go.AddComponent<Rigidbody>().velocity = velocity;
        return go.AddComponent<Collider>();
    }

    [Fact]
    public void Job04_DamageAndHealing()
    {
        // With auto-healing of 10, the NPC is expected to regain 10 after 1.1 s (80 to 90) and to
        // stop at its starting 100 two seconds later.
        var (npc, hm, pi) = Npc(Id.Anyone, "m_autoHealingValue", 10f);
        // One frame lets every component start before any hit arrives.
        Host.Frame();
        // A fist hit of 2 from the player's controller is expected to take 20 and switch to the
        // ApplyDamage state. It should also fire the low hit effect at the hit point and make the
        // controller the NPC's fighting target.
        npc.SendMessage("ApplyDamage", Hit(2f, Kind.Fist, Controller));
        Assert.Equal(80f, hm.GetCurrentHealth());
        Assert.Equal("ApplyDamage", npc.GetComponentInChildren<Animator>().currentState);
        Assert.True(Logged("[Particles] play HitEffect at (1.00, 1.00, 1.00)"));
        Assert.Same(Controller, pi.GetFightingTarget());

        // A player hit with no kind or attacker: 5 takes 35, the damage number shows 35, and the
        // blood child emits 350 particles, ten per point taken.
        player.SendMessage("ApplyDamage", Hit(5f));
        Assert.Equal(65f, playerHm.GetCurrentHealth(), 3);
        Assert.Equal("35", number.text);
        Assert.True(Logged("[Particles] emit 350 from Particles at (1.00, 1.00, 1.00)"));

        Host.Run(1.1f);
        Assert.Equal(90f, hm.GetCurrentHealth());
        Host.Run(2);
        Assert.Equal(100f, hm.GetCurrentHealth());
    }

    [Fact]
    public void Job05_Death()
    {
        var (npc, hm, _) = Npc(Id.Zombie);
        var body = npc.transform.GetChild(0).gameObject;
        body.transform.position = new Vector3(4, 0, 0);
        var ragdoll = Make("Ragdoll", npc);
        // With mainObj and ragdollObj set, death swaps the body for a copy. The test expects a new
        // active "Body" at (4,0,0) and the original deactivated.
        Host.Set(hm, "mainObj", body);
        Host.Set(hm, "ragdollObj", ragdoll);
        Host.Frame();

        // A fist hit of 10 takes 100, exactly the NPC's health. The KO is expected to count for
        // both Zombie and Anyone and to raise the decal's consecutive count.
        npc.SendMessage("ApplyDamage", Hit(10f, Kind.Fist, Controller));
        Host.Frame();
        Assert.False(hm.IsAlive());
        // GameObject.Find returns the copy because Find skips inactive objects such as the
        // original body.
        var copy = GameObject.Find("Body");
        Assert.NotSame(body, copy);
        Assert.Equal(new Vector3(4, 0, 0), copy.transform.position);
        Assert.False(body.activeSelf);
        Assert.Equal(1, records.GetKoCount(ChallengeRecordManager.koCountType.Zombie));
        Assert.Equal(1, records.GetKoCount(ChallengeRecordManager.koCountType.Anyone));
        Assert.Equal(1, decal.consecutiveKoCount);

        // 20 becomes 140 for the player, past its 100 health. The next frame should show the
        // game-over panel, play the game-over music and set IsDie on the controller's animator.
        player.SendMessage("ApplyDamage", Hit(20f));
        Host.Frame();
        Assert.True(panel.activeSelf);
        Assert.Equal("Game Over", panel.GetComponent<Text>().text);
        Assert.True(Logged("[Audio] play GameOverBgm on Bgm"));
        Assert.True(Controller.GetComponent<Animator>().GetBool("IsDie"));
    }

    [Fact]
    public void Job06_DamageSources()
    {
        var (npc, hm, pi) = Npc();
        var fist = Make("Fist");
        fist.AddComponent<AudioSource>();
        // The Damager deals kick damage credited to the player's controller, reacts only to layer
        // 9 and plays "Punch" on a hit.
        Host.Add<Damager>(fist, "canApplyDamage", true, "kind", Kind.Kick, "whoes", Controller, "targetLayers", (LayerMask)(1 << 9), "soundHit", Clip("Punch"));
        var car = Make("Car", null, "PlayerCar");
        // The car's AlternativeHealthManager passes hits on to the player's HealthManager, which
        // is why a door hit lowers player health.
        Host.Add<AlternativeHealthManager>(car, "healthMgr", playerHm);
        Host.Frame();

        // An arm on layer 9 moving at 8 takes 80 from the NPC, leaving 20, and makes the "whoes"
        // controller its target.
        Host.CollisionEnter(fist, Part(npc, "Arm", "PlayerAI", new Vector3(0, 0, 8), 9));
        Assert.Equal(20f, hm.GetCurrentHealth());
        Assert.Same(Controller, pi.GetFightingTarget());
        Assert.True(Logged("[Audio] one shot Punch on Fist"));

        // A door moving at 10 takes 70 from the player, leaving 30.
        Host.CollisionEnter(fist, Part(car, "Door", "PlayerCar", new Vector3(0, 0, 10), 9));
        Assert.Equal(30f, playerHm.GetCurrentHealth(), 3);
    }

    [Fact]
    public void Job07_PropHits()
    {
        var sounds = Make("HitSoundManager");
        sounds.AddComponent<AudioSource>();
        // Every hit on a HumanParts object is expected to play "Thud" through HitSoundManager.
        Host.Add<HitSoundManager>(sounds, "m_tagSounds", new[] { new HitSoundManager.TagSound { tag = "HumanParts", clip = Clip("Thud") } });
        var bat = Make("Bat");
        // PropShootable doubles damage and chooses between its high and low hit clips using
        // velocityHit.
        Host.Add<PropShootable>(bat, "damageMultiplier", 2f, "targetTag", "HumanParts", "velocityHit", 8f, "soundHit", Clip("High"), "soundLowHit", Clip("Low"));
        var (npc, hm, _) = Npc();
        var limbs = npc.AddComponent<DismemberManager>();
        var arm = Part(npc, "Arm", "HumanParts", new Vector3(0, 3, 0));
        arm.gameObject.AddComponent<GenericDismembering>();
        Host.Frame();

        // An arm moving at 3 with multiplier 2 is expected to take 60 from the NPC (100 to 40),
        // leave limb health at 94 and play the low clip.
        Host.CollisionEnter(bat, arm);
        Assert.Equal(40f, hm.GetCurrentHealth());
        Assert.Equal(94f, limbs.health);
        Assert.True(Logged("[Audio] one shot Thud on HitSoundManager"));
        Assert.True(Logged("[Audio] clip Low at"));

        // The second hit comes after a 0.3 s wait, with the arm moving at 5, and is expected to
        // use the high clip.
        arm.attachedRigidbody.velocity = new Vector3(0, 5, 0);
        Host.Run(0.3f);
        Host.CollisionEnter(bat, arm);
        Assert.True(Logged("[Audio] clip High at"));
    }

    [Fact]
    public void Job08_DamageNumber()
    {
        Host.Frame();
        var ui = number.transform;
        // 2 takes 14 from the player, shown as "14".
        player.SendMessage("ApplyDamage", Hit(2f));
        Assert.Equal("14", number.text);
        // One second in, the number is expected half faded, raised about 0.4 and turned to the
        // camera's rotation.
        Host.Run(1);
        Assert.Equal(0.5f, number.color.a, 1);
        Assert.Equal(0.4f, ui.localPosition.y, 1);
        Assert.Equal(Camera.main.transform.rotation, ui.rotation);
        // After 2.1 s in total, the text is cleared and its height is back at 0.
        Host.Run(1.1f);
        Assert.Equal("", number.text);
        Assert.Equal(0f, ui.localPosition.y);
    }

    [Fact]
    public void Job09_BloodDecal()
    {
        Host.Frame();
        Assert.Same(tex[0], skin.material.GetTexture("_DecalTex"));
        // Three KOs move the skin to tex[1] on the next frame. Then 32 seconds with no further KO
        // return it to tex[0].
        for (int i = 0; i < 3; i++) decal.IncreaseConsecutiveKoCount();
        Host.Frame();
        Assert.Same(tex[1], skin.material.GetTexture("_DecalTex"));
        Host.Run(32);
        Assert.Same(tex[0], skin.material.GetTexture("_DecalTex"));
    }

    [Fact]
    public void Job10_Impacts()
    {
        var ground = Make("Ground");
        ground.AddComponent<AudioSource>();
        // FallGround plays its glass clip for Breakable_Glass hits and places a copy of the sand
        // effect.
        Host.Add<FallGround>(ground, "hitSe_Glass", Clip("Glass"), "sandEffect", Make("Sand"));
        var pebble = Make("Pebble");
        Host.Add<EasySound>(pebble, "sound", Clip("Bump"));
        var orb = Make("Orb");
        Host.Add<ShootableMagicHealth>(orb, "health", 0.2f);
        Host.Frame();

        var shard = Part(null, "Shard", "Breakable_Glass", Vector3.down);
        // The shard's position is set so the test can check where the Sand copy appears.
        shard.transform.position = new Vector3(1, 0, 2);
        Host.CollisionEnter(ground, shard);
        Assert.True(Logged("[Audio] one shot Glass on Ground"));
        Assert.Equal(new Vector3(1, 0, 2), GameObject.Find("Sand(Clone)").transform.position);
        // The Sand copy is expected to be gone after 3.1 s.
        Host.Run(3.1f);
        Assert.Null(GameObject.Find("Sand(Clone)"));

        // EasySound plays its clip at a point, logged as "clip Bump at".
        Host.CollisionEnter(pebble, shard);
        Assert.True(Logged("[Audio] clip Bump at"));

        Host.CollisionEnter(orb, shard);
        Host.TriggerEnter(orb, shard);
        Host.Frame();
        // Uses Unity's overloaded == so a destroyed orb compares equal to null. The orb with 0.2
        // health should be destroyed after one frame.
        Assert.True(orb == null);
    }

    [Fact]
    public void Rules_ImmunityGuardAndEffectThresholds()
    {
        // 1000 health keeps the hits below from killing the NPC.
        var (npc, hm, _) = Npc(Id.Anyone, "health", 1000f);
        var anim = player.GetComponentInChildren<Animator>();
        Host.Frame();
        // "play HitEffect at" cannot match the high effect, whose name is followed by "High", so
        // the two counters stay separate.
        int High() => Host.Logs.Count(l => l.Contains("play HitEffectHigh"));
        int Low() => Host.Logs.Count(l => l.Contains("play HitEffect at"));

        // Two fist hits of 10 arrive back to back, but only the first counts (1000 to 900). Its
        // 100 damage plays the high effect.
        npc.SendMessage("ApplyDamage", Hit(10f, Kind.Fist));
        npc.SendMessage("ApplyDamage", Hit(10f, Kind.Fist));
        Assert.Equal(900f, hm.GetCurrentHealth());
        Assert.Equal((1, 0), (High(), Low()));
        // After 1.1 s the NPC can be hit again: 0.1 takes 1 (900 to 899) and plays no effect.
        Host.Run(1.1f);
        npc.SendMessage("ApplyDamage", Hit(0.1f, Kind.Fist));
        Assert.Equal(899f, hm.GetCurrentHealth(), 3);
        Assert.Equal((1, 0), (High(), Low()));

        // A player hit of 14 takes 98, leaving 2, and plays the low effect.
        player.SendMessage("ApplyDamage", Hit(14f));
        Assert.Equal(2f, playerHm.GetCurrentHealth(), 3);
        Assert.Equal((1, 1), (High(), Low()));
        Host.Run(1.1f);
        // Healing of 500 is expected to stop at 100.
        playerHm.Healing(500f);
        Assert.Equal(100f, playerHm.GetCurrentHealth());

        // With the current state tagged "Guard", a hit of 20 takes 42 instead of 140. The Guard
        // state stays, and no effect plays.
        anim.stateTags["Guard"] = "Guard";
        anim.Play("Guard");
        player.SendMessage("ApplyDamage", Hit(20f));
        Assert.Equal(58f, playerHm.GetCurrentHealth(), 3);
        Assert.Equal("Guard", anim.currentState);
        Assert.Equal((1, 1), (High(), Low()));
    }

    [Fact]
    public void Rules_DyingThreshold()
    {
        // 90 health. A fist hit of 6 takes 60, leaving 30: not dying. After the 1.1 s wait, 0.1
        // takes 1, leaving 29: dying but still alive.
        var (npc, hm, _) = Npc(Id.Anyone, "health", 90f);
        Host.Frame();
        npc.SendMessage("ApplyDamage", Hit(6f, Kind.Fist));
        Assert.False(hm.IsDying());
        Host.Run(1.1f);
        npc.SendMessage("ApplyDamage", Hit(0.1f, Kind.Fist));
        Assert.True(hm.IsDying());
        Assert.True(hm.IsAlive());
    }

    [Fact]
    public void Rules_KoAttribution()
    {
        var ids = new[] { Id.Zombie, Id.Goblin, Id.Mutant, Id.StudentNormal, Id.StudentEvil, Id.StudentPunk, Id.Ginji, Id.Genzo, Id.Anyone };
        var kinds = new[] { Kind.Bat, Kind.Bat, Kind.Bat, Kind.Bat, Kind.Bat, Kind.Bat, Kind.Bat, Kind.Car, Kind.Train, Kind.NonPlayer };
        // Ten NPCs, the nine ids plus a second Zombie, each take 10 with kind kinds[i]. npcs[0]
        // has a PuppetMaster that is expected dead afterwards.
        var npcs = ids.Append(Id.Zombie).Select(id => Npc(id).root).ToArray();
        var puppet = npcs[0].AddComponent<RootMotion.Dynamics.PuppetMaster>();
        // This Zombie, at 1000 health, is struck by the AttackBase weapon's trigger after Shoot
        // and is expected at 500.
        var armed = Npc(Id.Zombie, "health", 1000f);
        var weapon = Make("Axe");
        weapon.AddComponent<AudioSource>();
        weapon.AddComponent<Collider>();
        var axe = Host.Add<AttackBase>(weapon);
        Host.Frame();
        for (int i = 0; i < npcs.Length; i++) npcs[i].SendMessage("ApplyDamage", Hit(10f, kinds[i]));
        axe.Shoot();
        Host.TriggerEnter(weapon, Part(armed.root, "Leg", "PlayerAI", Vector3.zero));
        Host.Frame();

        int Ko(ChallengeRecordManager.koCountType t) => records.GetKoCount(t);
        // Expected counts: one each for Zombie, Goblin, Mutant, Ginji and Genzo, four for Student
        // and nine for Anyone out of ten hits. Car and Train each count one, and the consecutive
        // count of 7 equals the number of Bat hits.
        Assert.Equal(new[] { 1, 1, 1, 4, 1, 1, 9 }, new[] { Ko(ChallengeRecordManager.koCountType.Zombie), Ko(ChallengeRecordManager.koCountType.Goblin),
            Ko(ChallengeRecordManager.koCountType.Mutant), Ko(ChallengeRecordManager.koCountType.Student), Ko(ChallengeRecordManager.koCountType.Ginji),
            Ko(ChallengeRecordManager.koCountType.Genzo), Ko(ChallengeRecordManager.koCountType.Anyone) });
        Assert.Equal(1, records.GetKoCountPerKind(ChallengeRecordManager.howKoType.Car));
        Assert.Equal(1, records.GetKoCountPerKind(ChallengeRecordManager.howKoType.Train));
        Assert.Equal(7, decal.consecutiveKoCount);
        Assert.False(puppet.isAlive);
        Assert.Equal(500f, armed.hm.GetCurrentHealth());
    }

    [Fact]
    public void Rules_BloodLevelStepsAndCap()
    {
        Host.Frame();
        // Two KOs leave level 0; seven more, nine in all, reach level 2.
        decal.IncreaseConsecutiveKoCount();
        decal.IncreaseConsecutiveKoCount();
        Assert.Equal(0, decal.bloodLevel);
        for (int i = 0; i < 7; i++) decal.IncreaseConsecutiveKoCount();
        Assert.Equal(2, decal.bloodLevel);
        // One more KO comes at 20 s. Level 2 still holds 29 s after it and is 1 at 32 s, so a
        // level drops between 29 and 32 s after the latest KO.
        Host.Run(20);
        decal.IncreaseConsecutiveKoCount();
        Host.Run(29);
        Assert.Equal(2, decal.bloodLevel);
        Host.Run(3);
        Assert.Equal(1, decal.bloodLevel);
        // Another 60 s and a frame bring the level to 0 and the skin back to the base texture.
        Host.Run(60);
        Host.Frame();
        Assert.Equal(0, decal.bloodLevel);
        Assert.Same(tex[0], skin.material.GetTexture("_DecalTex"));
    }

    [Fact]
    public void Rules_FallGroundCooldownAndTags()
    {
        var ground = Make("Ground");
        ground.AddComponent<AudioSource>();
        // Only HumanParts has its own clip; the clip list supplies "Crack" for the Breakable_Wood
        // crate.
        Host.Add<FallGround>(ground, "hitSe_HumanParts", Clip("Flesh"), "hitSeList", new[] { Clip("Crack") }, "sandEffect", Make("Sand"));
        Host.Frame();
        int Sounds() => Host.Logs.Count(l => l.Contains("one shot"));

        // An untagged rock plays nothing.
        Host.CollisionEnter(ground, Part(null, "Rock", "Untagged", Vector3.down));
        Assert.Equal(0, Sounds());
        var head = Part(null, "Head", "HumanParts", Vector3.down);
        // Two head hits 1.9 s apart give one sound, so the ground has a cooldown.
        Host.CollisionEnter(ground, head);
        Host.Run(1.9f);
        Host.CollisionEnter(ground, head);
        Assert.Equal(1, Sounds());
        // 2.1 s after the head hit, the crate is heard. The final assertion fixes the order of the
        // two one-shot logs.
        Host.Run(0.2f);
        Host.CollisionEnter(ground, Part(null, "Crate", "Breakable_Wood", Vector3.down));
        Assert.Equal(new[] { "[Audio] one shot Flesh on Ground", "[Audio] one shot Crack on Ground" }, Host.Logs.Where(l => l.Contains("one shot")));
    }
}
