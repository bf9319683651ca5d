/*
 * Scales a GUITexture button while the first touch or the left mouse button is over it, and raises
 * the static forward or reverse flag when the texture is named "race" or "brake". Update turns
 * each input phase into a checkHitImage call with either the press or the normal scale. On mobile
 * the flags clear only on frames with no touches at all; in the editor they clear on mouse
 * release.
 */
using UnityEngine;

public class Bike_Selection_button_Script : MonoBehaviour
{
    private bool playOnce;
    public Vector3 normal;
    public Vector3 press;
    /// <summary>
    /// Static, so every instance shares these flags, and any instance that clears them clears both,
    /// not just its own.
    /// </summary>
    static public bool forward = false, reverse;
    private string name;
    public GameObject car;

    /// <summary>
    /// Read once when the component is created, so the input branch in Update is fixed for the
    /// object's lifetime.
    /// </summary>
    private RuntimePlatform platform = Application.platform;

    void Start()
    {
    }

    void Update()
    {
    if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    playOnce = false;
                    checkHitImage(Input.GetTouch(0).position, press);
                }
                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                {
                    checkHitImage(Input.GetTouch(0).position, press);
                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    checkHitImage(Input.GetTouch(0).position, normal);
                }
            }
            else
            {
                forward = false;
                reverse = false;
            }
        }
        else if(platform == RuntimePlatform.WindowsEditor)
        {
        	// Down and held both apply the press scale, so the button stays enlarged for the whole
        	// drag; release restores normal.
        	if(Input.GetMouseButtonDown(0))
        	{
        		playOnce = false;
                checkHitImage(Input.mousePosition, press);	
        	}
        	if(Input.GetMouseButton(0))
        	{
        		checkHitImage(Input.mousePosition, press);
        	}
        	if(Input.GetMouseButtonUp(0))
        	{
        		checkHitImage(Input.mousePosition, normal);
        		forward = false;
                reverse = false;
        	}
        }
    }

    private void checkHitImage(Vector2 position, Vector3 size)
    {
	    // A miss resets the scale to normal even when press was requested, so sliding off shrinks
	    // the button, but a flag already set stays set.
	    if (this.guiTexture.HitTest(position)) {
	        transform.localScale = size;
	        if (this.guiTexture.name == "race")
	            forward = true;
	        if (this.guiTexture.name == "brake")
	            reverse = true;
	    } else {
	        transform.localScale = normal;
	    }
    }
}
