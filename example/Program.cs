// The start: builds each scene in code, as a scene file would hold it, plays it with the engine
// stand-in's frame step, gives the input a player would, and prints what a player sees and hears.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each scene is built in code, stepped in 0.1 s frames and given a player's input. What is printed
/// is what a player would see and hear.
/// </summary>
static class Program
{
    /// <summary>
    /// Each call makes a new GameObject with that name and one T on it, so no two calls share an
    /// object.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static void Main()
    {
        Race(1, 0);
        // The second race waits three extra seconds before the finish, so its lap can be compared
        // with the best saved by a faster one.
        Race(2, 3);
        LevelComplete();
        Menu();
        Inventory();
    }

    /// <summary>A whole race; slower adds seconds before the finish.</summary>
    static void Race(int number, int slower)
    {
        // Each race starts from an empty scene. The static race state is reset by the Start
        // methods of Finish_Line and LapTimer.
        Engine.Clear();
        Application.platform = RuntimePlatform.Android;
        Console.WriteLine($"== Race {number}");
        var bike = new GameObject("QuadBike");
        var body = bike.AddComponent<Rigidbody>();
        bike.AddComponent<Collider>();
        var finishLine = bike.AddComponent<Finish_Line>();
        finishLine.notificationMassage = Add<GUIText>("Notification");
        finishLine.wrongMassage = Add<GUIText>("WrongWay");
        var checkPointText = Add<GUIText>("CheckPointText");
        bike.AddComponent<Set_Check_Point>().guitext = checkPointText;
        var timer = Add<LapTimer>("LapTimer");
        timer.quadBike = bike;
        timer.signalTexture1 = new Texture { name = "signal 1" };
        timer.signalTexture2 = new Texture { name = "signal 2" };
        timer.signalTexture3 = new Texture { name = "signal 3" };
        timer.signalTexture4 = new Texture { name = "signal GO" };
        var hud = Add<GameControllerScript>("GameController");
        hud.gameTime = Add<UILabel>("Time");
        hud.bestTime = Add<UILabel>("Best");
        hud.speedText = Add<UILabel>("Speed");
        hud.lCbestTime = Add<UILabel>("LevelCompleteBest");
        hud.lCTopTime = Add<UILabel>("LevelCompleteTime");
        hud.congrateText = Add<UILabel>("Congratulation");
        var race = Button<Bike_Selection_button_Script>("race", 1100);
        var brake = Button<Bike_Selection_button_Script>("brake", 20);
        var bridge = Add<BridgeCollider>("Bridge");

        // A trigger contact with a fresh object. Finish_Line looks only at the name and tag.
        void Meet(string name, string tag) => bike.SendMessage("OnTriggerEnter", new GameObject(name) { tag = tag }.AddComponent<Collider>());
        // All touches are replaced by one at the button's centre, so only that button's hit test
        // passes.
        void Touch(GUITexture button, TouchPhase phase)
        {
            Input.touches.Clear();
            Input.touches.Add(new Touch { position = Centre(button), phase = phase });
        }
        // One pass is one second of game time, made of the ten 0.1 s steps below.
        for (int second = 1; second <= 22 + slower; second++)
        {
            string happened = "";
            // Seconds up to 15 map to themselves, the next slower seconds map to 0 (no event), and
            // later ones shift back. With slower 3, second 20 plays case 17 and second 24 plays
            // case 21.
            switch (second <= 15 ? second : second > 15 + slower ? second - slower : 0)
            {
                case 8: Meet("Start", "Untagged"); happened = "passes Start"; break;
                case 9: Meet("1", "wrongpathcheck"); Touch(race.guiTexture, TouchPhase.Began); happened = "marker 1, touches race"; break;
                case 10: Meet("2", "wrongpathcheck"); Touch(race.guiTexture, TouchPhase.Stationary); happened = "marker 2, holds race"; break;
                // Going from marker 2 back to marker 1 makes currentpoint less than prepoint,
                // which raises the wrong-way warning.
                case 11: Meet("1", "wrongpathcheck"); Touch(brake.guiTexture, TouchPhase.Began); happened = "marker 1 again (backwards), touches brake"; break;
                case 12: Meet("2", "wrongpathcheck"); Touch(brake.guiTexture, TouchPhase.Ended); happened = "marker 2, releases brake"; break;
                case 13: Input.touches.Clear(); bridge.gameObject.SendMessage("OnTriggerEnter", bike.GetComponent<Collider>()); happened = "no touch, onto the bridge"; break;
                case 14: bridge.gameObject.SendMessage("OnTriggerExit", bike.GetComponent<Collider>()); happened = "off the bridge"; break;
                case 15: Meet("1", "CheckPoint"); happened = "checkpoint 1"; break;
                case 17: Meet("2", "CheckPoint"); happened = "checkpoint 2"; break;
                // Only checkpoints 1 and 2 are stored so far, so the finish is refused with a
                // notice.
                case 18: Meet("Finish", "Finish"); happened = "crosses the finish before checkpoint 3"; break;
                // This goes through the collision path, whose checkpoint notice reads "3
                // Completed".
                case 19: bike.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("3") { tag = "CheckPoint" } }); happened = "checkpoint 3 (collision)"; break;
                case 21: Meet("Finish", "Finish"); happened = "crosses the finish"; break;
            }
            // The bike stands until the countdown ends at 7 s. At second 9 the speed is 2.5 + 4 =
            // 6.5, which LapTimer shows as "12".
            body.velocity = new Vector3(second < 7 ? 0 : 2.5f + second % 5, 0, 0);
            // Timers and the blinking warning change between frames, so every frame of the second
            // is sampled.
            var seen = Enumerable.Range(0, 10).Select(_ =>
            {
                Engine.Step(0.1f);
                return (note: finishLine.notificationMassage.text, wrong: finishLine.wrongMassage.text);
            }).ToList();
            // The first non-empty note is shown, because the notice clears itself one second after
            // it is set.
            string note = seen.Select(f => f.note).FirstOrDefault(t => t != "") ?? "";
            // The value is null when the warning was blank in all ten frames. Otherwise it was on
            // for some frames.
            string wrong = seen.Select(f => f.wrong).FirstOrDefault(t => t != "");
            // The first thing drawn is the countdown signal, with its size.
            string signal = GUI.drawn.Count > 0 ? $"{GUI.drawn[0].texture.name} ({GUI.drawn[0].rect.width:0}x{GUI.drawn[0].rect.height:0})" : "-";
            Console.WriteLine($"{second,2}s signal: {signal,-18} time {hud.gameTime.text} speed {hud.speedText.text} best {hud.bestTime.text}"
                + $" | note '{note}' checkpoint '{checkPointText.text}'"
                + (wrong != null ? $" wrong way '{wrong}' blinking" : "")
                + $" | forward {Bike_Selection_button_Script.forward} reverse {Bike_Selection_button_Script.reverse}"
                + $" race x{race.transform.localScale.x} brake x{brake.transform.localScale.x} bridge {BridgeCollider.collided}"
                + (happened != "" ? $" <- {happened}" : ""));
        }
        Console.WriteLine($"saved best: {PlayerPrefs.GetInt("time")} s; level complete: {LapTimer.isLevelComp}; ad shown: {LapTimer.showUnityAd}");
        Console.WriteLine($"level complete: '{hud.congrateText.text}' time {hud.lCTopTime.text} best {hud.lCbestTime.text}");
    }

    static T Button<T>(string name, float x) where T : MonoBehaviour, new()
    {
        var texture = Add<GUITexture>(name);
        texture.pixelInset = new Rect(x, 20, 150, 100);
        // ButtonTouch plays its sound through this AudioSource, and Click reads the played clips
        // from it.
        texture.gameObject.AddComponent<AudioSource>();
        var script = texture.gameObject.AddComponent<T>();
        if (script is Bike_Selection_button_Script drive)
        {
            drive.normal = Vector3.one;
            drive.press = new Vector3(1.2f, 1.2f, 1);
        }
        return script;
    }

    /// <summary>
    /// This is the middle of pixelInset, so HitTest always passes. For x 10 it is (85, 70).
    /// </summary>
    static Vector3 Centre(GUITexture button) =>
        new Vector3(button.pixelInset.x + button.pixelInset.width / 2, button.pixelInset.y + button.pixelInset.height / 2, 0);

    /// <summary>A mouse click: press in one frame, release in the next.</summary>
    static void Click(GUITexture button)
    {
        // The button is pressed in one frame and released in the next, matching GetMouseButtonDown
        // and GetMouseButtonUp.
        Input.mousePosition = Centre(button);
        Input.mouseHeld = true;
        Engine.Step(0.1f);
        // This is read between the two frames, so it shows the pressed look before release
        // restores it.
        string pressed = button.texture?.name;
        Input.mouseHeld = false;
        Engine.Step(0.1f);
        var sounds = button.GetComponent<AudioSource>().played;
        Console.Write($"click {button.name}: pressed look '{pressed}', released '{button.texture?.name}', sound {(sounds.Count > 0 ? sounds.Last().name : "-")}; ");
        // Cleared so that the next click reports only its own sound.
        sounds.Clear();
    }

    static void LevelComplete()
    {
        Console.WriteLine("== Level-complete dialog");
        // Click drives the mouse, so the editor platform is set first.
        Application.platform = RuntimePlatform.WindowsEditor;
        foreach (var name in new[] { "Replay", "Home" })
        {
            // Each button starts from a paused game, so the printed time scale shows what the
            // click changed.
            Time.timeScale = 0;
            var button = Button<CompBtnScript>(name, name == "Home" ? 200 : 400);
            button.buttonTex = new[] { new Texture2D { name = "normal" }, new Texture2D { name = "pressed" } };
            button.btnSound = new AudioClip { name = "click" };
            Click(button.guiTexture);
            Console.WriteLine($"ads requested {AdManager.requests}, time scale {Time.timeScale}, level loaded {Application.loadedLevel}");
        }
    }

    static void Menu()
    {
        foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.WindowsEditor })
        {
            Engine.Clear();
            // This must come before the buttons are added. ButtonTouch copies Application.platform
            // into a field when it is constructed.
            Application.platform = platform;
            Console.WriteLine($"== Main menu ({platform})");
            var menu = Add<MenuController>("MenuController");
            menu.text = new[] { Add<GUIText>("Hint") };
            menu.titleText = new[] { Add<GUIText>("Title") };
            var sensText = Add<UILabel>("SensText");
            var names = new[] { "PlayBtn", "Setting", "Rate", "More", "PlusBtn", "MinuBtn", "SaveBtn" };
            // The buttons are 160 apart and 150 wide, so their hit areas never overlap.
            var buttons = names.Select((n, i) => Button<ButtonTouch>(n, 10 + 160 * i)).ToArray();
            // Element 0 (SettingPanel) is what ButtonTouch checks for visibility. The rest are the
            // label and PlusBtn, MinuBtn and SaveBtn.
            var dialog = new[] { new GameObject("SettingPanel"), sensText.gameObject }.Concat(buttons.Skip(4).Select(b => b.gameObject)).ToArray();
            foreach (var b in buttons)
            {
                b.buttonTex = new[] { new Texture2D { name = "normal" }, new Texture2D { name = "pressed" } };
                b.btnSound = new AudioClip { name = "click" };
                b.settingDialog = dialog;
                b.sensText = sensText;
                b.guiTexture.texture = b.buttonTex[0];
            }
            // The dialog starts hidden, otherwise it would block every button except Plus, Minus
            // and Save.
            foreach (var o in dialog) o.SetActive(false);
            // The first step runs every Start, which loads the saved sensitivity into the label.
            Engine.Step(0.1f);
            Console.WriteLine($"font sizes: text {menu.text[0].fontSize}, title {menu.titleText[0].fontSize}");
            GUITexture Named(string n) => buttons[Array.IndexOf(names, n)].guiTexture;
            void Show() => Console.WriteLine($"sensitivity '{sensText.text}' {sensText.color}, dialog shown {dialog[0].activeSelf}, ads {AdManager.requests}, level {Application.loadedLevel}, URL {Application.openedURL ?? "-"}, quit {Application.quitRequested}");
            if (platform == RuntimePlatform.Android)
            {
                // An Ended touch on the button is a release, which opens the dialog.
                Input.touches.Add(new Touch { position = Centre(Named("Setting")), phase = TouchPhase.Ended });
                Engine.Step(0.1f);
                Console.Write("touch Setting: ");
                Show();
                Input.touches.Clear();
                // One Began frame plus five Stationary frames each call onPositive. With no saved
                // value, 50 becomes 56, shown in yellow.
                Input.touches.Add(new Touch { position = Centre(Named("PlusBtn")), phase = TouchPhase.Began });
                Engine.Step(0.1f);
                // The element is replaced to change its phase, keeping the position.
                Input.touches[0] = new Touch { position = Input.touches[0].position, phase = TouchPhase.Stationary };
                for (int frame = 0; frame < 5; frame++) Engine.Step(0.1f);
                Console.Write("hold PlusBtn for 6 frames: ");
                Show();
                Input.touches.Clear();
                continue;
            }
            // PlayBtn is blocked while the dialog is open. SaveBtn stores the value and closes it,
            // so Rate and More then act. From 50, two plus and one minus save 51.
            foreach (var n in new[] { "Setting", "PlusBtn", "PlusBtn", "MinuBtn", "PlayBtn", "SaveBtn", "Rate", "More" })
            {
                Click(Named(n));
                Show();
            }
            // Cleared so that the Escape line does not show the URL left by More.
            Application.openedURL = null;
            // The dialog is closed at this point, so Escape requests a quit instead of closing it.
            Input.keysDown.Add(KeyCode.Escape);
            Engine.Step(0.1f);
            Console.Write("Escape: ");
            Show();
            Click(Named("PlayBtn"));
            Show();
        }
    }

    static void Inventory()
    {
        Engine.Clear();
        Console.WriteLine("== Inventory");
        var database = Add<InvDatabase>("ItemDatabase");
        database.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 1, maxItemLevel = 5, model = new GameObject("SwordModel") });
        database.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 3, maxItemLevel = 8, model = new GameObject("ShieldModel") });
        database.items.Add(new InvBaseItem { id = 3, name = "Helmet", slot = InvBaseItem.Slot.Head, minItemLevel = 2, maxItemLevel = 4 });
        var hero = new GameObject("Hero");
        var points = new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield }.Select(slot =>
        {
            var point = Add<InvAttachmentPoint>(slot + "Point");
            point.slot = slot;
            point.transform.parent = hero.transform;
            return point;
        }).ToArray();
        // Item 99 is not in the database, so only the sword and shield get equipped and a warning
        // is logged.
        hero.AddComponent<EquipItems>().itemIDs = new[] { 1, 2, 99 };
        // This step runs EquipItems.Start, which adds InvEquipment and then removes the EquipItems
        // script.
        Engine.Step(0.1f);
        var equipment = hero.GetComponent<InvEquipment>();
        void ShowEquipment(string when)
        {
            Console.WriteLine(when + ": " + string.Join(", ", new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head }
                .Select(s => equipment.GetItem(s)).Where(i => i != null)
                .Select(i => $"{i.baseItem.name} in {i.baseItem.slot}, quality {i.quality}, level {i.itemLevel}")));
            Console.WriteLine("  attached: " + string.Join(", ", points.Select(p => $"{p.name} holds {(p.transform.childCount > 0 ? p.transform.GetChild(0).name : "nothing")}")));
        }
        ShowEquipment($"EquipItems (still on Hero: {hero.GetComponent<EquipItems>() != null})");
        var randomButton = Add<EquipRandomItem>("RandomItemButton");
        randomButton.equipment = equipment;
        randomButton.gameObject.SendMessage("OnClick");
        ShowEquipment("after a click on EquipRandomItem");

        var storage = Add<UIItemStorage>("Backpack");
        storage.maxItemCount = 4;
        var boots = new InvBaseItem { id = 4, name = "Boots", slot = InvBaseItem.Slot.Feet };
        // Boots go into storage slot 0. The feet slot on the equipment is still empty.
        storage.Replace(0, new InvGameItem(4, boots) { itemLevel = 1 });
        var storageSlot = Add<UIStorageSlot>("BackpackSlot0");
        storageSlot.storage = storage;
        storageSlot.label = Add<UILabel>("BackpackSlot0Label");
        var feetSlot = Add<UIEquipmentSlot>("FeetSlot");
        feetSlot.equipment = equipment;
        feetSlot.slot = InvBaseItem.Slot.Feet;
        feetSlot.label = Add<UILabel>("FeetSlotLabel");
        void ShowSlots(string when)
        {
            Engine.Step(0.1f);
            Console.WriteLine($"{when}: backpack slot '{storageSlot.label.text}', feet slot '{feetSlot.label.text}'");
        }
        ShowSlots("slots");
        storageSlot.gameObject.SendMessage("OnClick");
        ShowSlots("after a click on the backpack slot");
        feetSlot.gameObject.SendMessage("OnClick");
        ShowSlots("after a click on the feet slot");
    }
}
