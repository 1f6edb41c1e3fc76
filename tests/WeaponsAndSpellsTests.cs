/*
 * Builds small scenes with the shared test helpers (`Make`, `Host.Add`, `Host.Frame`, `Host.Run`)
 * and checks how weapons are equipped, attack, hit and drop, how shots and spells spawn prefab
 * copies, and when those copies go back to the pool. `Probe` records each prefab copy as it wakes,
 * so a test can find the copies in the order they were made. The constructor clears that record
 * and makes an inactive holder for the prefabs. `Armed`, `Person` and `Caster` build the actors
 * before any test calls run. `At` moves time to a fixed offset from a start the test records, so
 * checks fall just before and just after each timing.
 */
using System.Collections.Generic;
using System.Linq;
using MyAsset;
using Opsive.ThirdPersonController;
using UnityEngine;
using Xunit;

/// <summary>Jobs 11-13: weapons, shooting and spells, with the rules they rest on.</summary>
public class WeaponsAndSpellsTests : World
{
    /// <summary>Notes every copy made of a prefab that carries it (the prefab itself never wakes).</summary>
    sealed class Probe : MonoBehaviour
    {
        /// <summary>
        /// Static, so one list serves every Probe; entries come in wake order, which is why tests
        /// index it, for example `Made[2]` is the bolt after the two charge copies.
        /// </summary>
        internal static readonly List<GameObject> Made = new List<GameObject>();
        void Awake() => Made.Add(gameObject);
    }

    /// <summary>
    /// Holder for every prefab built by `Prefab` and for the smoke prefab.
    /// </summary>
    readonly GameObject m_prefabs;

    public WeaponsAndSpellsTests()
    {
        // `Made` is static and would carry copies over from earlier tests; xUnit builds a new
        // class instance per test, so this runs before each one.
        Probe.Made.Clear();
        // Prefabs sit under an inactive holder, as assets that never run.
        m_prefabs = Make("Prefabs");
        // With the holder inactive, its children's components neither wake nor update, so only
        // copies reach `Probe.Made`.
        m_prefabs.SetActive(false);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// The first child is the mesh that `Weapon` makes, so its active flag tells whether the weapon
    /// is shown.
    /// </summary>
    static bool Shown(AttackBase w) => w.transform.GetChild(0).gameObject.activeSelf;
    /// <summary>
    /// Positions pass through a rotation, so they are compared with a tolerance of 0.001 rather
    /// than for exact equality.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-3f;
    /// <summary>
    /// Runs up to the absolute time `start + t`: with start 0.2, t 1.45 and Time.time 0.7, it runs
    /// 0.95 s. Checks therefore stay tied to one start whatever has already run.
    /// </summary>
    static void At(float start, float t) => Host.Run(start + t - Time.time);

    static AttackBase Weapon(GameObject hand, string name, AttackBase.WeaponName kindName, AttackBase.WeaponKind kind = AttackBase.WeaponKind.OneHand)
    {
        var go = Make(name, hand);
        // Made right after the weapon object, so it is child 0, the child that `Shown` reads.
        Make(name + "Mesh", go);
        go.AddComponent<AudioSource>();
        go.AddComponent<Collider>();
        // Power, sounds and kind are set by field name; the hit and swing clips give the `[Audio]
        // play hit/swing on <name>` log lines.
        return Host.Add<AttackBase>(go, "weaponName", kindName, "weaponKind", kind, "weaponPower", 100, "hitSE", Clip("hit"), "swingSE", Clip("swing"));
    }

    /// <summary>A character with a WeaponManager and an axe, a bat and a throwing knife in its right hand.</summary>
    static (WeaponManager wm, Animator anim, AttackBase axe, AttackBase bat, AttackBase knife) Armed()
    {
        var hero = Make("Hero");
        var anim = hero.AddComponent<Animator>();
        var wm = Host.Add<WeaponManager>(hero);
        var hand = Make("RightHand", hero);
        var axe = Weapon(hand, "Axe", AttackBase.WeaponName.OH_Axe);
        var bat = Weapon(hand, "Bat", AttackBase.WeaponName.OH_Baseballbat);
        // Kept as a ThrowingOne so the equip test can check that this kind is disabled rather than
        // shown.
        var knife = Weapon(hand, "Knife", AttackBase.WeaponName.Other, AttackBase.WeaponKind.ThrowingOne);
        wm.rightHand = hand;
        // Both fields are set before the first frame runs, so the manager has its hand and list
        // before any test call.
        wm.weaponList = new[] { axe, bat, knife };
        Host.Frame();
        return (wm, anim, axe, bat, knife);
    }

    static Rigidbody Breakable(string tag)
    {
        // The tag decides what counts: tags starting with Breakable_ are pushed when hit, Untagged
        // is not.
        var go = Make("Vase", null, tag);
        go.AddComponent<Collider>();
        return go.AddComponent<Rigidbody>();
    }

    /// <summary>The player's body, with its HealthManager (1000).</summary>
    static HealthManager Person()
    {
        var go = Make("Victim", null, "Player");
        go.AddComponent<Collider>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>();
        var fx = Make("HitFx").AddComponent<ParticleSystem>();
        // One particle system serves as both the normal and the high hit effect.
        return Host.Add<HealthManager>(go, "isPlayer", true, "health", 1000f, "m_anim", go.AddComponent<Animator>(), "effectHit", fx, "effectHitHigh", fx);
    }

    GameObject Prefab(string name)
    {
        var go = Make(name, m_prefabs);
        go.AddComponent<Probe>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>();
        // The swing clip is why a spawned copy logs `play swing on <name>(Clone)`.
        Host.Add<AttackBase>(go, "swingSE", Clip("swing"));
        return go;
    }

    (SpellMagicManager mgr, Animator anim, Dictionary<string, GameObject> bones) Caster()
    {
        var hero = Make("Hero");
        // A 90° turn about Y points local forward along world +x, so shots should fly at (speed,
        // 0, 0).
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);
        var anim = hero.AddComponent<Animator>();
        hero.AddComponent<AudioSource>();
        var bones = new Dictionary<string, GameObject>();
        float x = 0;
        foreach (var n in new[] { "RHand", "LHand", "Spine", "Foot", "Muzzle", "EffectPoint", "P0", "P1", "P2" })
        {
            bones[n] = Make(n, hero);
            // Each bone sits one unit further along local z, so the `Near` checks can tell anchors
            // apart.
            bones[n].transform.localPosition = new Vector3(0, 1, x++);
        }
        var mgr = Host.Add<SpellMagicManager>(hero, "rightHand", bones["RHand"], "leftHand", bones["LHand"], "spine", bones["Spine"],
            "footStep", bones["Foot"], "shootPoint", bones["Muzzle"], "m_anim", anim,
            "m_chargeEffectPrefab", Prefab("Charge"), "m_shootablePrefab", Prefab("Bolt"),
            "m_effectStep1", Prefab("Step1"), "m_effectStep2", Prefab("Step2"), "m_effectStep3", Prefab("Step3"),
            "m_effectPoint", bones["EffectPoint"], "m_effectShootPoints", new[] { bones["P0"], bones["P1"], bones["P2"] },
            "m_soundSpell", Clip("spell"), "m_soundStep1", Clip("step1"), "m_soundStep2", Clip("step2"), "m_soundStep3", Clip("step3"));
        Host.Frame();
        return (mgr, anim, bones);
    }

    [Fact]
    public void Job11_Weapons()
    {
        var (wm, anim, axe, bat, _) = Armed();
        axe.Equip();
        Assert.Same(axe, wm.nowEquipWeapon);
        Assert.True(Shown(axe));
        Assert.False(Shown(bat));

        wm.Attack1();
        Assert.True(anim.IsTriggerSet("Attack1"));
        // 0.3 s is past the 0.25 s block after Attack1, so Attack2 is accepted.
        Host.Run(0.3f);
        wm.Attack2();
        Assert.True(anim.IsTriggerSet("Attack2"));

        var vase = Breakable("Breakable_Glass");
        var victim = Person();
        Host.Frame();
        axe.Shoot();
        Assert.Contains("[Audio] play swing on Axe", Host.Logs);
        Host.TriggerEnter(axe.gameObject, vase.GetComponent<Collider>());
        // A hit breakable is pushed to 20 along z; the axe's owner is unrotated, so that is its
        // forward.
        Assert.Equal(20f, vase.velocity.z, 3);
        Assert.Contains("[Audio] play hit on Axe", Host.Logs);
        // 1.05 s is past the one-second gap after the vase hit, so the victim hit counts.
        Host.Run(1.05f);
        Host.TriggerEnter(axe.gameObject, victim.GetComponent<Collider>());
        Assert.Equal(650f, victim.GetCurrentHealth(), 1); // 50 x 0.7 (player) x 10

        wm.Drop();
        Assert.Null(wm.nowEquipWeapon);
        Assert.False(Shown(axe));
        Assert.Contains("Drop!", Host.Logs);
    }

    [Fact]
    public void Equip_ShowsOnlyTheEquippedWeapon_AThrowingOneIsDisabledInstead()
    {
        var (wm, _, axe, bat, knife) = Armed();
        axe.Equip();

        // A weapon outside the list is matched by its name: the list's own one is equipped and shown.
        var loose = Weapon(wm.rightHand, "SpareBat", AttackBase.WeaponName.OH_Baseballbat);
        loose.Equip();
        Assert.Same(bat, wm.nowEquipWeapon);
        Assert.True(Shown(bat));
        Assert.False(Shown(axe));

        // A throwing one becomes the equipped weapon, disabled, and what is shown stays as it was.
        knife.attackEnable = true;
        knife.Equip();
        Assert.Same(knife, wm.nowEquipWeapon);
        Assert.False(knife.attackEnable);
        Assert.True(Shown(bat));
        Assert.False(Shown(knife));

        wm.Drop();
        Assert.False(Shown(bat));
        // With nothing equipped, the second drop logs nothing, so "Drop!" appears once.
        wm.Drop();
        Assert.Single(Host.Logs, l => l == "Drop!");
    }

    [Fact]
    public void Attack_BlocksANewAttackFor025Seconds_AndNeedsAWeapon()
    {
        var (wm, anim, axe, _, _) = Armed();
        // No weapon is equipped, so neither attack sets a trigger.
        wm.Attack1();
        wm.Attack2();
        Assert.False(anim.IsTriggerSet("Attack1"));
        Assert.False(anim.IsTriggerSet("Attack2"));

        axe.Equip();
        wm.Attack2();
        Assert.True(anim.IsTriggerSet("Attack2"));
        // 0.2 s is inside the 0.25 s block, so both calls below are ignored.
        Host.Run(0.2f);
        wm.Attack1();
        wm.Attack2();
        Assert.False(anim.IsTriggerSet("Attack1"));
        anim.ResetTrigger("Attack2");
        // Adds up to 0.26 s after the accepted Attack2, just past the block.
        Host.Run(0.06f);
        wm.Attack1();
        Assert.True(anim.IsTriggerSet("Attack1"));
    }

    [Fact]
    public void Hit_NeedsShoot_BreakableOrPersonWithBody_AtMostOnceASecond()
    {
        var (_, _, axe, _, _) = Armed();
        var glass = Breakable("Breakable_Glass");
        var rock = Breakable("Breakable_Rock");
        var plain = Breakable("Untagged");
        var bare = Make("Stone", null, "Breakable_Rock").AddComponent<Collider>();
        var victim = Person();
        Host.Frame();
        // Before Shoot, the axe cannot hit, so the glass is not pushed.
        Host.TriggerEnter(axe.gameObject, glass.GetComponent<Collider>());
        Assert.Equal(0f, glass.velocity.z);

        axe.Shoot();
        Host.TriggerEnter(axe.gameObject, plain.GetComponent<Collider>());
        // Neither an untagged body nor a tagged collider without a Rigidbody is pushed. Neither
        // starts the one-second gap either, since the fabric hit right after still counts.
        Host.TriggerEnter(axe.gameObject, bare);
        Assert.Equal(0f, plain.velocity.z);
        var fabric = Breakable("Breakable_Fabric");
        Host.TriggerEnter(axe.gameObject, fabric.GetComponent<Collider>());
        Assert.Equal(20f, fabric.velocity.z, 3);

        // Within the second after a hit nothing is hit again.
        Host.TriggerEnter(axe.gameObject, rock.GetComponent<Collider>());
        Host.TriggerEnter(axe.gameObject, victim.GetComponent<Collider>());
        // 0.9 s after the fabric hit is still inside the gap. The 0.15 s below makes 1.05 s, and
        // the rock is then pushed.
        Host.Run(0.9f);
        Host.TriggerEnter(axe.gameObject, glass.GetComponent<Collider>());
        Assert.Equal(0f, rock.velocity.z);
        Assert.Equal(0f, glass.velocity.z);
        Assert.Equal(1000f, victim.GetCurrentHealth());

        Host.Run(0.15f);
        Host.TriggerEnter(axe.gameObject, rock.GetComponent<Collider>());
        Assert.Equal(20f, rock.velocity.z, 3);
    }

    [Fact]
    public void Job12_Shooting()
    {
        var hero = Make("Hero");
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);
        hero.AddComponent<AudioSource>();
        var muzzle = Make("Muzzle", hero);
        muzzle.transform.localPosition = new Vector3(0, 1, 2);
        // With the 90° turn, the muzzle at local (0,1,2) is world (2,1,0), and the bullet should
        // fly at (30,0,0).
        Host.Add<Shooter>(hero, "shootPoint", muzzle, "shootablePrefab", Prefab("Bullet"), "shootSound", Clip("bang"), "shootableSpeed", 30f);
        Host.Frame();

        hero.SendMessage("Shooting");
        var shot = Probe.Made.Single();
        Assert.True(Near(muzzle.transform.position, shot.transform.position));
        Assert.True(Near(new Vector3(30, 0, 0), shot.GetComponent<Rigidbody>().velocity));
        Assert.True(shot.GetComponent<AttackBase>().attackEnable);
        Assert.Contains("[Audio] one shot bang on Hero", Host.Logs);
        Assert.Contains("[Audio] play swing on Bullet(Clone)", Host.Logs);

        Host.Run(3.9f);
        // Unity's overloaded `==` reports a destroyed object as null, so the shot is destroyed
        // between 3.9 s and 4.05 s.
        Assert.True(shot != null);
        Host.Run(0.15f);
        Assert.True(shot == null);
    }

    [Fact]
    public void Job13_Spells()
    {
        var (mgr, anim, bones) = Caster();
        float t0 = Time.time;
        mgr.SpellAttack();
        Assert.True(anim.IsTriggerSet("SpellAttack"));
        Assert.Contains("[Audio] one shot spell on Hero", Host.Logs);
        // Two charge copies, made for the right hand and then the left.
        var charges = Probe.Made.ToList();
        Assert.Same(bones["RHand"].transform, charges[0].transform.parent);
        Assert.Same(bones["LHand"].transform, charges[1].transform.parent);
        Assert.True(Near(bones["LHand"].transform.position, charges[1].transform.position));

        mgr.SpellShooting();
        var bolt = Probe.Made[2];
        Assert.True(Near(bones["Muzzle"].transform.position, bolt.transform.position));
        Assert.True(Near(new Vector3(20, 0, 0), bolt.GetComponent<Rigidbody>().velocity));
        Assert.True(bolt.GetComponent<AttackBase>().attackEnable);

        mgr.Spelling();
        Assert.True(anim.IsTriggerSet("SpellAttack2"));

        At(t0, 1.45f);
        Assert.True(charges.All(c => c.activeSelf));
        At(t0, 1.55f);
        // The copies still exist but are inactive, which tells a return to the pool apart from a
        // destroy.
        Assert.True(charges.All(c => c != null && !c.activeSelf)); // back in the pool
        At(t0, 4.95f);
        Assert.True(bolt.activeSelf);
        At(t0, 5.05f);
        // The bolt lives 5 s from t0: still active at 4.95 s, back in the pool at 5.05 s.
        Assert.False(bolt.activeSelf);
    }

    [Fact]
    public void AutoDestroyer_ReturnsAReusedCopyEachTime()
    {
        // AutoDestroyer counts real time in half seconds: 1.2 s returns at 1.5 s, even paused.
        var smoke = Make("Smoke", m_prefabs);
        Host.Add<AutoDestroyer>(smoke, "time", 1.2f);
        // With timeScale 0, game time stands still while real time runs, so the checks measure
        // from `realtimeSinceStartup` instead of using `At`.
        Time.timeScale = 0;
        for (int use = 0; use < 2; use++)
        {
            float t0 = Time.realtimeSinceStartup;
            // On the second pass the pool may hand back the copy returned in the first pass; the
            // timing must hold for it too.
            var copy = ObjectPool.Instantiate(smoke, Vector3.zero, Quaternion.identity);
            Host.Run(1.45f);
            Assert.True(copy.activeSelf);
            // Runs up to 1.55 s after this pass's real-time start.
            Host.Run(1.55f + t0 - Time.realtimeSinceStartup);
            Assert.True(copy != null && !copy.activeSelf);
        }
    }

    [Fact]
    public void SpellSteps_EffectsAtTheirAnchors_Step3FiresPerPointAfter15Seconds()
    {
        var (mgr, _, bones) = Caster();
        float t0 = Time.time;
        mgr.SpellingStep1();
        mgr.SpellingStep2();
        mgr.SpellingStep3();
        // Copies wake in call order: step 1 at index 0, step 2 at index 1, then the step-3 bolts
        // at 2, 3 and 4.
        var step1 = Probe.Made[0];
        var step2 = Probe.Made[1];
        Assert.Same(bones["Foot"].transform, step1.transform.parent);
        Assert.Same(bones["Spine"].transform, step2.transform.parent);
        Assert.True(Near(bones["Spine"].transform.position, step2.transform.position));
        Assert.Contains("[Audio] one shot step1 on Hero", Host.Logs);
        Assert.Contains("[Audio] one shot step2 on Hero", Host.Logs);

        int Shots() => Host.Logs.Count(l => l == "[Audio] one shot step3 on Hero");
        At(t0, 1.45f);
        Assert.Equal(0, Shots());
        // Step 3's first shot comes between 1.45 s and 1.55 s and lands at P0.
        At(t0, 1.55f);
        Assert.Equal(1, Shots());
        var bolt0 = Probe.Made[2];
        Assert.True(Near(bones["P0"].transform.position, bolt0.transform.position));
        Assert.True(bolt0.GetComponent<AttackBase>().attackEnable);
        At(t0, 1.95f);
        Assert.True(step1.activeSelf && step2.activeSelf);
        // By 1.95 s, one shot has been fired at each of the three points, the last at P2.
        Assert.Equal(3, Shots());
        Assert.True(Near(bones["P2"].transform.position, Probe.Made[4].transform.position));
        At(t0, 2.05f);
        Assert.False(step1.activeSelf || step2.activeSelf);

        // Each step-3 effect goes back 3 s after it was fired.
        At(t0, 4.55f);
        Assert.False(bolt0.activeSelf);
        Assert.True(Probe.Made[3].activeSelf);
        At(t0, 5.0f);
        // Five copies in all, so no further step-3 shots were fired after the three.
        Assert.Equal(5, Probe.Made.Count);
        Assert.True(Probe.Made.All(o => !o.activeSelf));
    }
}
