// The game's two scenes, built in code with the names and hierarchy that the scripts look up
// (engine scene files are not written).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Scene index 0 is the title and index 1 is the game. Each builder creates that scene's
        // objects in code.
        SceneManager.Register(0, BuildTitle);
        SceneManager.Register(1, BuildGame);
    }

    private static void BuildTitle()
    {
        Make("Main Camera").AddComponent<Camera>();
        // Program's start command finds this object by the name "Title".
        Make("Title").AddComponent<Title>();
    }

    private static void BuildGame()
    {
        // The camera sits 10 up and 7 back. The screen mapping used by the scripts centres on the
        // camera's x and z.
        var camera = Make("Main Camera", null, new Vector3(0, 10, -7));
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();

        var wave = Make("Wave");
        var player = wave.AddComponent<WaveMain>();
        wave.AddComponent<PlayerMove>();
        wave.AddComponent<Rigidbody>();
        wave.AddComponent<Collider>();
        // The hold point is one unit above the wave.
        player.Hold = Make("Hold", wave.transform, new Vector3(0, 1, 0)).transform;
        // The three form children are named "1", "2" and "3", and only "1" starts active. Each
        // form's Body/Sprite renderer goes into SpriteRenderers at the same index, so index 0 is
        // form "1".
        var forms = Make("GameObject", wave.transform);
        player.SpriteRenderers = new SpriteRenderer[3];
        for (var i = 0; i < 3; i++)
        {
            var form = Make((i + 1).ToString(), forms.transform);
            form.SetActive(i == 0);
            var sprite = Make("Sprite", Make("Body", form.transform).transform);
            sprite.AddComponent<FaceToCamera>();
            player.SpriteRenderers[i] = sprite.AddComponent<SpriteRenderer>();
        }

        var main = Make("Main").AddComponent<Main>();
        main.Player = player;
        // Passing typeof(RectTransform) gives the canvas a RectTransform. Its 800x600 size matches
        // the screen used for world-to-screen points.
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform) canvas.transform).sizeDelta = new Vector2(800, 600);
        main.HP = MakeBar("HP", canvas.transform, 100);
        main.Toments = new[] { Make("Totem1"), Make("Totem2"), Make("Totem3") };
        // The stone bar's maximum is the totem count, 3, so Toments must be filled in before this
        // line.
        main.Stone = MakeBar("Stone", canvas.transform, main.Toments.Length);
        main.EndPanel = MakeUI("EndPanel", canvas.transform);
        // The panel's text object must be named "Text", because Program's status looks it up by
        // that name.
        MakeUI("Text", main.EndPanel.transform).AddComponent<Text>();
        // The end panel starts hidden. Program's restart command refuses to run until it is shown.
        main.EndPanel.SetActive(false);

        main.CropSprite1 = new Sprite { name = "CropSprite1" };
        main.CropSprite2 = new Sprite { name = "CropSprite2" };
        main.Clouds = new GameObject[2];
        for (var i = 0; i < 2; i++)
        {
            // Fields sit at x = 20*i - 10: x = -10 for i = 0 and x = 10 for i = 1, both at z =
            // -20. Each has an inactive cloud 5 units above it.
            var field = Make("Field" + (i + 1), null, new Vector3(20 * i - 10, 0, -20));
            main.Clouds[i] = Make("Cloud", field.transform, new Vector3(0, 5, 0));
            main.Clouds[i].SetActive(false);
            // Both crops of every field start with CropSprite1.
            Make("Crop", field.transform, new Vector3(-2, 0, 0)).AddComponent<SpriteRenderer>().sprite = main.CropSprite1;
            Make("Crop", field.transform, new Vector3(2, 0, 0)).AddComponent<SpriteRenderer>().sprite = main.CropSprite1;
        }
        // The farmers stand at x = -10 and x = 10, in line with the two fields, 5 units in front
        // of them at z = -15.
        main.Farmers = new[] { MakeFarmer("Farmer1", -10), MakeFarmer("Farmer2", 10) };
        // The spare farmer at x = 0 is handed to Engine.Prefab, and the result becomes Main's
        // Farmer.
        main.Farmer = Engine.Prefab(MakeFarmer("Farmer", 0));
        main.Audio = Make("Audio").AddComponent<AudioSource>();
        main.BGM = Make("BGM").AddComponent<AudioSource>();

        // Sea lies ahead at z = 20 as the close sea, and land lies behind at z = -25.
        var sea = Make("Sea", null, new Vector3(0, 0, 20));
        sea.AddComponent<Collider>();
        sea.AddComponent<Location>().Type = LocationType.CloseSea;
        var land = Make("Land", null, new Vector3(0, 0, -25));
        land.AddComponent<Collider>();
        land.AddComponent<Location>().Type = LocationType.Land;
        // One Border object is made for each BorderType value, named after that value.
        foreach (BorderType side in Enum.GetValues(typeof(BorderType)))
        {
            Make(side.ToString()).AddComponent<Border>().BorderType = side;
        }

        // Each generator gets a name, a loot type, a position, a maximum count and an addon. Help
        // loot has addon 5 and the others have 1.
        MakeGenerator("WaveLoot", LootType.Wave, new Vector3(10, 0, 10), 10, 1);
        MakeGenerator("Stone", LootType.Stone, new Vector3(-10, 0, 10), 3, 1);
        MakeGenerator("Help", LootType.Help, new Vector3(0, 0, -10), 2, 5);
    }

    /// <summary>
    /// The parent is set first and the local position after it. SetParent keeps the world position,
    /// so setting it the other way round would change where the object ends up under a parent. With
    /// no parent, the local position is the world position.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    private static GameObject MakeUI(string name, Transform parent)
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    private static Bar MakeBar(string name, Transform canvas, int max)
    {
        // A bar is a UI object with two Image children, "Border" and "Current". Its maximum is set
        // here.
        var bar = MakeUI(name, canvas).AddComponent<Bar>();
        bar.Max = max;
        bar.Border = MakeUI("Border", bar.transform).AddComponent<Image>();
        bar.Current = MakeUI("Current", bar.transform).AddComponent<Image>();
        return bar;
    }

    private static GameObject MakeFarmer(string name, float x)
    {
        var farmer = Make(name, null, new Vector3(x, 0, -15));
        farmer.AddComponent<Animator>();
        farmer.AddComponent<FaceToCamera>();
        return farmer;
    }

    /// <summary>A generator with its loot prefab: a body over a child "GameObject" (Loot) with a "Bottom".</summary>
    private static void MakeGenerator(string lootName, LootType type, Vector3 position, int maxCount, int addon)
    {
        // The generator marker has a mesh and a HideMeshOnPlay component. It spawns within radius
        // 5.
        var generatorObject = Make(lootName + "Generator", null, position);
        generatorObject.AddComponent<MeshRenderer>();
        generatorObject.AddComponent<HideMeshOnPlay>();
        var generator = generatorObject.AddComponent<Generator>();
        generator.MaxCount = maxCount;
        generator.Radius = 5;

        var body = Make(lootName);
        body.AddComponent<Rigidbody>();
        // Only wave loot moves about on its own.
        if (type == LootType.Wave)
        {
            body.AddComponent<RandomMove>();
        }
        // The loot child sits 1 above the body, and its "Bottom" sits 0.5 below that, so Bottom
        // ends up 0.5 above the body.
        var lootObject = Make("GameObject", body.transform, new Vector3(0, 1, 0));
        lootObject.AddComponent<Collider>();
        var loot = lootObject.AddComponent<Loot>();
        loot.Type = type;
        loot.Addon = addon;
        loot.Animator = lootObject.AddComponent<Animator>();
        Make("Bottom", lootObject.transform, new Vector3(0, -0.5f, 0));
        // The body's whole hierarchy is built before it is handed to Engine.Prefab.
        generator.Loot = Engine.Prefab(body);
    }
}
