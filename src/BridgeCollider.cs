using UnityEngine;

public class BridgeCollider : MonoBehaviour {
	/// <summary>
	/// Static, so every bridge trigger shares one flag, and any trigger exit clears it.
	/// </summary>
	public static bool collided=false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		collided=true;
		Debug.Log( "YES" );
		}
	void OnTriggerExit(Collider other){
		collided=false;
		Debug.Log( "No" );
		}
}
