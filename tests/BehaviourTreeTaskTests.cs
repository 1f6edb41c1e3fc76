/*
 * Builds people out of game objects carrying health, profile, fight and talk components, hangs
 * behaviour-tree tasks on them, steps frames through Host and checks each task's status and the
 * values it writes out. Person fixes the child layout that the small accessors (AI, Ctrl, Said)
 * reach by index, so changing the order of children there breaks every test. Tests change state
 * between frames, by setting health, swapping tree.tasks or rewriting a shared value, and then
 * check again after the next frame. Statuses compares expected and actual statuses position by
 * position, so its array must follow the task order.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.FinalIK;
using BehaviorDesigner.Runtime.Tasks.PersonIndividual;
using BehaviorDesigner.Runtime.Tasks.SimpleWaypointSystem;
using MyAsset;
using RootMotion.FinalIK;
using SWS;
using Ungamed.Dismember;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Fight = BehaviorDesigner.Runtime.Tasks.Fight;
using Person = BehaviorDesigner.Runtime.Tasks.Person;
using Hm = BehaviorDesigner.Runtime.Tasks.HealthManger;
using Dm = BehaviorDesigner.Runtime.Tasks.Dismember;
using PM = MyAsset.PersonIndividualManager;

/// <summary>Jobs 33-38: the behaviour-tree tasks as the BehaviorTree runs them on a person's objects.</summary>
public class BehaviourTreeTaskTests : World
{
    /// <summary>
    /// Short names keep the long expected-status arrays readable.
    /// </summary>
    const TaskStatus S = TaskStatus.Success, F = TaskStatus.Failure;

    /// <summary>
    /// xUnit creates a new instance of the class for every test, so each test starts with these two
    /// effect objects already present.
    /// </summary>
    public BehaviourTreeTaskTests()
    {
        // The hit effects HealthManager finds by name at its start.
        Host.Add<ParticleSystem>(Make("HitEffect"));
        Host.Add<ParticleSystem>(Make("HitEffectHigh"));
    }

    // A person: root (HealthManager, PersonIndividualManager), child 0 controller (FightEncounter,
    // TalkingManager), child 1 "AI" for the tree, made first so the tree updates before FightEncounter.
    static GameObject Person(string name, params object[] profile)
    {
        // The root carries "PlayerAI", the same string given below as FightEncounter's targetTag.
        var root = Make(name, null, "PlayerAI");
        var ai = Make(name + "AI");
        var ctrl = Make(name + "Ctrl", root);
        // Parenting the AI object after the controller makes the controller child 0 and the AI
        // child 1, the indices that Ctrl and AI read; passing false keeps its local transform.
        ai.transform.SetParent(root.transform, false);
        Host.Add<FightEncounter>(ctrl, "targetTag", "PlayerAI", "excludeTargetTag", "Player");
        var panel = Make("Panel", ctrl);
        // The first Text added becomes the talker name and the second the talking content, which
        // is the one Said reads.
        Host.Add<TalkingManager>(ctrl, "panelTalking", panel, "textTalkerName", Host.Add<Text>(panel), "textTalkingContent", Host.Add<Text>(panel));
        // 90 is the full health that the fight and health tests count down from.
        Host.Add<HealthManager>(root, "health", 90f);
        // characterName always comes first; the caller's profile name/value pairs follow it.
        var fields = new List<object> { "characterName", name };
        fields.AddRange(profile);
        Host.Add<PersonIndividualManager>(root, fields.ToArray());
        return root;
    }

    static GameObject AI(GameObject person) => person.transform.GetChild(1).gameObject;
    static GameObject Ctrl(GameObject person) => person.transform.GetChild(0).gameObject;
    static PersonIndividualManager Pi(GameObject person) => person.GetComponent<PersonIndividualManager>();
    /// <summary>
    /// The panel is the controller's first child, and index 1 picks its second Text, the talking
    /// content.
    /// </summary>
    static string Said(GameObject person) => Ctrl(person).transform.GetChild(0).gameObject.GetComponents<Text>()[1].text;
    /// <summary>
    /// Writes the private field by name, so the value changes without any damage call.
    /// </summary>
    static void SetHealth(GameObject person, float v) => Host.Set(person.GetComponent<HealthManager>(), "m_currentHealth", v);

    /// <summary>
    /// Callers may later replace tree.tasks to run a new list on the same tree.
    /// </summary>
    static BehaviorTree Tree(GameObject go, params Task[] tasks) => Host.Add<BehaviorTree>(go, "tasks", new List<Task>(tasks));

    static void Statuses(TaskStatus[] want, params Task[] tasks)
    {
        // want must hold at least as many entries as tasks; on failure the message gives the task
        // type and its actual status.
        for (int i = 0; i < tasks.Length; i++) Assert.True(want[i] == tasks[i].Status, tasks[i].GetType().Name + " " + tasks[i].Status);
    }

    [Fact]
    public void Job33_FightTasks()
    {
        var alice = Person("Alice");
        var bob = Person("Bob");
        // Bob's root is passed as the target, yet GetTarget is expected to return Bob's controller
        // child.
        var set = new Fight.SetTarget { setTarget = bob }; var get = new Fight.GetTarget(); var alive = new Fight.IsTargetAlive();
        var dying = new Fight.IsTargetDying(); var dead = new Fight.IsTargetDead(); var angry = new Fight.BeAngry(); var normal = new Fight.IsNormal();
        // The tree sits on Alice's AI child, but set.myObject is expected to resolve to her root.
        var tree = Tree(AI(alice), set, get, alive, dying, dead, angry, normal);
        Host.Frame();
        // At full health Bob is alive, neither dying nor dead; BeAngry succeeds, so IsNormal later
        // in the same frame fails.
        Statuses(new[] { S, S, S, F, F, S, F }, set, get, alive, dying, dead, angry, normal);
        Assert.Same(Ctrl(bob), get.returnTarget.Value);
        Assert.Same(alice, set.myObject.Value);
        Assert.Equal("I'm angry!", Said(alice));

        // At 20 of 90 Bob counts as both alive and dying; at 0 he counts as dead and no longer
        // alive.
        SetHealth(bob, 20f);
        Host.Frame();
        Statuses(new[] { S, S, F }, alive, dying, dead);
        SetHealth(bob, 0f);
        Host.Frame();
        Statuses(new[] { F, S }, alive, dead);

        var clear = new Fight.ClearTarget();
        // ClearTarget runs before GetTarget in the new list, so GetTarget fails and returns null,
        // and BeCalmdown makes IsNormal succeed again.
        tree.tasks = new List<Task> { clear, new Fight.BeCalmdown(), get, normal };
        Host.Frame();
        Statuses(new[] { S, S, F, S }, tree.tasks.ToArray());
        Assert.Null(get.returnTarget.Value);
    }

    [Fact]
    public void Job34_TalkAndFollowTasks()
    {
        var player = Make("Player", null, "Player");
        Make("PlayerCtrl", player);
        Make("PlayerPuppet", player);
        Host.Add<MyCommon>(Make("Common"));
        var bob = Person("Bob");
        // The talking state and its target are given as profile fields, not set by any task.
        var alice = Person("Alice", "isTalking", true, "talkingTarget", Ctrl(bob));
        // FollowMe of TalkingTrigger: Alice follows the player's controller.
        Pi(alice).SetFollowing(Ctrl(player));
        var tasks = new Task[] { new Fight.IsTalking(), new Fight.GetTalkingTarget(), new Fight.IsFollowing(), new Fight.GetFollowingTarget(),
            new Person.IsFollower { targetObject = alice }, new Person.IsTalking { targetObject = alice } };
        Tree(AI(alice), tasks);
        Host.Frame();
        // Every task succeeds: the Fight tasks read the tree's own person, and the Person tasks
        // read the targetObject given.
        Statuses(new[] { S, S, S, S, S, S }, tasks);
        Assert.Same(Ctrl(bob), ((Fight.GetTalkingTarget)tasks[1]).returnTarget.Value);
        Assert.Same(Ctrl(player), ((Fight.GetFollowingTarget)tasks[3]).returnTarget.Value);
    }

    [Fact]
    public void Job35_ProfileTasks()
    {
        var dest = Make("Shop");
        var waypoints = new List<GameObject> { Make("W1"), Make("W2") };
        var carl = Person("Carl", "mateGroup", PM.MateGroup.Student);
        // Alice's profile fields are read back by the Get tasks below; purpose FreeEvilWalker and
        // personality Temper are what make the last three tasks fail.
        var alice = Person("Alice", "personality", PM.Personality.Temper, "mateGroup", PM.MateGroup.Evil,
            "m_destination", dest, "m_isDestinationCorrectPosition", true, "m_patrolWaypoints", waypoints, "swsPathName", "Path1",
            "m_arrivalMotion", "Arrive", "m_attackMotion", "Punch", "m_attackInterval", 1.5f,
            "m_purposeBehaviour", PM.PurposeBehaviour.FreeEvilWalker,
            "isLookingOtherFighting", true, "lookingOtherFightingTarget", Ctrl(carl));
        var getDest = new GetDestination(); var patrol = new GetPatrolWaypoint(); var path = new GetSwsPathName(); var arrival = new GetArrivalMotion();
        var attack = new GetAttackMotion(); var interval = new GetAttackInterval(); var other = new GetOtherFightingTarget();
        var tasks = new Task[] { getDest, new Fight.IsCorrectDestination(), patrol, path, arrival, attack, interval,
            new IsFreeEvilWalker(), new IsTemper(), new Fight.BeAngry(), new IsAngry(), new IsNotMate { targetObject = carl }, new IsOtherFighting(), other,
            new IsFreeWalker(), new IsScared(), new IsCowardice() };
        Tree(AI(alice), tasks);
        Host.Frame();
        // IsAngry succeeds only because BeAngry runs earlier in the same list; IsNotMate succeeds
        // because Carl is in another mate group.
        Statuses(new[] { S, S, S, S, S, S, S, S, S, S, S, S, S, S, F, F, F }, tasks);
        ((IsNotMate)tasks[11]).targetObject.Value = alice; Host.Frame(); // a target changed at runtime counts
        Assert.Equal(F, tasks[11].Status);
        // Assert.Equal on object arrays compares element by element, so the order must match the
        // Get tasks listed.
        Assert.Equal(new object[] { dest, waypoints, "Path1", "Arrive", "Punch", 1.5f, Ctrl(carl) },
            new object[] { getDest.returnDestination.Value, patrol.returnPatrolWaypoints.Value, path.returnPathName.Value,
                arrival.returnAnimatorTrigger.Value, attack.returnAnimatorTrigger.Value, interval.returnAttackInterval.Value, other.returnGameObject.Value });
    }

    [Fact]
    public void Job36_HealthTasks()
    {
        var alice = Person("Alice");
        // The dismember health of 100 is separate from HealthManager's 90, and Dm.GetHealth
        // reports it.
        Host.Add<DismemberManager>(alice, "health", 100f);
        // The limb sits under Alice's controller; damaging it is expected to lower the dismember
        // health on the root.
        var limb = Host.Add<GenericDismembering>(Make("Arm", Ctrl(alice)));
        var health = new SharedFloat();
        var tasks = new Task[] { new Hm.IsAlive(), new Hm.IsDying(), new Dm.GetHealth { targetObject = alice, health = health },
            new Dm.IsAlive { targetObject = alice }, new Dm.IsDead { targetObject = alice } };
        Tree(AI(alice), tasks);
        Host.Frame();
        Statuses(new[] { S, F, S, S, F }, tasks);
        Assert.Equal(100f, health.Value);

        // At 20 the HealthManager tasks report alive and dying, while the limb's 100 damage takes
        // dismember health to 0, so Dm.IsDead succeeds and Dm.IsAlive fails.
        SetHealth(alice, 20f);
        limb.Damage(100f, Vector3.zero, true);
        Host.Frame();
        Statuses(new[] { S, S, S, F, S }, tasks);
        Assert.Equal(0f, health.Value);
    }

    [Fact]
    public void Job37_WaypointTasks()
    {
        var pathGo = Make("Path");
        var points = Points(pathGo, 5);
        var path = Host.Add<PathManager>(pathGo, "waypoints", points.ToArray());
        var walker = Make("Walker");
        var move = Host.Add<splineMove>(walker, "pathContainer", path);
        // Index 9 lies past the last of five waypoints and is expected to come back clamped to 4.
        var wp = new GetWaypointOfPath { pathObject = new SharedObject { Value = path }, wpIndex = 9 };
        // With no walkerObject given, ChangeSpeed and PauseMovement act on the splineMove on the
        // tree's own object.
        var tasks = new Task[] { new ChangeSpeed { speed = 2f }, new PauseMovement(), wp };
        Tree(walker, tasks);
        Host.Frame();
        Statuses(new[] { S, S, S }, tasks);
        Assert.Equal(2f, move.speed);
        Assert.True(move.isPaused);
        Assert.Equal(4, wp.wpIndex.Value);
        Assert.Same(points[4].gameObject, wp.waypoint.Value);
    }

    [Fact]
    public void Job38_IKTasks()
    {
        var character = Make("Character");
        var sys = Host.Add<InteractionSystem>(character);
        var door = Host.Add<InteractionObject>(Make("Door"));
        var order = new List<string>();
        var a = Host.Add<IK>(Make("IKA", character));
        var b = Host.Add<IK>(Make("IKB", character));
        // Each solver logs its name after updating, so the list records the order in which the IK
        // components ran.
        a.GetIKSolver().OnPostUpdate = () => order.Add("A");
        b.GetIKSolver().OnPostUpdate = () => order.Add("B");
        var hands = new[] { FullBodyBipedEffector.LeftHand, FullBodyBipedEffector.RightHand };
        var start = new StartInteraction { interactionObject = door.gameObject, effectorTypes = hands };
        // IKExecutionOrder lists B before A, so two frames log B, A, B, A, whatever order the
        // components were added in.
        var tree = Tree(character, new IKExecutionOrder { IKComponents = new[] { b, a } }, start);
        Host.Frames(2);
        Assert.Equal(new[] { "B", "A", "B", "A" }, order);
        Assert.Same(door, sys.GetInteractionObject(FullBodyBipedEffector.RightHand));

        // Swaps in a single task and runs it for one frame on the same tree and interaction
        // system.
        void Run(Task t) { tree.tasks = new List<Task> { t }; Host.Frame(); }
        Run(new PauseInteraction { effectorTypes = hands });
        Assert.True(sys.IsPaused(FullBodyBipedEffector.LeftHand));
        Run(new ResumeInteraction { effectorTypes = hands });
        Assert.False(sys.IsPaused(FullBodyBipedEffector.LeftHand));
        Run(new StopInteraction { effectorTypes = hands });
        Assert.Null(sys.GetInteractionObject(FullBodyBipedEffector.LeftHand));
    }

    [Fact]
    public void ProfileTask_ReadsTheMyObjectGiven()
    {
        var dora = Person("Dora", "personality", PM.Personality.Cowardice);
        // The tree sits on an object without a manager: the task reads the myObject given.
        var task = new IsCowardice();
        // The implicit SharedGameObject conversion wraps Dora, and the private myObject is set by
        // name.
        Host.Set(task, "myObject", (SharedGameObject)dora);
        Tree(Make("Director"), task);
        Host.Frame();
        Assert.Equal(S, task.Status);
    }

    [Fact]
    public void SetTarget_RefusesHerselfAndNothing()
    {
        var bob = Person("Bob");
        var alice = Person("Alice");
        // Herself and nothing are refused; nothing clears the target.
        var self = new Fight.SetTarget { setTarget = Ctrl(alice) };
        Tree(AI(alice), self);
        Host.Frame();
        Assert.Equal(F, self.Status);
        Pi(alice).SetFightingTarget(bob);
        // A null target fails too, and it also clears the target set directly just before.
        self.setTarget.Value = null;
        Host.Frame();
        Assert.Equal(F, self.Status);
        Assert.Null(Pi(alice).GetFightingTarget());
    }

    static List<Transform> Points(GameObject path, int n)
    {
        var points = new List<Transform>();
        // Each point is a child of the path, named after the path plus its index.
        for (int i = 0; i < n; i++) points.Add(Make(path.name + i, path).transform);
        return points;
    }

    [Fact]
    public void GetWaypointOfPath_ClampsIndexOnABezierPath()
    {
        var bezGo = Make("Bez");
        var bezPoints = Points(bezGo, 3);
        var bez = Host.Add<BezierPathManager>(bezGo, "waypoints", bezPoints.ToArray(),
            "bPoints", bezPoints.ConvertAll(t => new BezierPoint { wp = t }));
        // With three points the last index is 2, so 7 is expected to clamp to 2 and pick the third
        // point.
        var bezier = new GetWaypointOfPath { pathObject = new SharedObject { Value = bez }, wpIndex = 7 };
        Tree(Make("Walker"), bezier);
        Host.Frame();
        Assert.Equal(2, bezier.wpIndex.Value);
        Assert.Same(bezPoints[2].gameObject, bezier.waypoint.Value);
    }

    [Fact]
    public void WalkerTasks_PreferSplineMove_ThenNavMove_ElseFail()
    {
        var both = Make("Both");
        var spline = Host.Add<splineMove>(both);
        var navBeside = Host.Add<navMove>(both);
        var navOnly = Make("NavOnly");
        var nav = Host.Add<navMove>(navOnly);
        var none = Make("None");
        // The first two tasks name no walkerObject and act on "Both", where splineMove wins over
        // the navMove beside it; "None" has neither, so its tasks fail.
        var tasks = new Task[] { new ChangeSpeed { speed = 3f }, new PauseMovement(), new ChangeSpeed { walkerObject = navOnly, speed = 7f },
            new PauseMovement { walkerObject = navOnly }, new ChangeSpeed { walkerObject = none }, new PauseMovement { walkerObject = none } };
        Tree(both, tasks);
        Host.Frame();
        Statuses(new[] { S, S, S, S, F, F }, tasks);
        // The navMove beside the splineMove is expected to keep speed 5 and stay unpaused, while
        // the lone navMove gets 7 and is paused.
        Assert.Equal((3f, true, 5f, false, 7f, true), (spline.speed, spline.isPaused, navBeside.speed, navBeside.isPaused, nav.speed, nav.isPaused));
    }

    [Fact]
    public void StartInteraction_WarnsWithoutAnInteractionObject()
    {
        var character = Make("Character");
        Host.Add<InteractionSystem>(character);
        var plain = new StartInteraction { interactionObject = Make("Rock"), effectorTypes = new[] { FullBodyBipedEffector.LeftHand } };
        Tree(character, plain);
        Host.Frame();
        // Host.Logs collects the log lines; the warning names the object that lacks the component.
        Assert.Contains("Warning: No InteractionObject component found on Rock", Host.Logs);
    }
}
