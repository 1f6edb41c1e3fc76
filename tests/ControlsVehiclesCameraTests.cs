/*
 * Drives input through Host (buttons, joystick, keys, axes and triggers), steps frames or game
 * time, and checks character movement, melee, a car ride, a train, the cameras and the look
 * helpers. Builder methods make the scenes: Mover and Fighter fill pick, drop, fist, props and
 * hand, and Town and Car fill player, body, the UI panels and the car camera, so a test must call
 * its builder before reading those fields. RunUntil advances frames until a condition holds and
 * fails if game time passes a limit, which lets tests measure how long a phase lasts. Many checks
 * compare within a tolerance through Near.
 */
using System;
using System.Linq;
using MyAsset;
using RootMotion.Demos;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;
using static UnityEngine.Host;
using Kind = MyAsset.PropExtend.PropKind;

// Jobs 1-3 (controls) and 21-24 (car, train, camera, look helpers).
public class ControlsVehiclesCameraTests : World
{
    /// <summary>
    /// InRange checks that g lies in [w - tol, w + tol], so 0.02 allows 0.98 to 1.02 for an
    /// expected 1.
    /// </summary>
    static void Near(float w, float g, float tol = 0.02f) => InRange(g, w - tol, w + tol);
    static void Near(Vector3 w, Vector3 g, float tol = 0.02f) => True((w - g).magnitude <= tol, $"{w} vs {g}");
    static AudioClip Clip(string n) => new AudioClip { name = n };
    /// <summary>
    /// The press is held for exactly one frame, so a handler that reads it sees it once.
    /// </summary>
    static void Tap(string b) { Press(b); Frame(); Release(b); }
    /// <summary>
    /// The condition is checked before each frame, so this returns 0 if it already holds; the
    /// result is game time spent, used to time phases.
    /// </summary>
    static float RunUntil(Func<bool> cond, float max)
    {
        float t0 = Time.time;
        while (!cond()) { True(Time.time - t0 < max); Frame(); }
        return Time.time - t0;
    }

    /// <summary>
    /// Set by Mover and Fighter; the tests read them afterwards.
    /// </summary>
    GameObject pick, drop, fist, props; PropRoot hand;

    MyController Mover(GameObject ch, float camYaw = 90)
    {
        // A camera yaw of 90 turns joystick-forward into world +x, which is what the first
        // movement test expects.
        Make("Camera", null, "MainCamera").AddComponent<Camera>().transform.rotation = Quaternion.Euler(30, camYaw, 0);
        ch.AddComponent<Rigidbody>();
        hand = Make("HandR", ch).AddComponent<PropRoot>();
        // The F key set as hitKey is what later moves actionIndex and ActionIndex to 1.
        return Add<MyController>(ch, "propRootRight", hand, "btnPickUpProp", pick = Make("pickUpBtn"), "btnDropProp", drop = Make("dropBtn"), "hitKey", KeyCode.F);
    }

    static PropExtend Weapon(Kind kind) => Add<PropExtend>(Make(kind.ToString()), "propKind", kind, "trailRenderer", Make("Trail").AddComponent<TrailRenderer>());

    /// <summary>
    /// One frame after building lets the components start before the test's first input, which is
    /// why the panels are already shown or hidden.
    /// </summary>
    Animator Fighter()
    {
        var ch = Make("Character"); ch.AddComponent<AudioSource>();
        Mover(ch);
        var anim = Make("Model", ch).AddComponent<Animator>();
        var mgr = Add<PropManager>(ch, "m_propRootRight", hand);
        var melee = ch.AddComponent<CharacterMeleeDemo>();
        Add<SpellMagicManager>(ch, "m_anim", anim, "rightHand", ch, "leftHand", ch, "m_effectPoint", ch, "m_chargeEffectPrefab", Make("Fx"));
        // fist and props are the two melee panels whose visibility shows whether a prop is held.
        Add<MyCharacterAnimationMelee>(ch, "characterController", melee, "m_propMgr", mgr, "m_panelFistMelee", fist = Make("PanelFist"),
            "m_panelPropMelee", props = Make("PanelProp"), "m_btnPickUpProp", pick, "m_btnDropProp", drop, "m_soundSwing", Clip("swing"));
        Frame();
        return anim;
    }

    [Fact]
    public void Job01_TouchMovement()
    {
        var c = Mover(Make("Character"));
        // Stick full forward gives move length 1, running, and a rigidbody velocity of 6.
        Frame(); SetJoystick("Joystick", new Vector2(0, 1)); Frame();
        Near(new Vector3(1, 0, 0), c.state.move); // flat camera forward, running
        Near(new Vector3(0, 0, 6), c.GetComponent<Rigidbody>().velocity); // pushed forward
        // Tapping run toggles to walking (length 0.5); jump and crouch stay held, and F gives
        // action index 1.
        Tap("runBtn"); Press("jumpBtn"); Press("crouchBtn"); SetKey(KeyCode.F, true); Frame();
        True(c.state.jump && c.state.crouch && c.state.actionIndex == 1 && c.state.move.magnitude == 0.5f);
        hand.currentProp = Weapon(Kind.Sword1H); Frame();
        // Jump is expected to clear on the next frame though still held, while crouch stays;
        // holding a prop shows drop and hides pick.
        True(!c.state.jump && c.state.crouch && drop.activeSelf && !pick.activeSelf); // jump once, crouch while held
    }

    [Fact]
    public void JoystickDeadZoneAndWalkRunSpeeds()
    {
        var c = Mover(Make("Character"), 0);
        c.walkByDefault = true; Frame();
        // With camera yaw 0, (0.19, -0.15) gives no move, and (-0.2, 0.1) keeps only the x part,
        // scaled to 0.5 while walking and 1 after run is toggled.
        SetJoystick("Joystick", new Vector2(0.19f, -0.15f)); Frame();
        Equal(Vector3.zero, c.state.move);
        SetJoystick("Joystick", new Vector2(-0.2f, 0.1f)); Frame();
        Near(new Vector3(-0.5f, 0, 0), c.state.move); // walking by default
        Tap("runBtn"); Frame();
        Near(new Vector3(-1, 0, 0), c.state.move);
    }

    [Fact]
    public void Job02_KeyboardMover()
    {
        var p = Add<Player>(Make("Mover")).transform;
        // One second at full horizontal axis turns 60 degrees, and one second at full vertical
        // moves 10 units along that heading.
        SetAxis("Horizontal", 1); Run(1);
        Near(60, p.eulerAngles.y, 0.5f);
        SetAxis("Horizontal", 0); SetAxis("Vertical", 1); Run(1);
        Near(Quaternion.Euler(0, 60, 0) * new Vector3(0, 0, 10), p.position, 0.1f);
    }

    [Fact]
    public void Job03_MeleeControls()
    {
        var a = Fighter();
        True(fist.activeSelf && pick.activeSelf && !props.activeSelf && !drop.activeSelf);
        Tap("punchBtn"); Tap("kickBtn"); Tap("fireBtn2");
        True(new[] { "Push", "Sweep", "SpellAttack" }.All(a.IsTriggerSet));
        Press("guardBtn"); Frame(); True(a.GetBool("GuardFlg"));
        Release("guardBtn"); Frame(); False(a.GetBool("GuardFlg"));
        var sword = Weapon(Kind.Sword1H);
        // The trail is switched off first so the check after the swing shows the swing switched it
        // on.
        hand.currentProp = sword; sword.trailRenderer.enabled = false; Frame();
        True(a.GetBool("IsEquip1H") && props.activeSelf && drop.activeSelf && !fist.activeSelf);
        SetKey(KeyCode.F, true);
        Tap("fireBtnH");
        True(a.IsTriggerSet("SwingSwordAttackH") && sword.trailRenderer.enabled && a.GetInteger("ActionIndex") == 1);
        Run(1.5f);
        False(sword.trailRenderer.enabled);
        Tap("fireBtnV");
        True(a.IsTriggerSet("SwingSwordAttackV"));
        // Two frames pass before the prop is gone and the flags and panels are back to fists.
        Press("dropPropBtn"); Frame(); Frame();
        Null(hand.currentProp); True(!a.GetBool("IsEquip1H") && fist.activeSelf);
        Run(1.5f); False(sword.trailRenderer.enabled); // dropped mid-swing, its trail still goes out
        Tap("fireBtnH"); True(a.IsTriggerSet("SwingAttackH")); // a swing with no prop
    }

    [Fact]
    public void NoAttackDuringAttackStateAndSwingsByPropKind()
    {
        var a = Fighter();
        // Tagging the playing state "Attack" makes the attack buttons set no triggers; GuardFlg is
        // set true first so its clearing can be seen.
        a.stateTags["Slash"] = "Attack"; a.Play("Slash"); a.SetBool("GuardFlg", true);
        foreach (var b in new[] { "punchBtn", "kickBtn", "guardBtn", "fireBtnH", "fireBtn2" }) Tap(b);
        False(new[] { "Push", "Sweep", "SwingAttackH", "SpellAttack" }.Any(a.IsTriggerSet) || a.GetBool("GuardFlg")); // guard up still works
        a.Play("Idle");
        // kind, horizontal swing, grip (hands); all swing vertically with SwingAttackV
        foreach (var (kind, h, grip) in new[] { (Kind.Axe1H, "SwingAttackH", 1), (Kind.Blunt1H, "SwingAttackH", 0), (Kind.Sword2H, "Swing2HAttack", 2) })
        {
            hand.currentProp = Weapon(kind); Frame();
            Equal(grip == 1, a.GetBool("IsEquip1H")); Equal(grip == 2, a.GetBool("IsEquip2H"));
            // Resetting triggers first means each round sees only the triggers from its own two
            // taps.
            foreach (var t in new[] { "SwingAttackH", "Swing2HAttack", "SwingAttackV" }) a.ResetTrigger(t);
            Tap("fireBtnH"); Tap("fireBtnV");
            True(a.IsTriggerSet(h) && a.IsTriggerSet("SwingAttackV") && !a.IsTriggerSet("SwingSwordAttackH"), kind.ToString());
        }
    }

    /// <summary>
    /// Set by Town and Car; body is the controller's collider used for trigger enter and exit.
    /// </summary>
    GameObject player, walkUi, carUi, carCam, getIn;
    Collider body; Text info;

    void Town()
    {
        Add<MyCommon>(Make("Common")); Add<ChallengeRecordManager>(Make("Records"));
        player = Make("Player"); player.AddComponent<AudioSource>();
        // The controller child, not the root, carries the "Player" tag and the collider.
        var ctl = Make("Controller", player, "Player"); body = ctl.AddComponent<Collider>();
        Make("Puppet", player).AddComponent<PuppetMaster>();
        Make("HitEffect").AddComponent<ParticleSystem>(); Make("HitEffectHigh").AddComponent<ParticleSystem>();
        Add<HealthManager>(player, "isPlayer", true, "health", 100f, "m_anim", ctl.AddComponent<Animator>());
    }

    RideVehicleTrigger Car()
    {
        Town();
        // The info text and the get-in button are what the ride trigger shows and hides.
        var ui = Make("_TCKCanvas"); info = Make("TextInfo", ui).AddComponent<Text>();
        getIn = Make("getInBtn", walkUi = Make("PanelWalk", ui)); carUi = Make("PanelVehicle", ui);
        var car = Make("Car"); var hull = Make("Body", car); carCam = Make("CarCamera", car);
        // The trigger stands 5 units along x from the car, where the player is put back on getting
        // off.
        var trigger = Make("RideTrigger", car); trigger.AddComponent<AudioSource>().transform.position = new Vector3(5, 0, 0);
        var ride = Add<RideVehicleTrigger>(trigger, "name", "Taxi", "altHelthMgr", Add<AlternativeHealthManager>(hull), "damager", Add<Damager>(hull),
            "wheelDrive", Add<WheelDrive>(car), "dummyTyre", Make("DummyTyre", car), "m_uiMgr", Add<MyUiManager>(Make("UI"), "m_panelWalk", walkUi, "m_panelVehicle", carUi),
            "m_audioListener", carCam.AddComponent<AudioListener>(), "camera", carCam, "soundEngine", Clip("engine"), "soundDriving", Clip("driving"),
            "m_vehicleBody", hull.AddComponent<Rigidbody>());
        // One frame lets the ride trigger start before the test drives it.
        Frame();
        return ride;
    }

    [Fact]
    public void Job21_Car()
    {
        var ride = Car();
        // Entering with the player's collider shows the prompt with the vehicle name.
        TriggerEnter(ride.gameObject, body);
        True(getIn.activeSelf); Equal("Taxi\n<Press GetIn>", info.text);
        Tap("getInBtn"); Frame();
        True(ride.nowRiding && carCam.activeSelf && ride.wheelDrive.enabled && ride.damager.canApplyDamage && carUi.activeSelf);
        False(player.activeSelf || ride.dummyTyre.activeSelf || walkUi.activeSelf);
        True(ride.transform.root.CompareTag("PlayerCar") && ChallengeRecordManager.instance.IsDoneGetInCar());
        // ApplyDamage on the hull goes to the player's health while riding.
        ride.altHelthMgr.SendMessage("ApplyDamage", new object[] { 2f, Vector3.zero });
        Near(86, player.GetComponent<HealthManager>().GetCurrentHealth()); // 2 x 0.7 x 10, on the player
        Tap("getOffBtn"); Frame();
        // Getting off undoes every change and leaves the player with no parent.
        False(ride.nowRiding || carCam.activeSelf || ride.damager.canApplyDamage || player.transform.parent);
        True(player.activeSelf && walkUi.activeSelf && getIn.activeSelf && ride.transform.root.CompareTag("Untagged"));
    }

    [Fact]
    public void HealingGoesOnAfterACarRide()
    {
        var ride = Car(); var hm = player.GetComponent<HealthManager>();
        // Healing is set by field to 5, so the health rise after the ride can be seen.
        Set(hm, "m_autoHealingValue", 5f);
        TriggerEnter(ride.gameObject, body);
        Tap("getInBtn"); Frame();
        ride.altHelthMgr.SendMessage("ApplyDamage", new object[] { 2f, Vector3.zero });
        Run(2); Near(86, hm.GetCurrentHealth()); // hidden while riding
        Tap("getOffBtn"); Run(2);
        // Two seconds of healing after getting off takes health from 86 to above 90.
        True(hm.GetCurrentHealth() > 90);
    }

    [Fact]
    public void RidePromptSeatSwapsAndCarSound()
    {
        var ride = Car(); var rb = ride.damager.GetComponent<Rigidbody>();
        // Returns the one-shot audio log lines and clears all logs, so each check sees only its
        // own frame.
        string Shot() { var s = string.Join("|", Logs.Where(l => l.Contains("one shot"))); Logs.Clear(); return s; }
        TriggerEnter(ride.gameObject, Make("Stranger", null, "Player").AddComponent<Collider>());
        False(getIn.activeSelf); // only the Player's tree gets the prompt
        // Leaving the trigger clears the prompt text.
        TriggerEnter(ride.gameObject, body); TriggerExit(ride.gameObject, body);
        Equal("", info.text);
        TriggerEnter(ride.gameObject, body);
        // Starting at speed 8 plays the engine sound on the first frame and the driving sound on
        // the next.
        Tap("getInBtn"); rb.velocity = new Vector3(0, 0, 8); Shot();
        Frame(); Equal("[Audio] one shot engine on RideTrigger", Shot()); // engine on starting, then driving
        Frame(); Equal("[Audio] one shot driving on RideTrigger", Shot());
        // Stopping and then moving at 3 plays the engine sound again.
        rb.velocity = Vector3.zero; Frame(); rb.velocity = new Vector3(0, 0, 3); Shot();
        Frame(); Equal("[Audio] one shot engine on RideTrigger", Shot());
        ride.transform.root.position = new Vector3(0, 0, 30); // drives off with the player
        Tap("getOffBtn"); Frame();
        // The trigger moved with the root to (5, 0, 30), where the controller is put on getting
        // off, facing yaw 180.
        Near(new Vector3(5, 0, 30), body.transform.position); Near(180, player.transform.eulerAngles.y, 0.1f);
        True(getIn.activeSelf && info.text != ""); Null(ride.altHelthMgr.healthMgr); // prompt again
    }

    TrainManager Train(float remain)
    {
        Town();
        // Station B lies 400 units along z from A at the origin.
        var a = Make("StationA"); var b = Make("StationB"); b.transform.position = new Vector3(0, 0, 400);
        var train = Make("Train"); train.AddComponent<AudioSource>(); train.AddComponent<Animator>();
        // The train starts at A with A as its destination and waits remain seconds before closing
        // its doors.
        var tm = Add<TrainManager>(train, "m_trainObject", train, "stationFrom", a, "stationTo", b, "destination", a, "remainForDeparture", remain, "maxSpeed", 0.5f);
        Frame();
        return tm;
    }

    [Fact]
    public void Job22_Train()
    {
        var tm = Train(2); var anim = tm.GetComponent<Animator>();
        // Clearing DoorOpen here means the later check sees only the opening at B.
        anim.ResetTrigger("DoorOpen");
        TriggerEnter(tm.gameObject, body);
        // The first wait covers the departure; the second covers the run until it stops.
        RunUntil(() => tm.isRunning, 20); RunUntil(() => !tm.isRunning, 120);
        Near(400, body.transform.position.z, 5); // the passenger rode to B
        // After arriving at B the direction is Back.
        True(anim.IsTriggerSet("DoorClose") && anim.IsTriggerSet("DoorOpen") && tm.direction == TrainManager.Direction.Back);
        True(ChallengeRecordManager.instance.IsDoneGetInTrain());
    }

    [Fact]
    public void TrainWaitBrakingArrivalAndTurnAround()
    {
        var tm = Train(3);
        // With remain 3 the doors close between 3 and 4.1 s after the start.
        InRange(RunUntil(() => tm.GetComponent<Animator>().IsTriggerSet("DoorClose"), 10), 3f, 4.1f);
        Near(5, RunUntil(() => tm.isRunning, 10), 0.05f); // leaves 5 s after the doors close
        TriggerEnter(tm.gameObject, body);
        float slowest = 1;
        // Only speeds past z 300 count, so the slowest one seen is the braking speed near B.
        RunUntil(() => { if (tm.transform.position.z > 300 && tm.isRunning) slowest = Mathf.Min(slowest, tm.currentSpeed); return !tm.isRunning; }, 120);
        InRange(slowest, 0.235f, 0.255f); // braking floor
        InRange(tm.transform.position.z, 395f, 395.3f); // stops on entering 5 units of B
        float z = body.transform.position.z;
        TriggerExit(tm.gameObject, body);
        RunUntil(() => tm.isRunning, 20); RunUntil(() => !tm.isRunning, 120);
        // After the rider leaves, the train goes back and stops near A, within 5 units.
        InRange(tm.transform.position.z, 4.7f, 5f); // turned round, back at A
        Equal(z, body.transform.position.z); // the one who got off stayed
    }

    [Fact]
    public void Job23_Camera()
    {
        var target = Make("Character").transform; target.rotation = Quaternion.Euler(0, 135, 0);
        var cam = Make("Camera", null, "MainCamera"); cam.AddComponent<Camera>(); cam.AddComponent<MyCameraController>();
        var ct = cam.transform; ct.rotation = Quaternion.Euler(20, 10, 0);
        Add<CameraController>(cam, "m_rotateTarget", target.gameObject);
        var label = Add<UIlabelLookAt>(Make("Label")).transform;
        var mini = Add<miniCameraScript>(Make("MiniCamera"), "MiniMapTarget", target).transform;
        mini.position = new Vector3(0, 50, 0); mini.rotation = Quaternion.Euler(80, 0, 0);
        Add<GUIManager>(Make("GUI"), "MiniMapTexture", new RenderTexture { name = "Map" });
        // Stepping a frame after setting the resolution makes the GUI use 1000 by 500.
        Screen.SetResolution(1000, 500, false); Frame();
        // LookForward turns the camera to the target's yaw 135 and keeps its pitch of 20.
        cam.SendMessage("LookForward");
        Near(new Vector3(20, 135, 0), ct.eulerAngles, 0.1f);
        target.position = new Vector3(3, 1, 7); Frame();
        True(label.rotation == ct.rotation);
        // With ajust set, the label keeps the camera's angles except roll, which becomes 180.
        label.GetComponent<UIlabelLookAt>().ajust = true; Frame();
        Near(new Vector3(ct.eulerAngles.x, ct.eulerAngles.y, 180), label.eulerAngles, 0.1f);
        // The mini camera follows the target's x and z at its own height of 50 and takes the
        // target's yaw, keeping its pitch of 80.
        Near(new Vector3(3, 50, 7), mini.position); Near(new Vector3(80, 135, 0), mini.eulerAngles, 0.1f);
        // 3% and 18% of 1000 give 30 and 180; 5% and 28% of 500 give 25 and 140.
        Contains("[Graphics] draw Map at (x:30.00, y:25.00, width:180.00, height:140.00)", Logs); // 3%, 5%, 18%, 28% of the screen
    }

    [Fact]
    public void ScrollAtSliderSpeedLoopsPast112()
    {
        var slider = Make("Slider").AddComponent<Slider>();
        var t = Add<CameraScroll>(Make("Scroll"), "speedSlider", slider).transform;
        t.position = new Vector3(100, 3, -8); t.rotation = Quaternion.Euler(0, 180, 0); // its left is +x
        Frame();
        // At 20 units a second from x 100, it reaches 112 after about 0.6 s and starts again near
        // x 0, so the wait ends once x drops below 100.
        slider.value = 20; RunUntil(() => t.position.x < 100, 1.5f);
        Near(new Vector3(0, 3, -8), t.position, 0.5f); Run(1);
        // One more second at 20 units a second takes it from 0 to 20.
        Near(20, t.position.x, 0.5f);
    }

    [Fact]
    public void Job24_LookHelpers()
    {
        var t = Make("Item").transform;
        Add<HighlightObject>(t.gameObject, "autoHighlight", true, "autoUpDown", true);
        // Half a second in, the highlight scale is expected at (1.1, 1.1, 0); by one second it is
        // back at one.
        Frame(); Run(0.5f);
        Near(new Vector3(1.1f, 1.1f, 0), t.localScale);
        // Up-down motion is expected to have moved it to x -2 after 0.7 s.
        Run(0.2f); Near(-2, t.position.x, 0.05f); // bobbed aside in 0.7 s
        Run(0.3f); Near(Vector3.one, t.localScale);
        var model = Make("Model");
        var skin = Make("Skin", model).AddComponent<SkinnedMeshRenderer>();
        var mesh = skin.sharedMesh = new Mesh { vertices = new[] { new Vector3(1, 2, 3), new Vector3(-4, 5, 6) } };
        Add<UV2Setter>(model); Frame();
        // The original mesh keeps no uv2; the renderer now holds a dynamic copy whose uv2 takes
        // each vertex's x and z.
        True(mesh.uv2.Length == 0 && skin.sharedMesh.isDynamic); // on a copy
        Equal(new[] { new Vector2(1, 3), new Vector2(-4, 6) }, skin.sharedMesh.uv2);
        var deep = Make("Deep", Make("Mid", model)); deep.transform.parent.gameObject.SetActive(false);
        // FindDeep skips inactive objects unless its second argument is true.
        Null(model.FindDeep("Deep")); Same(deep, skin.transform.parent.FindDeep("Deep", true));
        True(model.HasComponent<Transform>() && !model.HasComponent<Rigidbody>());
    }

    [Fact]
    public void TweenLoopsKeepGoing()
    {
        var spin = Make("Spin").transform; var turn = Make("Turn").transform;
        // The spin object turns about z with scaling off; the other turns about y with a rotate
        // time of 1.
        Add<HighlightObject>(spin.gameObject, "isRotate", true, "isScale", false);
        Add<HighlightObject>(turn.gameObject, "isRotateY", true, "autoUpDown", true, "rotateTime", 1f);
        Frame();
        int spins = 0, turns = 0; float z0 = 0, y0 = 0;
        for (int f = 0; f < 300; f++) // 6 s: half turns per rotateTime, over and over
        {
            Frame();
            // A drop of over 170 degrees between frames counts as one wrap of the angle.
            if (spin.localEulerAngles.z < z0 - 170) spins++; if (turn.localEulerAngles.y < y0 - 170) turns++;
            z0 = spin.localEulerAngles.z; y0 = turn.localEulerAngles.y;
            Equal(0, turn.position.x); // no side bob with Y rotation
        }
        // Over the 300 frames the z spin wraps 2 to 3 times and the y turn 5 to 6 times.
        InRange(spins, 2, 3); InRange(turns, 5, 6);
    }
}
