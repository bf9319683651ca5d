using UnityEngine;

/// <summary>
/// Instantly equip every item in the list.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Make sure there is an equipment component
			InvEquipment eq = GetComponent<InvEquipment>();
			// Adds an equipment component if the object has none.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();
			int qualityLevels = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(id, bi);
					// The int overload of Random.Range excludes qualityLevels, so quality is 0 to 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Removes only this script, so the items are equipped once while the equipment stays.
		Destroy(this);
	}
}
