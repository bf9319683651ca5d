/*
 * Tracks lap progress for the object it sits on. Checkpoints touched are kept as a comma-separated
 * name list in PlayerPrefs. Reaching a Finish-tagged object with 1, 2 and 3 in that list saves the
 * best time and tells LapTimer the level is complete. Numbered wrongpathcheck markers set a
 * blinking Wrong Side warning when the numbers go backwards. Trigger and collision entries run the
 * same logic.
 */
using UnityEngine;
using System.Collections;

public class Finish_Line : MonoBehaviour {
	/// <summary>
	/// Static, so every instance shares the last marker numbers; Start resets both to 1.
	/// </summary>
	public static int currentpoint=1,prepoint=1;
	int blickCounter;
	public GUIText notificationMassage,wrongMassage;
	string key="Check_Point";
	string wrongMsg=string.Empty;
	
	void Start () {
		// Clearing the list at scene start means checkpoints from a previous run do not count.
		PlayerPrefs.SetString(key,string.Empty);
		PlayerPrefs.SetString("start",string.Empty);
		currentpoint=1;
		prepoint=1;
		InvokeRepeating("blickWrongText",0,0.3f);
	}
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.name=="Start"){
			PlayerPrefs.SetString("start","1");
		}
		if (other.gameObject.tag == "Finish"){
			string value=PlayerPrefs.GetString(key);
			string[] points=value.Split(',');
			System.Collections.ArrayList points_arry =new System.Collections.ArrayList(points);
			if(points_arry.Contains("1") && points_arry.Contains("2") && points_arry.Contains("3")){
				// Store best time in prefs for comparing Time 
				int oldtime=PlayerPrefs.GetInt("time",0);
				// A stored time of 0 means no record yet, so the first finish always saves.
				if((LapTimer.totTime<=oldtime)||(oldtime==0)){
					PlayerPrefs.SetInt("time",LapTimer.totTime);
				}
				LapTimer.isTimeUp = true;
				LapTimer.isLevelComp = true;
			}else{
				notificationMassage.text="Complete All Check Points";
				Invoke("removeMassage",1.0f);
			}
			Debug.Log(value);
		}
		if (other.gameObject.tag == "CheckPoint"){
			string value=PlayerPrefs.GetString(key);
			string[] points=value.Split(',');
			System.Collections.ArrayList points_arry =new System.Collections.ArrayList(points);
			// Example: an empty list plus 2 gives "2", then 1 gives "2,1", and touching 2 again
			// leaves it unchanged.
			if(value ==string.Empty || value==null){
				value=other.gameObject.name;
			}else if(!points_arry.Contains(other.gameObject.name)){
				value=value+","+other.gameObject.name;
			}
			PlayerPrefs.SetString(key,value);
			notificationMassage.text=other.gameObject.name+" Check Point";
			Invoke("removeMassage",1.0f);
		}
		if(other.gameObject.tag =="wrongpathcheck"){
				// Marker names must be integers; int.Parse throws on anything else.
				currentpoint=int.Parse(other.gameObject.name);
				// Going from 54 to 1 is the lap wrapping forward, so it clears the warning instead
				// of counting as 1 < 54.
				if(prepoint==54 && currentpoint==1){
					prepoint=currentpoint;
					wrongMsg=string.Empty;
					return;
				}
				if(currentpoint<prepoint){
					wrongMsg="Wrong Side..";
				}else {
					wrongMsg=string.Empty;
				}
				// Going from 1 (or 0) to 54 is the wrap crossed backwards. Otherwise, for example,
				// 10 then 9 warns and 9 then 10 clears.
				if(currentpoint==54){
					if(prepoint ==1 || prepoint==0){
						wrongMsg="Wrong Side..";
					}
				}
				prepoint=currentpoint;
		}
	}
	void removeMassage(){
		notificationMassage.text=string.Empty;
	}
	void blickWrongText(){
		// Called every 0.3 s, so the warning alternates with blank and completes one blink every
		// 0.6 s; an empty wrongMsg shows nothing.
		if(blickCounter%2==0){
			wrongMassage.text=wrongMsg;
		}else{
			wrongMassage.text=string.Empty;
		}
		blickCounter++;
	}
	void OnCollisionEnter(Collision col) {
		// Touching Start as a solid collision clears the flag that a trigger entry sets.
		if(col.gameObject.name=="Start"){
			PlayerPrefs.SetString("start",string.Empty);
		}
		if (col.gameObject.tag == "Finish"){
			string value=PlayerPrefs.GetString(key);
			string[] points=value.Split(',');
			System.Collections.ArrayList points_arry =new System.Collections.ArrayList(points);
			if(points_arry.Contains("1") && points_arry.Contains("2") && points_arry.Contains("3")){
				// Store best time in prefs for comparing Time 
				int oldtime=PlayerPrefs.GetInt("time",0);
				if((LapTimer.totTime<=oldtime)||(oldtime==0)){
					PlayerPrefs.SetInt("time",LapTimer.totTime);
				}
				LapTimer.isTimeUp = true;
				LapTimer.isLevelComp = true;
			}else{
				notificationMassage.text="Complete All Check Points";
				Invoke("removeMassage",1.0f);
			}
			Debug.Log(value);
		}
		if (col.gameObject.tag == "CheckPoint"){
			string value=PlayerPrefs.GetString(key);
			string[] points=value.Split(',');
			System.Collections.ArrayList points_arry =new System.Collections.ArrayList(points);
			if(value ==string.Empty || value==null){
				value=col.gameObject.name;
			}else if(!points_arry.Contains(col.gameObject.name)){
				value=value+","+col.gameObject.name;
			}
			PlayerPrefs.SetString(key,value);
			notificationMassage.text=col.gameObject.name+" Completed";
			Invoke("removeMassage",1.0f);
		}
		if(col.gameObject.tag =="wrongpathcheck"){
				currentpoint=int.Parse(col.gameObject.name);
				Debug.Log(currentpoint+" , "+ prepoint);
				if(prepoint==54 && currentpoint==1){
					prepoint=currentpoint;
					wrongMsg=string.Empty;
					return;
				}
				if(currentpoint<prepoint){
					wrongMsg="Wrong Side..";
				}else {
					wrongMsg=string.Empty;
				}
				if(currentpoint==54){
					if(prepoint ==1 || prepoint==0){
						wrongMsg="Wrong Side..";
					}
				}
				prepoint=currentpoint;
		}
	}
}
