/*
 * Drives a GUITexture button. Each frame it reads the first touch on Android and iPhone, or the
 * left mouse button in the Windows editor. It shows buttonTex[1] (pressed) while the pointer is
 * over the button and buttonTex[0] (normal) otherwise, and on release over it passes the object's
 * name to onTouchButton. Home loads scene 0 and Replay loads scene 2, each after a click sound and
 * an AdManager ad.
 */
using UnityEngine;

public class CompBtnScript : MonoBehaviour {
	
	public Texture2D[] buttonTex;
	public AudioClip btnSound;
	public GameObject[] compDialog;
	/// <summary>
	/// Read once when the component is created; any other platform gets no input handling at all.
	/// </summary>
	private RuntimePlatform platform = Application.platform;
	
	void Update () {
		if( Input.GetKeyDown (KeyCode.Escape)) {
			
		}
		if( platform==RuntimePlatform.Android || platform== RuntimePlatform.IPhonePlayer){
			if( Input.touchCount > 0 ){
				if( Input.GetTouch(0).phase==TouchPhase.Began){
					if( guiTexture.HitTest(Input.GetTouch(0).position)){
						guiTexture.texture=buttonTex[1];
						if(guiTexture.name=="PositiveButton"||guiTexture.name=="NegativeButton"){
							onTouchButton(guiTexture.name);
						
						}
					}
				}
				//Touch Move
				if( Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved ){
					if( guiTexture.HitTest(Input.GetTouch(0).position)){
						guiTexture.texture=buttonTex[1];
						if(guiTexture.name=="PositiveButton"||guiTexture.name=="NegativeButton"){
							onTouchButton(guiTexture.name);
						
						}
					}else{
						guiTexture.texture=buttonTex[0];
					}
				}
				
				//Touch End
				if( Input.GetTouch(0).phase == TouchPhase.Ended){
					// A touch counts only if it ends over the button, so dragging off cancels the
					// press.
					if( guiTexture.HitTest(Input.GetTouch(0).position)){
						guiTexture.texture=buttonTex[0];
						onTouchButton(guiTexture.name);
					}
				}
			}
		}else if( platform ==RuntimePlatform.WindowsEditor){
			if(Input.GetMouseButtonDown(0)){
				if(guiTexture.HitTest(Input.mousePosition))
					guiTexture.texture=buttonTex[1];
			}
			if(Input.GetMouseButtonUp(0)){
				if(guiTexture.HitTest(Input.mousePosition)){
					guiTexture.texture=buttonTex[0];
					onTouchButton(guiTexture.name);
				}
			}
		}
	}
	
	void setCompDialog(bool state){
		for(int i=0;i<compDialog.Length;i++){
			compDialog[i].SetActive(state);
		}
	}
	public void onTouchButton(string buttonName){
		if(buttonName=="Home"){
			playSound(btnSound);
			homeGame();
		}else if(buttonName=="Replay"){
			playSound(btnSound);
			replayGame();
		}
	}
	public void replayGame(){
		showAds();
		// Reset to normal speed so the loaded scene is not left paused or slowed by a timeScale
		// set earlier.
		Time.timeScale = 1;
		Application.LoadLevel(2);
	}
	public void homeGame(){
		showAds();
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}
	
	
	void playSound(AudioClip clip){
		// Needs an AudioSource on the same object.
		this.GetComponent<AudioSource>().PlayOneShot(clip);
	}
	void showAds(){
		AdManager.showAdMobAd();
	}
}
