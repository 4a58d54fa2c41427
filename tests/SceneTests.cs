/*
 * Drives whole scenes the way a player would. Each test loads a build index through the base
 * class, then presses buttons by object name or sets prefs and input, and runs frames. It then
 * checks prefs, the shown buttons, the meter fill, texts and the loaded index. The loads and
 * assertions show scene 0 as the menu, 1 as the game and 2 as the end screen. A scene load waits
 * for the end of a frame, so each click or game over is followed by a step before anything from
 * the next scene is looked up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : EngineTest
{
    static void Click(string name)
    {
        // Single throws unless exactly one button has this name, so a hidden or duplicated menu
        // button fails the test at once.
        UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.gameObject.name == name).onClick.Invoke();
        // The step lets a LoadScene requested by the click take effect.
        Engine.Step();
    }

    static string[] ShownButtons() => UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name).ToArray();

    static void StartGame(float totalTime, float timescale)
    {
        // The prefs are written before Load(1), so they are in place when the game scene is built.
        PlayerPrefs.SetFloat("TotalTime", totalTime);
        PlayerPrefs.SetFloat("Timescale", timescale);
        Load(1);
    }

    // A Medium game with the carpet at the end of its fly-in.
    static Carpet StartFlying()
    {
        StartGame(45, 1);
        Frames(51);
        return Find<Carpet>();
    }

    static string EndText() => Find<GoToMenu>().EndText.text;

    [Fact]
    public void MenuStoresMediumFirstThenTheChosenDifficultyAndPlays()
    {
        // Loading the menu alone stores Medium, 45 seconds at speed 1, before any click.
        Load(0);
        Assert.Equal(45, PlayerPrefs.GetFloat("TotalTime"));
        Assert.Equal(1, PlayerPrefs.GetFloat("Timescale"));
        Click("Difficulty");
        Assert.Equal(new[] { "Easy", "Medium", "Hard", "Back" }, ShownButtons());
        Click("Back");
        Assert.Equal(new[] { "Play", "Difficulty", "Quit" }, ShownButtons());
        Click("Difficulty");
        Click("Hard");
        Assert.Equal(new[] { "Play", "Difficulty", "Quit" }, ShownButtons());
        Assert.Equal(30, PlayerPrefs.GetFloat("TotalTime"));
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Timescale"));
        // Quit only sets hasQuit here, and the scene stays loaded, so Play still works afterwards.
        Click("Quit");
        Assert.True(Application.hasQuit);
        Click("Play");
        Assert.Equal(1, SceneManager.loadedBuildIndex);
    }

    [Fact]
    public void CountdownRunsAtTheChosenSpeedToRiseAndShine()
    {
        // This is two seconds at double speed: 25 frames use one of them, which leaves 0:01, and
        // 27 more run the clock out, so the end scene loads with its timeout text.
        StartGame(2, 2);
        Frames(25);
        Assert.Equal("Time left: 0:01", Find<GameManager>().TimeDisplay.text);
        Frames(27);
        Assert.Equal(2, SceneManager.loadedBuildIndex);
        Assert.Equal("Rise and shine!", EndText());
    }

    [Fact]
    public void NoiseFillsTheMeterToTooMuchNoise()
    {
        StartGame(45, 1);
        var manager = GameManager.Instance;
        // One unit fills 0.1 of the meter, so the loop's MaxSound - 1 further units bring the
        // total to MaxSound and fill the meter; the step then lets the end scene load.
        manager.AddNoiseToMeter(1);
        Assert.Equal(0.1f, manager.SoundMeterVaue.fillAmount, 3);
        for (int i = 1; i < manager.MaxSound; i++)
        {
            manager.AddNoiseToMeter(1);
        }
        Engine.Step();
        Assert.Equal("Too much noise!", EndText());
    }

    [Fact]
    public void CarpetFliesToItsStartThenTurnsWithTheAxisAndLaysItsTrail()
    {
        var carpet = StartFlying();
        Assert.True(Vector3.Distance(carpet.transform.position, carpet.PositionToTweenAtStart.position) < 0.1f);
        var start = carpet.transform.position;
        int vertices = carpet.Renderer.GetComponent<MeshFilter>().mesh.vertices.Length;

        // With the axis held at 1 for 10 frames, the yaw ends between 225 and 227, the carpet
        // moves toward +x and +z, and the trail gains 20 vertices, two per frame.
        Input.SetAxis("Horizontal", 1);
        Frames(10);
        Assert.InRange(carpet.transform.eulerAngles.y, 225, 227);
        Assert.True(carpet.transform.position.x > start.x && carpet.transform.position.z > start.z);
        Assert.Equal(vertices + 20, carpet.Renderer.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.True(carpet.PlayerCamera.transform.position.z > -10, "the camera follows");
    }

    [Fact]
    public void GrabbingTheSleeperStopsTheClockPlaysBothSoundsAndRewindsToTheEnd()
    {
        var carpet = StartFlying();
        var bed = Find<TriggerBox>();
        Assert.True(Vector3.Distance(bed.Hip.position, bed.transform.position) < 1, "the bed's Hip is its own sleeper's");
        // Putting the carpet on the bed starts the grab within one step: the clock stops, and both
        // the sleeper's sound and the manager's sound start.
        carpet.transform.position = bed.transform.position;
        Engine.Step();
        Assert.False(GameManager.Instance.IsTiming);
        Assert.True(bed.CharacterToGrab.GetComponent<AudioSource>().isPlaying);
        Assert.True(GameManager.Instance.GetComponent<AudioSource>().isPlaying);

        // After 15 frames the sleeper's Hip hangs under the carpet, and the end scene loads within
        // the next 100 frames.
        Frames(15);
        Assert.Equal(carpet.transform, bed.Hip.parent);
        Assert.True(FramesUntil(() => SceneManager.loadedBuildIndex == 2, 100));
        Assert.Equal("Congratz! You now have a family!", EndText());
    }

    [Fact]
    public void StruckVaseBreaksOnceOnWhatItHitsAndEachCarpetHitMakesNoise()
    {
        var carpet = StartFlying();
        var vase = Find<BreakableObject_Vase>();
        var meter = GameManager.Instance.SoundMeterVaue;
        var vaseStart = vase.transform.position;
        // The carpet starts 1.2 units behind the vase on z. The hit hides the whole vase mesh,
        // pushes the vase more than 0.5 forward and shows its first child.
        carpet.transform.position = vaseStart - new Vector3(0, 0, 1.2f);

        Assert.True(FramesUntil(() => !vase.GetComponent<MeshRenderer>().enabled, 30));
        Assert.True(vase.transform.position.z > vaseStart.z + 0.5f, "the carpet knocked the vase away");
        Assert.True(vase.transform.GetChild(0).gameObject.activeInHierarchy, "its own broken mesh shows");
        Assert.True(vase.GetComponent<AudioSource>().isPlaying);
        // Each hit counts 0.1. The carpet's hit on the vase gives 0.1, the next rise past 0.15
        // comes with the chest's sound, and the carpet's own hit on the chest brings the meter to
        // 0.3.
        Assert.Equal(0.1f, meter.fillAmount, 3);

        var chest = vase.transform.parent.GetComponentsInChildren<HitableObject>().Single();
        Assert.True(FramesUntil(() => meter.fillAmount > 0.15f, 20));
        Assert.True(chest.GetComponent<AudioSource>().isPlaying);
        carpet.transform.position = chest.transform.position - new Vector3(0, 0, 1.5f);
        Assert.True(FramesUntil(() => meter.fillAmount > 0.25f, 20));
        Assert.Equal(0.3f, meter.fillAmount, 3);

        // Thrown again at a wall, the broken vase makes no more noise.
        vase.transform.position = new Vector3(-20, 1, -20);
        vase.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 4);
        // The wall stands 1.5 units ahead on the vase's path at 4 units a second. A meter that
        // stays at 0.3 shows that the broken vase adds nothing.
        new GameObject("Wall").AddComponent<Collider>().transform.position = new Vector3(-20, 1, -18.5f);
        Frames(20);
        Assert.Equal(0.3f, meter.fillAmount, 3);
    }

    [Fact]
    public void EndScreenShowsTheTextThenAnyKeyGoesToTheMenuForASecondRound()
    {
        // Loaded directly, the end screen shows its default text.
        Load(2);
        Assert.Equal("Game Over!", EndText());
        Load(0);
        Click("Play");
        var first = GameManager.Instance;
        first.GameOver("Too much noise!");
        // GameOver's text only reaches the end screen after the step that loads it.
        Engine.Step();
        Assert.Equal("Too much noise!", EndText());

        // anyKey is held for one frame and then reset, so it cannot carry into the next round.
        Input.anyKey = true;
        Engine.Step();
        Input.anyKey = false;
        Assert.Equal(0, SceneManager.loadedBuildIndex);
        Click("Play");
        Frames(50);
        // A new GameManager that shows 0:44 after 50 frames means the second round starts over
        // from the 45 seconds the menu stored.
        Assert.NotSame(first, GameManager.Instance);
        Assert.Equal("Time left: 0:44", GameManager.Instance.TimeDisplay.text);
    }
}
