using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's play and rules, on the example's scenes and the stand-in's frame loop.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Properties, so after a reload they reach the new match's objects.
    /// </summary>
    private static GameManager Manager => Scenes.manager;
    private static GiantController Giant => Scenes.giant;

    static GameTests() => Scenes.Register();

    /// <summary>
    /// Input is static, so an axis left by an earlier test would keep the giant walking; the match
    /// is built at the end of the frame below.
    /// </summary>
    public GameTests()
    {
        Input.axes.Clear();
        SceneManager.LoadScene(1);
        Run(0.02f);
    }

    /// <summary>
    /// Rounded to whole frames: 0.86 s is 43 frames.
    /// </summary>
    private static void Run(float seconds, params KeyCode[] keys)
    {
        Input.pressed.UnionWith(keys);
        for (int i = (int)System.Math.Round(seconds / 0.02f); i > 0; i--)
        {
            Engine.Frame(0.02f);
        }
    }

    // Past the countdown and the first 7.8 s of the clock, in which the giant cannot jump.
    private static void Play() => Run(7.9f);

    private static bool Broken(int building) => Scenes.buildings[building].broken.activeSelf;

    [Fact]
    public void MenuStartLoadsTheMatchAndExitQuits()
    {
        SceneManager.LoadScene(0);
        Run(0.02f);
        Object.FindObjectOfType<UIScene>().StartGame();
        Run(0.02f);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        SceneManager.LoadScene(0);
        Run(0.02f);
        Object.FindObjectOfType<UIScene>().ExitGame();
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void CountdownShowsThreeTwoOneGoTwoSecondsApartAndFreesThePlayersASecondLater()
    {
        // Each number is read 0.1 s before its two-second mark; after the loop 6 s have passed, so
        // GOO! shows at 6.9 s with the players still held, and they are free by 7.1 s.
        foreach (string shown in new[] { "3", "2", "1" })
        {
            Run(1.9f);
            Assert.Equal(shown, Manager.number.text);
            Run(0.1f);
        }
        Run(0.9f);
        Assert.Equal("GOO!", Manager.number.text);
        Assert.All(Manager.compo, b => Assert.False(b.enabled));
        Run(0.2f);
        Assert.All(Manager.compo, b => Assert.True(b.enabled));
    }

    [Fact]
    public void TimerCountsDownFromNinetySecondsThenShowsTheWinnerAndStopsScoring()
    {
        // The clock shows 90 seconds at 6.1 s and zero at 96.1 s; the winner check follows
        // SetScoreCar(20) with the giant idle.
        Run(6.1f);
        Assert.Equal("01:30", Manager.timeText.text);
        Run(15f);
        Assert.Equal("01:15", Manager.timeText.text);
        Manager.SetScoreCar(20);
        Run(75f);
        Assert.Equal("00:00", Manager.timeText.text);
        Assert.StartsWith("The Winner is Fixes", Manager.number.text);
        Manager.SetScoreCar(20);
        Assert.Equal("0020", Manager.scoreCar.text);
    }

    [Fact]
    public void RestartReloadsTheMatch()
    {
        Play();
        Manager.SetScoreMan(150);
        Run(0.02f, KeyCode.R);
        Assert.Equal("0000", Manager.scoreMan.text);
        Assert.Equal("3", Manager.number.text);
        Assert.False(Giant.enabled);
    }

    [Fact]
    public void GiantWalksRelativeToTheCameraAndTurnsThatWay()
    {
        Play();
        // A 90° turn about y points the camera's forward along +x, so Vertical walks the giant
        // about 6 units along x in 50 frames.
        Giant.tpsCam.rotation = Quaternion.Euler(0f, 90f, 0f);
        Input.axes["Vertical"] = 1f;
        Run(1f);
        Assert.Equal(6f, Giant.transform.position.x, 1);
        Assert.Equal(0f, Giant.transform.position.z, 1);
        Assert.True(Giant.transform.forward.x > 0.99f);
    }

    [Fact]
    public void PunchBreaksTheBuildingInReachAfterNineTenthsOfASecond()
    {
        Play();
        // A is still whole 43 frames after the press and broken 5 frames later; B, 12 units away,
        // stays whole.
        Run(0.86f, KeyCode.Period);
        Assert.False(Broken(0));
        Run(0.1f);
        Assert.True(Broken(0));
        Assert.False(Broken(1));
        Assert.Equal("0150", Manager.scoreMan.text);
    }

    [Fact]
    public void StompBreaksBuildingsWithinTwentyUnitsAndStunsTheCarForFourSeconds()
    {
        Play();
        // The C press fires the repair pulse, whose 4 s stun of the giant ends before 4.2 s; then
        // come a punch and, 1.3 s later, the stomp.
        Run(4.2f, KeyCode.C);
        Run(1.3f, KeyCode.Period);
        Run(1.5f, KeyCode.Slash);
        Assert.True(Broken(0) && Broken(1));
        Assert.False(Broken(2));
        Assert.Equal("0550", Manager.scoreMan.text);
        Assert.False(Scenes.car.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.True(Scenes.car.brokenps.isPlaying);
        Run(3.5f);
        Assert.True(Scenes.car.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.False(Scenes.car.brokenps.isPlaying);
    }

    [Fact]
    public void RepairPulseFixesBrokenBuildingsAndStunsTheGiantForFourSeconds()
    {
        Play();
        // The stomp breaks A and B; the repair pulse 6 s later mends both.
        Run(6f, KeyCode.Slash);
        Run(0.2f, KeyCode.C);
        BuildingShared building = Scenes.buildings[0];
        Assert.False(Broken(0) || Broken(1));
        Assert.True(building.notBroken.activeSelf);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(building.positions[i], building.childTrans[i].position));
        Assert.True(building.rbs.All(body => body.isKinematic));
        Assert.Equal("0140", Manager.scoreCar.text);
        Assert.Equal(true, Giant.anim.values["isStunned"]);
        Run(4f);
        Assert.Equal(false, Giant.anim.values["isStunned"]);
    }

    [Fact]
    public void BreakThrowsThePiecesOutwardAndTheyFall()
    {
        // C is out of reach of both players, so BreakObject is called directly; its pieces start
        // about 1.73 units from its centre.
        BuildingShared building = Scenes.buildings[2];
        building.GetComponent<Break>().BreakObject();
        Run(0.1f);
        Assert.False(building.notBroken.activeSelf);
        Assert.All(building.childTrans, piece => Assert.True((piece.position - building.transform.position).magnitude > 2f && piece.position.y > 1f));
        Run(3f);
        Assert.All(building.childTrans, piece => Assert.True((piece.position - building.transform.position).magnitude > 2f && piece.position.y == 0f));
    }

    [Fact]
    public void HoldingTShakesTheCameraUntilThreeTenthsOfASecondAfterRelease()
    {
        // GetKey reads the same one-frame set, so this is a single press; the shake lasts past
        // 0.28 s and is gone by 0.34 s.
        Run(0.02f, KeyCode.T);
        Assert.Equal(1.2f, Scenes.noise.m_AmplitudeGain);
        Assert.Equal(2f, Scenes.noise.m_FrequencyGain);
        Run(0.26f);
        Assert.Equal(1.2f, Scenes.noise.m_AmplitudeGain);
        Run(0.06f);
        Assert.Equal(0f, Scenes.noise.m_AmplitudeGain);
    }

    [Fact]
    public void JumpWaitsSevenPointEightSecondsAndPunchOnePointThree()
    {
        Play();
        // The first Slash jumps; presses 7.68 s and 7.88 s after it bracket the 7.8 s wait.
        Run(7.68f, KeyCode.Slash);
        Run(0.2f, KeyCode.Slash);
        Assert.Equal(0f, Giant.transform.position.y);
        Run(0.02f, KeyCode.Slash);
        Assert.True(Giant.transform.position.y > 0f);
        Run(1f);
        // Remove checks and clears the punch trigger, so each check sees only a new punch; presses
        // 1.18 s and 1.38 s after this one bracket the 1.3 s wait.
        Run(1.18f, KeyCode.Period);
        Assert.True(Giant.anim.values.Remove("punch"));
        Run(0.2f, KeyCode.Period);
        Assert.False(Giant.anim.values.Remove("punch"));
        Run(0.02f, KeyCode.Period);
        Assert.True(Giant.anim.values.Remove("punch"));
    }

    [Fact]
    public void RepairWaitsTwoPointEightSecondsAndAStunnedGiantIsNeitherStunnedLongerNorMoved()
    {
        Play();
        Input.axes["Vertical"] = 1f;
        // The first C press stuns the giant, which Vertical would otherwise walk; presses 2.7 s
        // and 2.9 s later add no score and no stun, and the giant stays where it was at 2.7 s
        // until 4 s after the first press.
        Run(2.7f, KeyCode.C);
        Vector3 stunnedAt = Giant.transform.position;
        Assert.True(Giant.anim.values.Remove("stun"));
        Run(0.2f, KeyCode.C);
        Assert.Equal("0100", Manager.scoreCar.text);
        Run(1.1f, KeyCode.C);
        Assert.Equal("0100", Manager.scoreCar.text);
        Assert.False(Giant.anim.values.Remove("stun"));
        Assert.Equal(stunnedAt, Giant.transform.position);
        Run(0.2f);
        Assert.NotEqual(stunnedAt, Giant.transform.position);
    }

    [Fact]
    public void TieGoesToTheGiant()
    {
        // With neither side scoring, the even score at the end goes to the giant.
        Run(97f);
        Assert.StartsWith("The Winner is Brikses", Manager.number.text);
    }
}
