using UnityEngine;

/// <summary>
/// This script should be attached to an empty game object within the model. It's used to attach different items to the model.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Create the visible prefab, attaching it to the object.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab again keeps the existing child. A null prefab only destroys it.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform c = mChild.transform;

				// Local values are reset after parenting so the copy sits exactly on this point
				// with unit scale.
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
