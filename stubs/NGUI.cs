// Stand-in for NGUI, the UI kit whose inventory example scripts and labels this project uses; no
// registry serves it here. Written from what the scripts call: labels, the item database, equipment
// with its attachment points, item storage and the item slots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public static class NGUITools
{
    /// <summary>Both min and max included.</summary>
    public static int RandomRange(int min, int max) => Random.Range(min, max + 1);
}

public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Head, Feet }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 1;
    /// <summary>The prefab attached to the character when the item is equipped.</summary>
    public GameObject model;
}

public class InvGameItem
{
    public enum Quality { Junk, Poor, Plain, Standard, Solid, Fine, Keen, Rare, Choice, Heroic, Mythic, Peerless }

    public InvBaseItem baseItem;
    public Quality quality;
    public int itemLevel;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.baseItem = baseItem;
    }
}

public class InvDatabase : MonoBehaviour
{
    public static readonly List<InvDatabase> list = new List<InvDatabase>();
    public List<InvBaseItem> items = new List<InvBaseItem>();

    void OnEnable() => list.Add(this);
    void OnDisable() => list.Remove(this);

    /// <summary>The item with this id in any database, else null.</summary>
    public static InvBaseItem FindByID(int id) => list.SelectMany(d => d.items).FirstOrDefault(i => i.id == id);
}

public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Puts the item in its base item's slot and returns what was there.</summary>
    public InvGameItem Equip(InvGameItem item) => Replace(item.baseItem.slot, item);

    /// <summary>Puts the item (or null) in the slot, attaches its model at the slot's attachment
    /// points, and returns what was there.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        InvGameItem previous = GetItem(slot);
        mItems[slot] = item;
        foreach (var point in GetComponentsInChildren<InvAttachmentPoint>())
            if (point.slot == slot) point.Attach(item?.baseItem.model);
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot) => mItems.TryGetValue(slot, out var item) ? item : null;
}

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    InvGameItem[] mItems;
    InvGameItem[] items => mItems ??= new InvGameItem[maxItemCount];

    public InvGameItem GetItem(int slot) => slot >= 0 && slot < items.Length ? items[slot] : null;

    /// <summary>Puts the item in the place and returns what was there; outside the places the
    /// item is handed back.</summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= items.Length) return item;
        InvGameItem previous = items[slot];
        items[slot] = item;
        return previous;
    }
}

public abstract class UIItemSlot : MonoBehaviour
{
    public UILabel label;
    /// <summary>The item picked up by a click and carried to the next slot clicked.</summary>
    static InvGameItem mCarried;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    void Update()
    {
        InvGameItem item = observedItem;
        label.text = item != null ? item.baseItem.name : "";
    }

    void OnClick() => mCarried = Replace(mCarried);
}
