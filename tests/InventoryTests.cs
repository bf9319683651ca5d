/*
 * Checks the item scripts against a shared setup. Every test starts from a reset engine and a
 * database that holds one weapon item, the sword, with id 7 and levels 2 to 4, whose model is a
 * scene object. The tests act by stepping the engine or by sending OnClick messages. They then
 * check equipment slots, the children of attachment points and label texts.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class InventoryTests
{
    readonly InvDatabase database;
    readonly GameObject swordModel;
    readonly InvBaseItem sword;

    /// <summary>
    /// xUnit builds a new instance for each test, so Engine.Reset gives every test an empty scene
    /// before the database is added. The sword is the only item, so any lookup by id or random pick
    /// can only find it.
    /// </summary>
    public InventoryTests()
    {
        Engine.Reset();
        database = Scene.Add<InvDatabase>("ItemDatabase");
        swordModel = new GameObject("SwordModel");
        sword = new InvBaseItem { id = 7, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 2, maxItemLevel = 4, model = swordModel };
        database.items.Add(sword);
    }

    static InvAttachmentPoint Point(GameObject owner, InvBaseItem.Slot slot)
    {
        // The object is named after the slot, for example "WeaponPoint". Parenting it under the
        // owner is what lets the EquipItems test expect the sword clone under this point.
        var point = Scene.Add<InvAttachmentPoint>(slot + "Point");
        point.slot = slot;
        point.transform.parent = owner.transform;
        return point;
    }

    [Fact]
    public void EquipItemsEquipsKnownIdsWarnsOfUnknownOnesAndRemovesItself()
    {
        var hero = new GameObject("Hero");
        var point = Point(hero, InvBaseItem.Slot.Weapon);
        // Id 99 is missing and id 7 exists, so one step covers both a failed and a successful
        // lookup, and shows that a missing id does not stop the next one.
        hero.AddComponent<EquipItems>().itemIDs = new[] { 99, 7 };
        var log = new StringWriter();
        var console = Console.Out;
        // The warning goes to standard output, so output is captured into log. The finally block
        // restores the previous writer even if the step throws.
        Console.SetOut(log);
        try { Engine.Step(0.1f); } finally { Console.SetOut(console); }

        Assert.Contains("Can't resolve the item ID of 99", log.ToString());
        Assert.Null(hero.GetComponent<EquipItems>());
        var item = hero.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Weapon);
        Assert.Same(sword, item.baseItem);
        // Quality and level are random, so they are checked as ranges: quality 0 to 11, and level
        // within the sword's 2 to 4.
        Assert.InRange((int)item.quality, 0, 11);
        Assert.InRange(item.itemLevel, 2, 4);
        Assert.Equal("SwordModel(Clone)", point.transform.GetChild(0).name);
    }

    [Fact]
    public void EquipRandomItemEquipsFromTheFirstDatabaseOnlyWhenItCan()
    {
        var button = Scene.Add<EquipRandomItem>("Button");
        // This click comes before any equipment is assigned and must not throw. Only the second
        // click, after equipment is set, equips the sword.
        button.gameObject.SendMessage("OnClick");
        var equipment = Scene.Add<InvEquipment>("Hero");
        button.equipment = equipment;
        button.gameObject.SendMessage("OnClick");
        Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem);

        // Emptying the slot and the database shows that a click with nothing to pick leaves the
        // slot null.
        equipment.Replace(InvBaseItem.Slot.Weapon, null);
        database.items.Clear();
        button.gameObject.SendMessage("OnClick");
        Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
    }

    [Fact]
    public void AttachmentPointKeepsReplacesAndRemovesItsModel()
    {
        var point = Point(new GameObject("Hero"), InvBaseItem.Slot.Weapon);
        point.transform.position = new Vector3(5, 0, 0);
        // The point sits at world x 5, so a zero local position proves the clone is placed
        // relative to the point, not at the world origin.
        var child = point.Attach(swordModel);
        Assert.Equal((Vector3.zero, Quaternion.identity, Vector3.one), (child.transform.localPosition, child.transform.localRotation, child.transform.localScale));
        Assert.Same(point.transform, child.transform.parent);
        // Attaching the same model again returns the existing child. A different model replaces
        // it, so childCount stays 1. Attaching null removes the child.
        Assert.Same(child, point.Attach(swordModel));
        point.Attach(new GameObject("AxeModel"));
        Assert.Equal((1, "AxeModel(Clone)"), (point.transform.childCount, point.transform.GetChild(0).name));
        point.Attach(null);
        Assert.Equal(0, point.transform.childCount);
    }

    [Fact]
    public void ClickingSlotsCarriesAnItemFromStorageToEquipment()
    {
        var storage = Scene.Add<UIItemStorage>("Backpack");
        storage.Replace(0, new InvGameItem(7, sword));
        var equipment = Scene.Add<InvEquipment>("Hero");
        var storageSlot = Scene.Add<UIStorageSlot>("BackpackSlot");
        (storageSlot.storage, storageSlot.label) = (storage, Scene.Add<UILabel>("BackpackLabel"));
        var weaponSlot = Scene.Add<UIEquipmentSlot>("WeaponSlot");
        (weaponSlot.equipment, weaponSlot.slot, weaponSlot.label) = (equipment, InvBaseItem.Slot.Weapon, Scene.Add<UILabel>("WeaponLabel"));
        var emptySlot = Scene.Add<UIEquipmentSlot>("Unassigned");
        emptySlot.label = Scene.Add<UILabel>("UnassignedLabel");
        // Labels change only when the engine steps. Storage index 0 shows the sword, and the
        // weapon slot starts blank.
        Engine.Step(0.1f);
        Assert.Equal(("Sword", ""), (storageSlot.label.text, weaponSlot.label.text));

        storageSlot.gameObject.SendMessage("OnClick");
        // Clicking a slot with no equipment or slot set while carrying the sword must neither drop
        // it nor show it. All three labels stay blank, and the later weapon-slot click still
        // places the sword.
        emptySlot.gameObject.SendMessage("OnClick");
        Engine.Step(0.1f);
        Assert.Equal(("", "", ""), (storageSlot.label.text, weaponSlot.label.text, emptySlot.label.text));
        weaponSlot.gameObject.SendMessage("OnClick");
        Engine.Step(0.1f);
        Assert.Equal(("", "Sword"), (storageSlot.label.text, weaponSlot.label.text));
        // Storage index 0 is now empty, so the sword moved rather than being duplicated.
        Assert.Null(storage.GetItem(0));
    }
}
