/*
 * Holds the Scene helpers that all three test classes use, plus the race tests. Scene adds a named
 * object with one component, lays out 100-pixel button textures, and simulates a mouse click
 * (press on one step, release on the next) or one frame of a single touch. Click and Touch each
 * end by stepping the engine 0.1 s. The race tests give a quad bike a rigidbody and check the
 * LapTimer countdown and clock, the HUD labels, Finish_Line's checkpoint, finish and wrong-way
 * handling, Set_Check_Point, BridgeCollider and the drive buttons, mostly through PlayerPrefs and
 * static fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts share statics (PlayerPrefs, LapTimer's fields, the engine's objects).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    public static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    public static GUITexture Texture(string name, float x)
    {
        var texture = Add<GUITexture>(name);
        // Centre returns (x + 50, 50) for this inset; for example, x = 100 gives (150, 50).
        texture.pixelInset = new Rect(x, 0, 100, 100);
        texture.gameObject.AddComponent<AudioSource>();
        return texture;
    }

    public static Vector3 Centre(Component button) => new Vector3(button.guiTexture.pixelInset.x + 50, 50, 0);

    /// <summary>Press in one frame, release in the next.</summary>
    public static void Click(Component button)
    {
        Input.mousePosition = Centre(button);
        Input.mouseHeld = true;
        Engine.Step(0.1f);
        Input.mouseHeld = false;
        Engine.Step(0.1f);
    }

    public static void Touch(Vector3 position, TouchPhase phase)
    {
        // Clearing first leaves exactly one touch for the step. The list is not cleared
        // afterwards, so the touch persists until the next call or a manual Clear.
        Input.touches.Clear();
        Input.touches.Add(new Touch { position = position, phase = phase });
        Engine.Step(0.1f);
    }
}

public class RaceTests
{
    readonly GameObject bike;
    readonly Texture[] signals = Enumerable.Range(1, 4).Select(i => new Texture { name = "signal" + i }).ToArray();

    public RaceTests()
    {
        Engine.Reset();
        bike = new GameObject("QuadBike");
        bike.AddComponent<Rigidbody>();
        // isLevelComp and totTime are static, so they are reset here for each test along with the
        // engine.
        LapTimer.isLevelComp = false;
        LapTimer.totTime = 0;
    }

    LapTimer Timer()
    {
        var timer = Scene.Add<LapTimer>("LapTimer");
        timer.quadBike = bike;
        timer.signalTexture1 = signals[0];
        timer.signalTexture2 = signals[1];
        timer.signalTexture3 = signals[2];
        timer.signalTexture4 = signals[3];
        return timer;
    }

    Finish_Line Line()
    {
        var line = bike.AddComponent<Finish_Line>();
        line.notificationMassage = Scene.Add<GUIText>("Notification");
        line.wrongMassage = Scene.Add<GUIText>("WrongWay");
        Engine.Step(0.1f);
        return line;
    }

    /// <summary>
    /// Enter sends a trigger from a new object with the given name and tag; Hit sends the same kind
    /// of object inside a Collision. The names used are the checkpoint numbers that later appear in
    /// Check_Point.
    /// </summary>
    void Enter(string name, string tag) => bike.SendMessage("OnTriggerEnter", new GameObject(name) { tag = tag }.AddComponent<Collider>());
    void Hit(string name, string tag) => bike.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject(name) { tag = tag } });

    /// <summary>Whether the warning shows in the next 0.7 s of blinking.</summary>
    static bool Warned(Finish_Line line) =>
        Enumerable.Range(0, 7).Select(_ => { Engine.Step(0.1f); return line.wrongMassage.text; }).ToList().Contains("Wrong Side..");

    [Fact]
    public void CountdownShowsTheSignalsThenOpensTheRace()
    {
        Timer();
        // A leftover start flag lets the test check that the countdown clears it.
        PlayerPrefs.SetString("start", "1"); // left from the last race
        // Nothing is drawn at 1.6 s. Signals 1 to 4 then appear one per second, at 2.6, 3.6, 4.6
        // and 5.6 s. SingleOrDefault also requires that at most one texture is drawn.
        Engine.Run(0.6f);
        var drawn = new List<Texture>();
        for (int second = 1; second <= 5; second++)
        {
            Engine.Run(1);
            drawn.Add(GUI.drawn.Select(d => d.texture).SingleOrDefault());
        }
        Assert.Equal(new[] { null, signals[0], signals[1], signals[2], signals[3] }, drawn);
        // The fourth signal grows: after one more 0.1 s step, its width exceeds the width at 5.6
        // s.
        float width = GUI.drawn[0].rect.width;
        Engine.Step(0.1f);
        Assert.True(GUI.drawn[0].rect.width > width);
        // At 6.6 s, isTimeUp is set, start is cleared and the clock is still 0. A second later,
        // isTimeUp is off and start is back to 1.
        Engine.Run(0.9f);
        Assert.True(LapTimer.isTimeUp);
        Assert.Equal("", PlayerPrefs.GetString("start"));
        Assert.Equal(0, LapTimer.totTime);
        Engine.Run(1);
        Assert.False(LapTimer.isTimeUp);
        Assert.Equal("1", PlayerPrefs.GetString("start"));
    }

    [Fact]
    public void ClockSpeedAndBestTimeReachTheLabelsAndStopAtCompletion()
    {
        // The saved best of 75 s shows as 01:15. While start is empty, the clock stays at 00:00
        // after 3 s. The speed label shows 06 for velocity 3.2.
        PlayerPrefs.SetInt("time", 75);
        PlayerPrefs.SetString("start", "");
        bike.rigidbody.velocity = new Vector3(3.2f, 0, 0);
        Timer();
        var hud = Scene.Add<GameControllerScript>("GameController");
        var labels = new[] { "time", "best", "speed", "lcBest", "lcTop", "congrate" }.Select(Scene.Add<UILabel>).ToArray();
        (hud.gameTime, hud.bestTime, hud.speedText, hud.lCbestTime, hud.lCTopTime, hud.congrateText) = (labels[0], labels[1], labels[2], labels[3], labels[4], labels[5]);
        Engine.Run(3);
        Assert.Equal(new[] { "00:00", "01:15", "06", "01:15" }, labels.Take(4).Select(l => l.text));
        PlayerPrefs.SetString("start", "1");
        bike.rigidbody.velocity = new Vector3(7.46f, 0, 0);
        Engine.Run(3.5f);
        // Once start is 1, 3.5 s gives totTime 3, shown as 00:03, so the clock counts whole
        // seconds; velocity 7.46 now shows 14.
        Assert.Equal(3, LapTimer.totTime);
        Assert.Equal(new[] { "00:03", "14" }, new[] { labels[0].text, labels[2].text });

        // Completion sets the ad flag, copies the clock to the top-time label and fills the
        // congratulation text. After the flag is cleared, the clock stays frozen and the flag is
        // not set again.
        LapTimer.isLevelComp = true;
        Engine.Step(0.1f);
        Assert.True(LapTimer.showUnityAd);
        Assert.Equal("00:03", labels[4].text);
        Assert.NotEqual("", labels[5].text);
        LapTimer.showUnityAd = false;
        Engine.Run(2);
        int stopped = LapTimer.totTime;
        Engine.Run(3);
        Assert.Equal(stopped, LapTimer.totTime);
        Assert.False(LapTimer.showUnityAd);
    }

    [Fact]
    public void CheckpointsAreRecordedOnceAndTheFinishNeedsAllThree()
    {
        var line = Line();
        // The start trigger sets start to 1. Checkpoint 1 entered twice is recorded once, giving
        // "1,2". The notification names the latest checkpoint and is blank by 1.1 s.
        Enter("Start", "Untagged");
        Assert.Equal("1", PlayerPrefs.GetString("start"));
        Enter("1", "CheckPoint");
        Enter("1", "CheckPoint");
        Enter("2", "CheckPoint");
        Assert.Equal("1,2", PlayerPrefs.GetString("Check_Point"));
        Assert.Equal("2 Check Point", line.notificationMassage.text);
        Engine.Run(1.1f);
        Assert.Equal("", line.notificationMassage.text);

        // With only two checkpoints, the finish is ignored and no time is saved. After checkpoint
        // 3, finishing completes the level and saves 30.
        LapTimer.totTime = 30;
        Enter("Finish", "Finish");
        Assert.False(LapTimer.isLevelComp);
        Assert.Equal(0, PlayerPrefs.GetInt("time"));
        Enter("3", "CheckPoint");
        Enter("Finish", "Finish");
        Assert.True(LapTimer.isLevelComp);
        Assert.Equal(30, PlayerPrefs.GetInt("time"));
    }

    [Fact]
    public void ASlowerTimeLeavesTheBestAloneAndAFasterOneReplacesIt()
    {
        Line();
        // The saved order does not matter: "3,1,2" counts as all three checkpoints.
        PlayerPrefs.SetString("Check_Point", "3,1,2");
        PlayerPrefs.SetInt("time", 20);
        // 25 is slower than the best of 20 and is ignored; 15 then replaces it.
        LapTimer.totTime = 25;
        Enter("Finish", "Finish");
        Assert.Equal(20, PlayerPrefs.GetInt("time"));
        LapTimer.totTime = 15;
        Enter("Finish", "Finish");
        Assert.Equal(15, PlayerPrefs.GetInt("time"));
    }

    [Fact]
    public void TheCollisionPathRecordsCheckpointsFinishesAndClearsTheStartFlag()
    {
        var line = Line();
        PlayerPrefs.SetString("start", "1");
        // On the collision path, the start object clears the flag instead of setting it. The
        // repeated 3 is recorded once, and the message reads "3 Completed".
        Hit("Start", "Untagged");
        Assert.Equal("", PlayerPrefs.GetString("start"));
        foreach (var name in new[] { "1", "2", "3", "3" }) Hit(name, "CheckPoint");
        Assert.Equal("1,2,3", PlayerPrefs.GetString("Check_Point"));
        Assert.Equal("3 Completed", line.notificationMassage.text);
        LapTimer.totTime = 12;
        Hit("Finish", "Finish");
        Assert.True(LapTimer.isLevelComp);
        Assert.Equal(12, PlayerPrefs.GetInt("time"));
    }

    [Fact]
    public void WrongWayWarningBlinksAndClearsGoingOn()
    {
        var line = Line();
        // Passing 1 then 2 is forward and shows no warning. Going back to 1 makes the text blink
        // between the warning and blank. Reaching 2 again stops the warning.
        Enter("1", "wrongpathcheck");
        Enter("2", "wrongpathcheck");
        Assert.False(Warned(line));
        Enter("1", "wrongpathcheck");
        var frames = Enumerable.Range(0, 7).Select(_ => { Engine.Step(0.1f); return line.wrongMassage.text; }).ToList();
        Assert.Contains("Wrong Side..", frames);
        Assert.Contains("", frames);
        Enter("2", "wrongpathcheck");
        Assert.False(Warned(line));
    }

    [Fact]
    public void WrongWayWrapsBetween54And1()
    {
        var line = Line();
        // 53, 54, 1 counts as forward, so the numbering wraps after 54. Stepping back from 1 to 54
        // warns.
        foreach (var name in new[] { "53", "54", "1" }) Enter(name, "wrongpathcheck");
        Assert.False(Warned(line));
        Enter("54", "wrongpathcheck");
        Assert.True(Warned(line));
    }

    [Fact]
    public void SetCheckPointRecordsTheCheckpointPassed()
    {
        var text = Scene.Add<GUIText>("CheckPointText");
        // Checkpoint 2 entered twice is stored once, and the text names the latest checkpoint.
        bike.AddComponent<Set_Check_Point>().guitext = text;
        Enter("2", "CheckPoint");
        Enter("2", "CheckPoint");
        Enter("3", "CheckPoint");
        Assert.Equal("2,3", PlayerPrefs.GetString("Check_Point"));
        Assert.Equal("3 Completed", text.text);
    }

    [Fact]
    public void BridgeColliderFollowsTriggerEnterAndExit()
    {
        var bridge = Scene.Add<BridgeCollider>("Bridge");
        var collider = bike.AddComponent<Collider>();
        bridge.gameObject.SendMessage("OnTriggerEnter", collider);
        // collided is a static field, so the state is read from the class rather than from the
        // bridge.
        Assert.True(BridgeCollider.collided);
        bridge.gameObject.SendMessage("OnTriggerExit", collider);
        Assert.False(BridgeCollider.collided);
    }

    static Bike_Selection_button_Script DriveButton(string name, float x)
    {
        var button = Scene.Texture(name, x).gameObject.AddComponent<Bike_Selection_button_Script>();
        // Pressed doubles x and y, so the button's scale shows which look is active.
        button.normal = Vector3.one;
        button.press = new Vector3(2, 2, 1);
        return button;
    }

    [Fact]
    public void DriveButtonsFollowTouchesAndTheMouse()
    {
        // forward and reverse are static and are reset so that values from other tests do not
        // carry over.
        Bike_Selection_button_Script.forward = Bike_Selection_button_Script.reverse = false;
        Application.platform = RuntimePlatform.Android;
        var race = DriveButton("race", 0);
        DriveButton("brake", 200);
        // A touch on race sets forward and the pressed scale. A touch elsewhere restores the scale
        // but keeps forward, which clears only when no touch remains.
        Scene.Touch(Scene.Centre(race), TouchPhase.Began);
        Assert.True(Bike_Selection_button_Script.forward);
        Assert.False(Bike_Selection_button_Script.reverse);
        Assert.Equal(race.press, race.transform.localScale);
        Scene.Touch(new Vector3(500, 500, 0), TouchPhase.Stationary);
        Assert.Equal(race.normal, race.transform.localScale);
        Assert.True(Bike_Selection_button_Script.forward);
        Input.touches.Clear();
        Engine.Step(0.1f);
        Assert.False(Bike_Selection_button_Script.forward);

        // After clearing the scene on the editor platform, the mouse drives brake: holding sets
        // reverse and the pressed scale, and release clears both.
        Engine.Clear();
        Application.platform = RuntimePlatform.WindowsEditor;
        var brake = DriveButton("brake", 200);
        Input.mousePosition = Scene.Centre(brake);
        Input.mouseHeld = true;
        Engine.Step(0.1f);
        Assert.True(Bike_Selection_button_Script.reverse);
        Assert.Equal(brake.press, brake.transform.localScale);
        Input.mouseHeld = false;
        Engine.Step(0.1f);
        Assert.False(Bike_Selection_button_Script.reverse);
        Assert.Equal(brake.normal, brake.transform.localScale);
    }
}
