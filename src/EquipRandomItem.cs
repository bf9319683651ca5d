using UnityEngine;

/// <summary>
/// Gives or removes random items to/from the equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the list of all available items
		var items = InvDatabase.list[0].items;
		// Without this, Random.Range(0, 0) would return index 0 on an empty list.
		if (items.Count == 0) return;

		int qualityLevels = 12;

		// Pick a random item
		int id = Random.Range(0, items.Count);
		InvBaseItem bi = items[id];
		InvGameItem item = new InvGameItem(id, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
