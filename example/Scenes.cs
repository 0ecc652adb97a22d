/*
 * The example host's scenes, built in code with the objects and the wiring that the scripts look
 * up, as the engine would load them from scene files. The play area moves north with the rig
 * (camera and edges); enemies wait in the world and leave through the bottom edge. Only objects
 * with a Rigidbody (player, its bullets, spawners, the bottom edge) meet those without one.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The rig, the player and the ground's AutoMove share this speed, so the player keeps its
    /// place in the moving play area unless it moves on its own.
    /// </summary>
    public const float RigSpeed = 10;

    public static void Menu()
    {
        // Only the menu builds the GameManager. A later load destroys every root not marked to be
        // kept, so a stage sees this one only if it was kept.
        GameManager manager = Prefabs.Make("GameManager", null).AddComponent<GameManager>();
        manager.Durability = 100;
        manager.Fuel = 120;
        manager.SkillCnt = new int[2] { 3, 3 };

        UiManager ui = Canvas();
        Transform canvas = ui.transform;
        // Each button is a plain object named after a UiManager method, which is what the host's
        // click command looks up.
        foreach (string name in new[] { "ButtonPlay", "ButtonGuide", "ButtonRank", "ButtonClose", "ButtonExit" })
        {
            Prefabs.Make(name, canvas);
        }
        // Pages start inactive, and so do their children.
        ui.PlayPage = Page(canvas, "PlayPage");
        Prefabs.Make("ButtonStart", ui.PlayPage.transform);
        ui.GuidePage = Page(canvas, "GuidePage");
        ui.GuideText = Label(ui.GuidePage.transform, "GuideText");
        ui.GuideCntText = Label(ui.GuidePage.transform, "GuideCntText");
        Prefabs.Make("ButtonLeftArrow", ui.GuidePage.transform);
        Prefabs.Make("ButtonRightArrow", ui.GuidePage.transform);
        ui.RankPage = Page(canvas, "RankPage");
        // These writes need UiManager's RankName, RankScore and ClearTime arrays to exist with at
        // least three slots as soon as the component is added.
        for (int i = 0; i < 3; i++)
        {
            ui.RankName[i] = Label(ui.RankPage.transform, "RankName" + (i + 1));
            ui.RankScore[i] = Label(ui.RankPage.transform, "RankScore" + (i + 1));
            ui.ClearTime[i] = Label(ui.RankPage.transform, "ClearTime" + (i + 1));
        }

        GameObject sample = Prefabs.Make("DropdownSample", null);
        DropdownSample dropdowns = sample.AddComponent<DropdownSample>();
        // Serialize looks up DropdownSample's private fields by these exact names. A name that
        // does not match gives a null field and throws.
        Serialize(dropdowns, "text", Prefabs.Make("SampleLabel", sample.transform).AddComponent<TextMeshProUGUI>());
        Serialize(dropdowns, "dropdownWithoutPlaceholder", Prefabs.Make("DropdownWithoutPlaceholder", sample.transform).AddComponent<TMP_Dropdown>());
        TMP_Dropdown placeholder = Prefabs.Make("DropdownWithPlaceholder", sample.transform).AddComponent<TMP_Dropdown>();
        // This dropdown starts at -1 rather than at its first option.
        placeholder.value = -1;
        Serialize(dropdowns, "dropdownWithPlaceholder", placeholder);
    }

    public static void Stage(int stage)
    {
        UiManager ui = Canvas();
        Transform canvas = ui.transform;
        ui.Stage = Label(canvas, "Stage");
        ui.Score = Label(canvas, "Score");
        ui.Timer = Label(canvas, "Timer");
        ui.Laser = Label(canvas, "Laser");
        ui.Durability = Fill(canvas, "Durability");
        ui.Fuel = Fill(canvas, "Fuel");
        string[] skills = { "Bomb", "Repair" };
        // Index 0 is Bomb and 1 is Repair, the same order as the two entries of
        // GameManager.SkillCnt.
        for (int i = 0; i < 2; i++)
        {
            ui.SkillIcon[i] = Fill(canvas, skills[i] + "Icon");
            ui.SkillCnt[i] = Label(canvas, skills[i] + "Cnt");
            ui.SkillCool[i] = Label(canvas, skills[i] + "Cool");
        }
        ui.BossHp = Page(canvas, "BossHp");
        ui.i_BossHp = Fill(ui.BossHp.transform, "i_BossHp");
        ui.StageClearPage = Page(canvas, "StageClearPage");
        ui.StageClearPageContents = Label(ui.StageClearPage.transform, "StageClearContents");
        // The stage clear button is an object named ButtonStart, so "click ButtonStart" works only
        // once its page is active.
        ui.StageClearButton = Page(ui.StageClearPage.transform, "ButtonStart");
        ui.GameOverPage = Page(canvas, "GameOverPage");
        ui.GameOverPageContents = Label(ui.GameOverPage.transform, "GameOverContents");
        ui.GameOverButton = Page(ui.GameOverPage.transform, "ButtonMenu");
        Label(canvas, "Mes").gameObject.AddComponent<Mes>();

        GameObject music = Prefabs.Make("Music", null);
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<BGMplayer>();
        GameObject ground = Prefabs.Make("Ground", null, new Vector3(0, -5, 0));
        ground.AddComponent<Ground>();
        // The ground gets a southward AutoMove that starts disabled, so it stays still until
        // something enables it.
        Move(ground, AutoMove.dir.s, RigSpeed).enabled = false;

        GameObject rig = Prefabs.Make("Rig", null);
        Move(rig, AutoMove.dir.n, RigSpeed);
        // The camera rides the rig 50 up and 10 back, pitched 60 degrees down toward the play
        // area.
        Transform camera = Prefabs.Make("Main Camera", rig.transform, new Vector3(0, 50, -10)).transform;
        camera.localEulerAngles = new Vector3(60, 0, 0);
        // In rig space the top edge lies at z 60 and the bottom at z -10. The sides at x ±40 span
        // z -15 to 65. Only the bottom edge has a Rigidbody, so it alone meets enemies, which have
        // none.
        Edge(rig, "BlockLineZ", new Vector3(0, 0, 60), new Vector3(200, 2, 1), false);
        Edge(rig, "BlockLineZ", new Vector3(0, 0, -10), new Vector3(200, 2, 1), true);
        Edge(rig, "BlockLineX", new Vector3(-40, 0, 25), new Vector3(1, 2, 80), false);
        Edge(rig, "BlockLineX", new Vector3(40, 0, 25), new Vector3(1, 2, 80), false);

        GameObject ship = Prefabs.Make("Player", null);
        ship.tag = "Player";
        Player player = ship.AddComponent<Player>();
        player.speed = 20;
        // Speed 20 is the player's own setting. The northward AutoMove at RigSpeed is added on top
        // of whatever Player does with it.
        Move(ship, AutoMove.dir.n, RigSpeed);
        Prefabs.Make("Model", ship.transform).AddComponent<MeshRenderer>().material = new Material();
        player.shield = Page(ship.transform, "Shield");
        player.hitoutline = Page(ship.transform, "HitOutline");
        player.Bulletpos = Prefabs.Make("Bulletpos", ship.transform).transform;
        player.Cameraa = camera;
        Prefabs.AddBox(ship, 4, true);

        // A spawner's box is 2 wide and the top edge is 1 deep, so they meet once their z gap is
        // under 1.5. For this spawner at z 70, the rig must pass z 8.5, about 0.85 s or 43 frames
        // at 10 a second.
        Spawn(Spawner.EnemyType.Enemy, 1, new Vector3(-20, 0, 70), 1, 60);
        Spawn(Spawner.EnemyType.Enemy, 2, new Vector3(-15, 0, 110), 1, 90);
        Spawn(Spawner.EnemyType.Enemy, 3, new Vector3(0, 0, 150), 0, 80);
        Spawn(Spawner.EnemyType.Enemy, 4, new Vector3(20, 0, 190), 2, 100);
        // The meteor spawner is turned 180 degrees about Y, so its forward points south.
        Spawn(Spawner.EnemyType.Meteor, 0, new Vector3(10, 0, 100), 2, 70).localEulerAngles = new Vector3(0, 180, 0);
        // The boss spawner gets the stage number as its cnt and sits at z 300, which the top edge
        // reaches after about 23.9 s of rig travel.
        Spawn(Spawner.EnemyType.Boss, stage, new Vector3(0, 0, 300), 0, 0);
    }

    // The results scene that ButtonStart loads after Stage2.
    public static void Results()
    {
        UiManager ui = Canvas();
        ui.LastContents = Label(ui.transform, "LastContents");
        // The results text stays hidden until something activates it.
        ui.LastContents.gameObject.SetActive(false);
        ui.nameInput = Page(ui.transform, "NameInput").AddComponent<InputField>();
        // Here the button that StageClearButton refers to is named ButtonMenu, not ButtonStart as
        // in the stages.
        ui.StageClearButton = Page(ui.transform, "ButtonMenu");
    }

    static UiManager Canvas()
    {
        GameObject canvas = Prefabs.Make("Canvas", null);
        canvas.AddComponent<RectTransform>();
        return canvas.AddComponent<UiManager>();
    }

    static GameObject Page(Transform parent, string name)
    {
        GameObject page = Prefabs.Make(name, parent);
        page.SetActive(false);
        return page;
    }

    static Text Label(Transform parent, string name) => Prefabs.Make(name, parent).AddComponent<Text>();

    static Image Fill(Transform parent, string name) => Prefabs.Make(name, parent).AddComponent<Image>();

    static AutoMove Move(GameObject go, AutoMove.dir type, float speed)
    {
        AutoMove move = go.AddComponent<AutoMove>();
        move.type = type;
        move.speed = speed;
        return move;
    }

    static void Edge(GameObject rig, string tag, Vector3 localPosition, Vector3 size, bool body)
    {
        GameObject edge = Prefabs.Make(tag, rig.transform, localPosition);
        edge.tag = tag;
        // The given size replaces the size x 2 x size box that AddBox sets.
        Prefabs.AddBox(edge, 1, body).size = size;
    }

    static Transform Spawn(Spawner.EnemyType type, int cnt, Vector3 position, int line, int distance)
    {
        GameObject go = Prefabs.Make("Spawner", null, position);
        Spawner spawner = go.AddComponent<Spawner>();
        spawner.type = type;
        spawner.cnt = cnt;
        spawner.line = line;
        spawner.distance = distance;
        // With a Rigidbody, the spawner meets the rig's edges and the player's box, none of which
        // has one except the bottom edge.
        Prefabs.AddBox(go, 2, true);
        return go.transform;
    }

    // Sets a [SerializeField] field, as the engine does when it loads a scene.
    static void Serialize(Object target, string field, object value)
    {
        // Only non-public instance fields declared on the runtime type itself are searched.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
