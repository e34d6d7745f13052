// One test for each thing the player does, through the scenes that Play builds and its commands,
// then the rules those rest on. The game keeps static state, so the tests run one at a time.
using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor below resets the game before every
/// test; the static state lives on between instances, which is why each test starts from scene 0
/// and a fresh DataManager.Init.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Read anew on each use, so after a restart or reload it gives the current Main, not the one a
    /// test first saw.
    /// </summary>
    private static Main main => DataManager.Main;

    public JobTests()
    {
        Scenes.Register();
        // LoadScene destroys every root object that isn't kept, so whatever a previous test left
        // in the scene is gone before scene 0 is built and Awaked.
        SceneManager.LoadScene(0);
        DataManager.Init();
        Location.MaxCloseSeaCount = 0;
    }

    /// <summary>
    /// Commands run in the order given, each seeing the state the last one left.
    /// </summary>
    private static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>
    /// Positions come from float sums of velocity * 0.02 over many steps, so they are compared
    /// within a small distance rather than exactly.
    /// </summary>
    private static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-3f;

    private static string EndText() => main.EndPanel.transform.FindChild("Text").GetComponent<Text>().text;

    [Fact]
    public void StartLoadsTheGame()
    {
        // The title exists only because the constructor loaded scene 0; "start" replaces that
        // scene.
        Assert.NotNull(GameObject.Find("Title"));
        Do("start");
        Assert.Null(GameObject.Find("Title"));
        Assert.Equal((100, 100, 0), (main.HP.Value, main.HP.Max, main.Stone.Value));
        Assert.All(main.Toments, t => Assert.False(t.activeSelf));
    }

    [Fact]
    public void LifeDrainsAndTheGameIsLost()
    {
        Do("start", "- 1");
        // One second with no keys takes 100 down to 98.
        Assert.Equal(98, main.HP.Value);
        var crop = GameObject.Find("Crop").GetComponent<SpriteRenderer>();
        Assert.Same(main.CropSprite1, crop.sprite);
        // Sets HP to exactly 49 whatever the drain left; the crop shows sprite 2 at 49 and sprite
        // 1 again at 50.
        main.AddHP(49 - main.HP.Value);
        Assert.Same(main.CropSprite2, crop.sprite);
        main.AddHP(1);
        Assert.Same(main.CropSprite1, crop.sprite);
        Do("- 30");
        // Thirty more seconds would drain far past 100, yet HP stops at 0.
        Assert.Equal(0, main.HP.Value);
        Assert.Equal("/  You Perished  /", EndText());
    }

    [Fact]
    public void Steering()
    {
        Do("start", "D 1");
        var body = main.Player.GetComponent<Rigidbody>();
        var speed = Config.InitialSpeed - 1;
        // Each frame (0.02 s) a held key adds speed * 0.02; letting go brakes by slowSpeed 6 * 0.02 = 12%.
        Assert.Equal(speed * 0.88, body.velocity.x, 3);
        Assert.False(main.Player.SpriteRenderers[0].flipX);
        Do("A 0.2");
        // Ten held frames of A each take 0.02 * (speed + 6), then, as in the first check, one
        // braking frame scales by 0.88.
        Assert.Equal((speed * 0.88 - 10 * 0.02 * (speed + 6)) * 0.88, body.velocity.x, 3);
        Assert.True(main.Player.SpriteRenderers[0].flipX);
        var velocity = body.velocity.x;
        Do("D+E 0.5");
        // With E held too, D adds nothing here: only the one braking frame shows.
        Assert.Equal(velocity * 0.88, body.velocity.x, 3);
        Do("W 20");
        Assert.Equal("move", main.Audio.clip.name);
    }

    [Fact]
    public void Growing()
    {
        Do("start", "A 0.1", "enter WaveLoot(Clone)");
        var wave = main.Player;
        // One pickup raises waveness from 1 to 2 and lowers speed by one more, from InitialSpeed -
        // 1 to InitialSpeed - 2.
        Assert.Equal(2, wave.Waveness);
        Assert.Equal(Config.InitialSpeed - 2, wave.Move.speed);
        var forms = wave.transform.FindChild("GameObject");
        Assert.True(forms.FindChild("2").gameObject.activeSelf && !forms.FindChild("1").gameObject.activeSelf);
        // The new form keeps facing left, as set by the earlier A.
        Assert.True(wave.SpriteRenderers[1].flipX);
        Assert.Equal("pick_wave", main.Audio.clip.name);
        Assert.Null(GameObject.Find("WaveLoot(Clone)"));
        Assert.Equal(0, DataManager.GlobalCount[LootType.Wave]);
        Assert.Equal(0, GameObject.Find("WaveLootGenerator").GetComponent<Generator>().CurrentCount);

        wave.Waveness = Config.WavenessMax;
        // The wait comes before the enter because the first loot was removed and the count went
        // back to 0.
        Do("- 2.1", "enter WaveLoot(Clone)");
        // At the cap a pickup changes nothing, and the loot stays in the scene.
        Assert.Equal(Config.WavenessMax, wave.Waveness);
        Assert.NotNull(GameObject.Find("WaveLoot(Clone)"));
    }

    [Fact]
    public void Rain()
    {
        Do("start", "enter WaveLoot(Clone)", "E 0.5");
        // Holding E outside the sea neither starts rain nor spends waveness.
        Assert.Equal((WaveState.Normal, 2f), (main.Player.State, main.Player.Waveness));
        Do("enter Sea");
        // Lowers HP first so the gain from rain isn't lost to the clamp at Max.
        main.AddHP(-10);
        var hp = main.HP.Value;
        for (var i = 0; i < 17; i++)
        {
            // Engine.Step drives single frames, which Do's commands don't give this finely.
            Engine.Step(KeyCode.E);
        }
        Assert.Equal(WaveState.Raining, main.Player.State);
        Assert.All(main.Clouds, c => Assert.True(c.activeSelf));
        Assert.All(main.Farmers, f => Assert.Equal(1, f.GetComponent<Animator>().GetInteger("State")));
        Assert.True(main.Audio.isPlaying && main.Audio.clip.name == "rain");
        // Seventeen frames of rain take waveness from 2 to 1.9 and give 1 HP.
        Assert.Equal(1.9, main.Player.Waveness, 3);
        Assert.Equal(hp + 1, main.HP.Value);

        Engine.Step();
        Assert.Equal(WaveState.Normal, main.Player.State);
        Assert.All(main.Clouds, c => Assert.False(c.activeSelf));
        Assert.All(main.Farmers, f => Assert.Equal(0, f.GetComponent<Animator>().GetInteger("State")));
        Assert.False(main.Audio.isPlaying);

        for (var i = 0; i < 250; i++)
        {
            Engine.Step(KeyCode.E);
        }
        // Held for long enough, rain stops by itself once waveness is down to 1 or less.
        Assert.True(main.Player.Waveness <= 1);
        Assert.Equal(WaveState.Normal, main.Player.State);
        Assert.All(main.Clouds, c => Assert.False(c.activeSelf));
    }

    [Fact]
    public void Carrying()
    {
        Do("start", "Space 0");
        Assert.Equal(WaveState.Normal, main.Player.State);
        // With nothing in reach, Space neither picks up nor plays a clip.
        Assert.Null(main.Audio.clip);

        var stone = GameObject.Find("Stone(Clone)").transform;
        var loot = stone.FindChild("GameObject").GetComponent<Loot>();
        Do("enter Stone(Clone)", "Space 0");
        Assert.Equal(WaveState.Holding, main.Player.State);
        Assert.Same(main.Player.Hold, stone.parent);
        // The held stone sits so that its loot's Bottom point meets the Hold point.
        Assert.True(Near(main.Player.Hold.position, loot.transform.FindChild("Bottom").position));
        // Kinematic, so Engine.Step no longer moves it by its velocity while it is carried.
        Assert.True(stone.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, loot.Animator.GetInteger("State"));
        Assert.Equal("pick_stone", main.Audio.clip.name);

        Do("Space 0");
        Assert.Equal(WaveState.Normal, main.Player.State);
        Assert.Null(stone.parent);
        Assert.False(stone.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0, loot.Animator.GetInteger("State"));
        Assert.Equal("drop_stone", main.Audio.clip.name);
    }

    [Fact]
    public void DeliveringAndWinning()
    {
        Do("start", "- 4.5");
        Do("enter Help(Clone)", "Space 0");
        var hp = main.HP.Value;
        Do("hit Land");
        // Delivering help raises HP by 3 to 5, checked as a range rather than an exact value.
        Assert.InRange(main.HP.Value, hp + 3, hp + 5);
        var farmer = GameObject.Find("Farmer(Clone)");
        Assert.True(Near(main.Player.transform.position, farmer.transform.position));
        Assert.Equal(0.3f, farmer.transform.localScale.x);
        Assert.Equal(1, farmer.GetComponent<Animator>().GetInteger("State"));
        // The farmer stays until it is reported unseen.
        Do("unseen Farmer(Clone)");
        Assert.Null(GameObject.Find("Farmer(Clone)"));

        for (var i = 1; i <= 3; i++)
        {
            // Each delivered stone adds one to Stone and shows one more Toment; the third ends the
            // game with a win.
            Do("enter Stone(Clone)", "Space 0", "hit Land");
            Assert.Equal(i, main.Stone.Value);
            Assert.Equal(i, main.Toments.Count(t => t.activeSelf));
            Assert.Equal("build", main.Audio.clip.name);
        }
        Assert.Equal("/   You Reclaim Your Throne  /", EndText());
    }

    [Fact]
    public void RestartGoesBackToTheTitle()
    {
        Do("start", "enter Sea");
        var audio = main.Audio.gameObject;
        main.AddHP(-100);
        Do("- 0", "restart");
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Null(GameObject.Find("Wave"));
        Assert.All(DataManager.GlobalCount.Values, count => Assert.Equal(0, count));
        // The audio object is the same one from before the restart.
        Assert.True(audio != null);
        Do("start");
        // Having been in the sea before the restart doesn't carry over.
        Assert.False(Location.InCloseSea);
    }

    [Fact]
    public void GeneratorsSpawnUpToTheirCaps()
    {
        Do("start");
        var generator = GameObject.Find("WaveLootGenerator").GetComponent<Generator>();
        var loot = GameObject.Find("WaveLoot(Clone)").GetComponent<RandomMove>();
        // Each loot is placed within the generator's Radius and is later compared against that
        // starting point.
        Assert.True((loot.Init - generator.transform.position).magnitude <= generator.Radius);
        Do("- 12");
        Assert.InRange((loot.transform.position - loot.Init).magnitude, 1e-3f, 2.6f);
        // After 12 seconds the counts stand at 5 wave, 2 help and 3 stone loots.
        Assert.Equal(5, DataManager.GlobalCount[LootType.Wave]);
        Assert.Equal(2, DataManager.GlobalCount[LootType.Help]);
        Assert.Equal(3, DataManager.GlobalCount[LootType.Stone]);
    }

    [Fact]
    public void BordersWrapAround()
    {
        Do("start", "enter Up");
        var wave = main.Player.transform;
        // Leaving by one border puts the wave at the opposite border's coordinate.
        Assert.Equal(Config.Down, wave.position.z);
        Do("enter Down");
        Assert.Equal(Config.Up, wave.position.z);
        Do("enter Left");
        Assert.Equal(Config.Right, wave.position.x);
        Do("enter Right");
        Assert.Equal(Config.Left, wave.position.x);
    }

    [Fact]
    public void ViewFollowsAndFaces()
    {
        Do("start");
        var camera = Camera.main.transform;
        var offset = camera.position - main.Player.transform.position;
        Assert.False(GameObject.Find("StoneGenerator").GetComponent<MeshRenderer>().enabled);
        Do("D+W 1");
        Assert.True(main.Player.transform.position.x > 1);
        // The camera keeps the same offset from the player as the player moves.
        Assert.True(Near(offset, camera.position - main.Player.transform.position));
        // A unit quaternion, since 0.6 * 0.6 + 0.8 * 0.8 = 1, so it is a real turn.
        camera.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
        Do("- 0");
        // Field-by-field struct equality, so the sprite's rotation is the camera's exactly.
        Assert.Equal(camera.rotation, main.Player.SpriteRenderers[0].transform.rotation);
    }

    [Fact]
    public void BarsClampScaleAndRaiseEvents()
    {
        Do("start");
        var bar = main.HP;
        int empty = 0, full = 0;
        bar.Empty += () => empty++;
        bar.OverFlow += () => full++;
        var current = bar.Current.GetComponent<RectTransform>();
        bar.AddValue(-30);
        Do("- 0");
        // The bar's width is checked only after a "- 0" command, as Value / Max: here 70 / 100 =
        // 0.7.
        Assert.Equal((float) bar.Value / bar.Max, current.localScale.x);
        bar.AddValue(500);
        Assert.Equal(bar.Max, bar.Value);
        Do("- 0");
        Assert.Equal((1f, 0), (current.localScale.x, empty));
        // Counted as more than zero, not as one, so firing again on later frames doesn't fail the
        // test.
        Assert.True(full > 0);
        bar.AddValue(-500);
        Assert.Equal(0, bar.Value);
        Do("- 0");
        Assert.True(empty > 0);

        main.Stone.StartBar(main.Player.transform);
        var screen = RectTransformUtility.WorldToScreenPoint(Camera.main, main.Player.transform.position);
        // WorldToScreenPoint gives 400 + dx * 10 and 300 + dz * 10, so taking away the screen's
        // centre leaves (dx * 10, dz * 10): a player one unit right of the camera sits at (10, 0).
        Assert.Equal(screen - new Vector2(400, 300), main.Stone.Border.GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void SoundPlaysAndStopsByName()
    {
        Do("start");
        main.Play("rain");
        Assert.True(main.Audio.isPlaying && main.Audio.clip.name == "rain");
        main.StopPlay("move");
        // Stopping by a name other than the clip's leaves the sound playing.
        Assert.True(main.Audio.isPlaying);
        main.StopPlay("rain");
        Assert.False(main.Audio.isPlaying);
    }

    [Fact]
    public void CloseSeaCountIsClamped()
    {
        // Two enters are undone by a single exit, and the extra exit that follows doesn't make the
        // next enter count for less: the count stays in its range both ways.
        Do("start", "enter Sea", "enter Sea", "exit Sea");
        Assert.False(Location.InCloseSea);
        Do("exit Sea", "enter Sea");
        Assert.True(Location.InCloseSea);
    }

    [Fact]
    public void DropWithNothingHeldDoesNothing()
    {
        Do("start", "hit Land");
        // With nothing held, Drop adds no stone, spawns no farmer and doesn't change the state.
        main.Player.Drop(Vector3.zero);
        Assert.Equal((0, WaveState.Normal), (main.Stone.Value, main.Player.State));
        Assert.Null(GameObject.Find("Farmer(Clone)"));
        Do("enter Stone(Clone)", "Space 0", "Space 0");
        // After Space has already dropped the stone, calling Drop again doesn't count it as
        // delivered, and the stone stays in the scene.
        main.Player.Drop(Vector3.zero);
        Assert.Equal(0, main.Stone.Value);
        Assert.NotNull(GameObject.Find("Stone(Clone)"));
    }
}
