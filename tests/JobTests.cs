/*
 * Plays the example level through Level.Run and asserts on the scene it leaves: drawing and
 * spending meters, picking a drawer by key, starting, resetting, erasing, hazards, winning, the
 * flyer and the obstacle. Play reloads the level before its commands, so each test, and each Play
 * within one, starts from a fresh scene. A plain Level.Run afterwards continues the same scene
 * and, unlike Play, does not assert that the command was accepted. The helpers look objects up by
 * name on each call, and Find sees only active objects.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Each job played through the example's level and commands.
public class JobTests
{
    private static void Play(params string[] commands)
    {
        Level.Load();
        foreach (string command in commands)
        {
            Assert.True(Level.Run(command), command);
        }
    }

    private static GameObject Find(string name) => GameObject.Find(name);
    private static Rigidbody2D Body(string name) => Find(name).GetComponent<Rigidbody2D>();
    private static float Meter(string colour) => Find(colour + "Meter").GetComponent<RectTransform>().sizeDelta.y;
    private static int Tries() => Find("Ball").GetComponent<BallController>().tries;
    private static GameObject[] Lines() => GameObject.FindGameObjectsWithTag("Line");

    [Fact]
    public void DrawMakesALineOnTheColoursLayerAndSpendsTheMeter()
    {
        // The stroke runs 3 units right and then 2 up, so its length is 5; the asserts expect the
        // Green meter to lose 16 per unit from 96, leaving 96 - 80 = 16.
        Play("down -6 -2", "drag -3 -2", "drag -3 0", "up");

        var line = Assert.Single(Lines());
        Assert.Equal(14, line.layer);
        Assert.Equal(3, line.GetComponent<LineRenderer>().positionCount);
        Assert.Equal(new Vector2[] { new(-6, -2), new(-3, -2), new(-3, 0) }, line.GetComponent<EdgeCollider2D>().points);
        Assert.Equal(5f, line.GetComponent<LineLength>().length);
        Assert.Equal(16f, Meter("Green"));
    }

    [Fact]
    public void StrokeIsRefusedOutsideTheBoardOnNoDrawAndOnceTheLengthIsSpent()
    {
        // (15, 0) is outside the Board, which spans x -10 to 10, and (6, 0) lies on the NoDraw
        // box, so neither press makes a line.
        Play("down 15 0", "up", "down 6 0", "up");
        Assert.Empty(Lines());

        // The first stroke is 7 units long, taking the meter to 96 - 112 = -16, and the second
        // stroke then gets no line.
        Play("down -6 -2", "drag 1 -2", "up", "down -6 2", "drag -5 2", "up");
        Assert.Single(Lines());
        Assert.Equal(-16f, Meter("Green"));
    }

    [Fact]
    public void KeysPickTheActiveDrawerAndHighlightItsLabel()
    {
        // Only the chosen drawer's object can still be found, and only its label keeps its own
        // colour while the others turn white.
        Play("key 3");

        Assert.NotNull(Find("RedDrawer"));
        Assert.Null(Find("GreenDrawer"));
        Assert.Null(Find("BlueDrawer"));
        Assert.Equal(Color.red, Find("Red").GetComponent<TextMeshProUGUI>().color);
        Assert.Equal(Color.white, Find("Green").GetComponent<TextMeshProUGUI>().color);

        Level.Run("key 2");
        Level.Run("down -6 -2");
        // After key 2 the new line lands on layer 15, not the 14 that lines from the default
        // drawer get in the first test.
        Assert.Equal(15, Assert.Single(Lines()).layer);
    }

    [Fact]
    public void StartReleasesTheBallCountsATryAndStartsTheFlyer()
    {
        Play("start");

        Assert.False(Body("Ball").isKinematic);
        Assert.Equal(1, Tries());
        Assert.Equal(new Vector2(-4, 0), Body("Flyer").velocity);
    }

    [Fact]
    public void ResetPutsBallAndFlyerBackAndAfterAWinHidesTheTextAndPicksGreen()
    {
        // Choosing another drawer before the win lets the asserts show that reset goes back to
        // Green.
        Play("key 2", "start", "move Ball 8 -5", "move Flyer 2 2", "enter Ball Goal", "reset");

        Assert.Equal(new Vector3(-8, 4, 0), Find("Ball").transform.position);
        Assert.True(Body("Ball").isKinematic);
        Assert.Equal(Vector2.zero, Body("Ball").velocity);
        Assert.Equal(new Vector3(8, 4, 0), Find("Flyer").transform.position);
        Assert.Null(Find("WinText"));
        Assert.NotNull(Find("GreenDrawer"));
        Assert.Null(Find("BlueDrawer"));
        Assert.Equal(Color.green, Find("Green").GetComponent<TextMeshProUGUI>().color);
        Assert.Equal(Color.white, Find("Blue").GetComponent<TextMeshProUGUI>().color);
    }

    [Fact]
    public void EraseRemovesEveryLineAndFillsEveryMeter()
    {
        Play("down -6 -2", "drag -3 -2", "up", "key 2", "down -6 2", "drag -4 2", "up", "erase");

        Assert.Empty(Lines());
        // Both meters are back at 96, whichever drawer spent them.
        Assert.Equal(96f, Meter("Green"));
        Assert.Equal(96f, Meter("Blue"));
    }

    [Fact]
    public void SpikesAndLaserCountATryAndResetTheLevel()
    {
        Play("start", "move Ball 0 -5", "hit Ball Spikes");
        Assert.Equal(1, Tries());
        Assert.True(Body("Ball").isKinematic);
        // The ball is back at (-8, 4), where the BallStart marker stands.
        Assert.Equal(new Vector3(-8, 4, 0), Find("Ball").transform.position);

        Level.Run("start");
        Level.Run("enter Ball Laser");
        Assert.Equal(2, Tries());
        Assert.True(Body("Ball").isKinematic);
    }

    [Fact]
    public void BallWhollyInsideTheGoalWinsOnceAndTurnsTheDrawersOff()
    {
        // The first start and the spike hit give one try and the second start a second one, hence
        // 2 tries in the text.
        Play("start", "hit Ball Spikes", "start", "move Ball 8 -5", "enter Ball Goal");

        Assert.Equal("Level passed in 2 tries!", Find("WinText").GetComponent<TextMeshProUGUI>().text);
        Assert.Null(Find("GreenDrawer"));

        Level.Run("enter Ball Goal");
        Level.Run("key 3");
        Assert.Equal("Level passed in 2 tries!", Find("WinText").GetComponent<TextMeshProUGUI>().text);
        Assert.Null(Find("RedDrawer"));
    }

    [Fact]
    public void BallPartlyInsideTheGoalDoesNotWin()
    {
        // At x 8.8 the 1-wide ball spans 8.3 to 9.3 and passes the Goal's right edge at 9, so it
        // is only partly inside.
        Play("start", "move Ball 8.8 -5", "enter Ball Goal");

        Assert.Null(Find("WinText"));
        Assert.NotNull(Find("GreenDrawer"));
    }

    [Fact]
    public void FlyerFacesTheBallAndChasesItOnlyWhileItSeesIt()
    {
        // The ball is now straight below the flyer, 8 units down.
        Play("move Ball 8 -4", "move Ball 8 -4");
        Assert.Equal(180f, Find("Flyer").transform.rotation.eulerAngles.z);
        Assert.Equal(Vector2.zero, Body("Flyer").velocity);

        Level.Run("start");
        Assert.Equal(new Vector2(0, -4), Body("Flyer").velocity);

        // The straight line from FlyerEye at (7, 4) to (-4, -3) crosses x 0 at about y -0.45,
        // inside the Wall's box on layer 3, which is in the flyer's mask.
        Level.Run("move Ball -4 -3");
        Level.Run("move Ball -4 -3");
        Assert.Equal(Vector2.zero, Body("Flyer").velocity);
    }

    [Fact]
    public void ObstacleMovesAndTurnsOnWallsAndLongLinesButDestroysShortOnes()
    {
        void HitLineEndingAt(string y)
        {
            foreach (string command in new[] { "down -6 -2", "drag -6 " + y, "up", "hit Obstacle Line(Clone)" })
            {
                Level.Run(command);
            }
        }

        Play("hit Obstacle Wall");
        Assert.Equal(new Vector2(-2, 0), Body("Obstacle").velocity);

        // This line runs from y -2 to -1.9, only 0.1 long, and the obstacle destroys it without
        // turning.
        HitLineEndingAt("-1.9");
        Assert.Empty(Lines());
        Assert.Equal(new Vector2(-2, 0), Body("Obstacle").velocity);

        HitLineEndingAt("-1");
        Assert.Single(Lines());
        Assert.Equal(new Vector2(2, 0), Body("Obstacle").velocity);
    }
}
