/*
 * Checks the main menu buttons, the sensitivity setting, the level-complete buttons and the sizing
 * of menu text. Each button is a GUITexture with an AudioSource, plus a ButtonTouch or
 * CompBtnScript whose object name selects its action. It is given a normal and a pressed look, a
 * click sound, one settings dialog and the sensitivity label. Buttons are driven through the Scene
 * helpers, and results are read from Application, AdManager, PlayerPrefs, the button's AudioSource
 * and the label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    readonly GameObject[] dialog;
    readonly UILabel sensText;
    readonly AudioClip click = new AudioClip { name = "click" };
    readonly Texture2D[] looks = { new Texture2D { name = "normal" }, new Texture2D { name = "pressed" } };

    public MenuTests()
    {
        Engine.Reset();
        // The dialog starts hidden, because an open dialog blocks the main buttons.
        dialog = new[] { new GameObject("SettingPanel") };
        dialog[0].SetActive(false);
        sensText = Scene.Add<UILabel>("SensText");
    }

    ButtonTouch Button(string name, float x)
    {
        // Scene.Texture makes a 100 by 100 inset at x, so buttons placed 100 apart never overlap
        // and Centre hits only one of them.
        var button = Scene.Texture(name, x).gameObject.AddComponent<ButtonTouch>();
        (button.buttonTex, button.btnSound, button.settingDialog, button.sensText) = (looks, click, dialog, sensText);
        return button;
    }

    [Fact]
    public void MainMenuButtonsFireOnReleaseAndTheOpenDialogBlocksThem()
    {
        var play = Button("PlayBtn", 0);
        var setting = Button("Setting", 100);
        var rate = Button("Rate", 200);
        var more = Button("More", 300);
        // While the mouse is held over Play, the pressed look shows but no level loads (it stays
        // -1). Level 1 loads and the click plays only on release.
        Input.mousePosition = Scene.Centre(play);
        Input.mouseHeld = true;
        Engine.Step(0.1f);
        Assert.Same(looks[1], play.guiTexture.texture);
        Assert.Equal(-1, Application.loadedLevel);
        Input.mouseHeld = false;
        Engine.Step(0.1f);
        Assert.Same(looks[0], play.guiTexture.texture);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(new[] { click }, play.GetComponent<AudioSource>().played);

        // AdManager.requests is a running count that persists across tests, so it is compared with
        // the value read here.
        int ads = AdManager.requests;
        Application.loadedLevel = -1;
        Scene.Click(setting);
        Assert.True(dialog[0].activeSelf);
        // With the dialog open, Play and Rate do nothing. The request count rises by one over the
        // Setting, Play and Rate clicks.
        Scene.Click(play);
        Scene.Click(rate);
        Assert.Equal(-1, Application.loadedLevel);
        Assert.Null(Application.openedURL);
        Assert.Equal(ads + 1, AdManager.requests);

        dialog[0].SetActive(false);
        // Once the dialog is hidden, Rate and More open their store pages, and the count rises by
        // two more.
        Scene.Click(rate);
        Assert.Contains("details?id=", Application.openedURL);
        Scene.Click(more);
        Assert.Contains("dev?id=", Application.openedURL);
        Assert.Equal(ads + 3, AdManager.requests);
    }

    [Fact]
    public void EscapeHidesTheOpenDialogAndOtherwiseQuits()
    {
        Button("PlayBtn", 0);
        dialog[0].SetActive(true);
        // The first Escape only hides the open dialog. The second, with nothing open, requests
        // quit.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        Assert.False(dialog[0].activeSelf);
        Assert.False(Application.quitRequested);
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SensitivitySteppedSavedAndReadBack()
    {
        Button("Setting", 0);
        var plus = Button("PlusBtn", 100);
        var save = Button("SaveBtn", 300);
        // With nothing saved, the first step shows 50 %. Each Plus click adds 1 and plays the
        // click sound.
        Engine.Step(0.1f);
        Assert.Equal("50 %", sensText.text);
        Scene.Click(plus);
        Scene.Click(plus);
        Assert.Equal("52 %", sensText.text);
        Assert.Equal(new[] { click, click }, plus.GetComponent<AudioSource>().played);
        dialog[0].SetActive(true);
        // Save stores the value under "sonsitivity" and hides the dialog. A new button reads the
        // value back on its first step, so the label returns to 52 %.
        Scene.Click(save);
        Assert.Equal(52, PlayerPrefs.GetInt("sonsitivity"));
        Assert.False(dialog[0].activeSelf);

        sensText.text = "";
        Button("MinuBtn", 200);
        Engine.Step(0.1f);
        Assert.Equal("52 %", sensText.text);
    }

    [Fact]
    public void SensitivityStaysWithin1And100AndChangesColourAt50And80()
    {
        // Each row saves a value, builds a fresh button, steps once so the value loads, then
        // presses once. 100 up stays 100 (red); 81 down gives 80 (yellow); 51 down gives 50
        // (green); 1 down stays 1 (green).
        var steps = new (int saved, bool up, string text, Color colour)[]
        {
            (100, true, "100 %", Color.red), (81, false, "80 %", Color.yellow),
            (51, false, "50 %", Color.green), (1, false, "1 %", Color.green),
        };
        foreach (var (saved, up, text, colour) in steps)
        {
            PlayerPrefs.SetInt("sonsitivity", saved);
            var button = Button("PlusBtn", 0);
            Engine.Step(0.1f);
            // Calling onPositive and onNegative directly tests the value limits without going
            // through input.
            if (up) button.onPositive(); else button.onNegative();
            Assert.Equal((text, colour), (sensText.text, sensText.color));
        }
    }

    [Fact]
    public void HoldingASensitivityButtonOnATouchScreenRepeats()
    {
        Application.platform = RuntimePlatform.Android;
        var minus = Button("MinuBtn", 0);
        Engine.Step(0.1f);
        // On Android, a Began touch followed by four Stationary frames takes 50 down to 45.
        // Holding therefore lowers the value by one on each of the five frames.
        Scene.Touch(Scene.Centre(minus), TouchPhase.Began);
        for (int frame = 0; frame < 4; frame++) Scene.Touch(Scene.Centre(minus), TouchPhase.Stationary);
        Assert.Equal("45 %", sensText.text);
    }

    [Fact]
    public void ATouchThatSlidesOffBeforeReleaseDoesNotFire()
    {
        Application.platform = RuntimePlatform.Android;
        var rate = Button("Rate", 0);
        Scene.Touch(Scene.Centre(rate), TouchPhase.Began);
        Assert.Same(looks[1], rate.guiTexture.texture);
        // Sliding off the button restores the normal look, and ending the touch there opens
        // nothing. An Ended touch over the button then fires, even without a new Began.
        Scene.Touch(new Vector3(500, 50, 0), TouchPhase.Moved);
        Assert.Same(looks[0], rate.guiTexture.texture);
        Scene.Touch(new Vector3(500, 50, 0), TouchPhase.Ended);
        Assert.Null(Application.openedURL);
        Scene.Touch(Scene.Centre(rate), TouchPhase.Ended);
        Assert.NotNull(Application.openedURL);
    }

    [Fact]
    public void LevelCompleteButtonsResumeTimeAndLoadTheirLevel()
    {
        // Replay should load level 2 and Home level 0. Each run clears the scene and sets
        // timeScale to 0, to check that the click restores it to 1.
        foreach (var (name, level) in new[] { ("Replay", 2), ("Home", 0) })
        {
            Engine.Clear();
            var button = Scene.Texture(name, 0).gameObject.AddComponent<CompBtnScript>();
            (button.buttonTex, button.btnSound) = (looks, click);
            Time.timeScale = 0;
            int ads = AdManager.requests;
            Scene.Click(button);
            Assert.Equal((1f, level, ads + 1), (Time.timeScale, Application.loadedLevel, AdManager.requests));
            Assert.Equal(new[] { click }, button.GetComponent<AudioSource>().played);
        }
    }

    [Fact]
    public void MenuTextSizeFollowsTheScreenWidth()
    {
        var menu = Scene.Add<MenuController>("MenuController");
        menu.text = new[] { Scene.Add<GUIText>("Hint") };
        menu.titleText = new[] { Scene.Add<GUIText>("Title") };
        Engine.Step(0.1f);
        // The expected sizes are 35 for text and 48 for titles at the screen width the engine
        // reports.
        Assert.Equal((35, 48), (menu.text[0].fontSize, menu.titleText[0].fontSize));
    }
}
