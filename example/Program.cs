// The start: does the engine's part for a small street scene. It builds the objects the scene holds,
// runs frames, presses the touch controls and delivers the collisions a player would cause, and
// prints what the scripts show.
using System;
using MyAsset;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Creates a GameObject with the given tag; a parent is attached with worldPositionStays false,
    /// so the new object keeps its default local position and rotation relative to that parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Gives each status, prompt and talk line an object with a Text component, whose text Main
    /// reads back and prints.
    /// </summary>
    static Text MakeText(string name, GameObject parent = null) => Make(name, parent).AddComponent<Text>();

    static void Main()
    {
        // Set before any component wakes, so every script that reads the system language sees
        // English from its first frame.
        Application.systemLanguage = SystemLanguage.English;
        // The student's body is put on this layer, and the fist's targetLayers mask is 1 << 9 =
        // 512, which selects that layer alone.
        const int enemyLayer = 9;

        // Managers, HUD and effects.
        var managers = Make("GameManager");
        // Kept inactive while it is assembled, so no Awake runs until every component and field
        // below is in place; it is switched on with the rest of the scene after the build.
        managers.SetActive(false);
        managers.AddComponent<AudioSource>();
        Host.Add<MoneyManager>(managers);
        Host.Add<ChallengeRecordManager>(managers);
        // The arguments after the object come in pairs: a field name of the added component, then
        // the value it gets.
        Host.Add<MyBgmManager>(managers, "field", new AudioClip { name = "field" }, "gameOver", new AudioClip { name = "gameOver" });
        var gameOverPanel = Make("PanelGameOver", managers);
        Host.Add<MyGameManager>(managers, "m_panelGameOver", gameOverPanel, "m_textGameOver", MakeText("TextGameOver", gameOverPanel));
        var challengePanel = Make("PanelChallenge", managers);
        var challengeList = Make("List", challengePanel);
        var listItem = Make("ListItem");
        // The list item is a loose, inactive template handed to ChallengeManager as
        // listItemPrefab; it belongs to no panel.
        listItem.SetActive(false);
        MakeText("Content", listItem);
        MakeText("Status", listItem);
        var challenges = Host.Add<ChallengeManager>(managers, "panel", challengePanel, "list", challengeList, "listItemPrefab", listItem);
        var hudHealth = MakeText("HudHealth", managers);
        // The three HUD texts differ only in the ShowStatus kind, which picks the value each one
        // shows.
        Host.Add<ShowStatus>(hudHealth.gameObject, "m_showKind", ShowStatus.ShowKind.CurrentHealth);
        var hudMoney = MakeText("HudMoney", managers);
        Host.Add<ShowStatus>(hudMoney.gameObject, "m_showKind", ShowStatus.ShowKind.Money);
        var hudKo = MakeText("HudKo", managers);
        Host.Add<ShowStatus>(hudKo.gameObject, "m_showKind", ShowStatus.ShowKind.KoCountAll);
        // The MainCamera tag is what lets Camera.main find this camera.
        Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        Make("HitEffect").AddComponent<ParticleSystem>();
        Make("HitEffectHigh").AddComponent<ParticleSystem>();

        // The player: root, body (child 0) with a fist, puppet (child 1).
        var player = Make("Player", null, "Player");
        // Inactive for the same reason as the managers: the components added below must all exist
        // before Awake.
        player.SetActive(false);
        player.AddComponent<AudioSource>();
        // Body is created before Puppet, which makes it child 0 and Puppet child 1; swapping these
        // calls swaps the indices.
        var playerBody = Make("Body", player, "Player");
        playerBody.AddComponent<Animator>();
        playerBody.AddComponent<Rigidbody>();
        playerBody.AddComponent<Collider>();
        var fist = Make("Fist", playerBody, "Player");
        fist.AddComponent<Collider>();
        fist.AddComponent<AudioSource>();
        // The fist hits for the player, as the "whoes" field is set to the player root, and its
        // mask limits targets to the enemy layer.
        Host.Add<Damager>(fist, "canApplyDamage", true, "kind", MyCommon.HowAttackKind.Fist, "whoes", player, "targetLayers", (LayerMask)(1 << enemyLayer));
        Make("Puppet", player).AddComponent<PuppetMaster>();
        Host.Add<MyCommon>(player);
        Host.Add<HealthManager>(player, "isPlayer", true, "health", 100f, "m_autoHealingValue", 1f);
        // No renderers, but three blood textures.
        Host.Add<BloodDecalManager>(player, "renderers", new Renderer[0], "texBlood", new[] { new Texture(), new Texture(), new Texture() });
        var talkPanel = Make("PanelTalking", managers);
        var talkInfo = MakeText("TextTalkInfo", managers);
        var talkerName = MakeText("TalkerName", talkPanel);
        var talkContent = MakeText("TalkContent", talkPanel);
        // The prompt text and talk button hang under the managers, not under the talk panel, so
        // they can be seen while the panel is hidden.
        Host.Add<TalkingTrigger>(player, "textInfo", talkInfo, "btnTalk", Make("talkBtn", managers), "panelTalking", talkPanel,
            "panelTalkMenu", Make("PanelTalkMenu", managers), "panelShopMenu", Make("PanelShopMenu", managers),
            "textTalkerName", talkerName, "textTalkingContent", talkContent);

        // A student: root (tag PlayerAI), body (child 0) on the enemy layer, speech bubble, damage number.
        var npc = Make("Student", null, "PlayerAI");
        npc.SetActive(false);
        // The student stands at z = 10; the player's body is later moved to z = 9, one unit away.
        npc.transform.position = new Vector3(0, 0, 10);
        npc.AddComponent<AudioSource>();
        var npcBody = Make("Body", npc, "PlayerAI");
        // Only the body is on the enemy layer, so the fist's mask matches the body's collider and
        // not the root.
        npcBody.layer = enemyLayer;
        npcBody.AddComponent<Animator>();
        var npcRigidbody = npcBody.AddComponent<Rigidbody>();
        var npcCollider = npcBody.AddComponent<Collider>();
        // FightEncounter takes Player-tagged objects as targets and leaves out PlayerAI, which is
        // the student's own tag.
        Host.Add<FightEncounter>(npcBody, "targetTag", "Player", "excludeTargetTag", "PlayerAI");
        var damageText = MakeText("DamageNumber", npc);
        Host.Add<DamageUI>(damageText.gameObject);
        var bubble = Make("Bubble", npc);
        var npcName = MakeText("Name", bubble);
        var npcLine = MakeText("Line", bubble);
        Host.Add<TalkingManager>(npc, "canTalking", true, "panelTalking", bubble, "textTalkerName", npcName, "textTalkingContent", npcLine);
        // PersonIndividualManager's Awake looks for HealthManager on this root, which is added on
        // the next line; this works only because the root is inactive until every component is on
        // it.
        Host.Add<PersonIndividualManager>(npc, "characterName", "Ken", "identify", PersonIndividualManager.Identify.StudentNormal,
            "personality", PersonIndividualManager.Personality.Normal, "gender", PersonIndividualManager.Gender.Male);
        // This student gets 100 health and keeps no isPlayer flag; the loop below reads this
        // instance to stop punching.
        var npcHealth = Host.Add<HealthManager>(npc, "health", 100f);

        // The scene is loaded: everything wakes, then the first frame starts it.
        managers.SetActive(true);
        // Objects wake in the order they are activated: managers first, then the player, then the
        // student.
        player.SetActive(true);
        npc.SetActive(true);
        // The first frame runs every Start, after all Awakes have finished.
        Host.Frame();

        Console.WriteLine("== Walking up to Ken ==");
        // The body is the part that moves, one unit short of the student at z = 10.
        playerBody.transform.position = new Vector3(0, 0, 9);
        // The player root receives the trigger for the student's body collider, as if it had
        // walked into it.
        Host.TriggerEnter(player, npcCollider);
        // Line breaks are replaced so the prompt prints on one line.
        Console.WriteLine("Prompt: " + talkInfo.text.Replace("\n", " "));

        Console.WriteLine("== Talk ==");
        // The button is held down through one frame and let go only after that frame.
        Host.Press("talkBtn");
        Host.Frame();
        Host.Release("talkBtn");
        Console.WriteLine("Player " + talkerName.text + ": " + talkContent.text);
        Console.WriteLine("NPC    " + npcName.text + ": " + npcLine.text);

        Console.WriteLine("== Punching Ken ==");
        // The loop ends at the first knockout or after 10 punches, whichever comes first.
        for (int punch = 1; npcHealth.IsAlive() && punch <= 10; punch++)
        {
            // The punch knocks the body back at 8 units a second; the fist's collision reports it.
            npcRigidbody.velocity = new Vector3(0, 0, 8);
            // The collision is reported from the fist, the object that carries the Damager.
            Host.CollisionEnter(fist, npcCollider);
            Host.Frame();
            // The format :0 rounds health to a whole number, so 87.6 prints as 88.
            Console.WriteLine($"Punch {punch}: damage number {damageText.text}, Ken's health {npcHealth.GetCurrentHealth():0}");
            // Lets 1.1 seconds pass before the next punch.
            Host.Run(1.1f);
        }
        Console.WriteLine("Ken knocked out: " + !npcHealth.IsAlive());
        Console.WriteLine("NPC    " + npcName.text + ": " + npcLine.text);

        Console.WriteLine("== HUD ==");
        // One more frame so each ShowStatus writes its current value before the texts are read.
        Host.Frame();
        Console.WriteLine("Health: " + hudHealth.text + "  Money: " + hudMoney.text + "  KOs: " + hudKo.text);

        Console.WriteLine("== Challenges ==");
        // The list is filled, then a frame passes before its rows are read.
        challenges.ShowChallenge();
        Host.Frame();
        // Each row is a child of the list; Content and Status are the child names taken from the
        // template, and -30 left-aligns the content in 30 characters.
        foreach (Transform item in challengeList.transform)
            Console.WriteLine($"{item.Find("Content").GetComponent<Text>().text,-30} {item.Find("Status").GetComponent<Text>().text}");
    }
}
