/*
 * Drives menu buttons and a shared sensitivity setting. Each instance swaps its GUITexture between
 * buttonTex[0] (normal) and buttonTex[1] (pressed) as the first touch or mouse interacts with it,
 * then dispatches on the texture's name through onTouchButton. Sensitivity is a static value
 * loaded from PlayerPrefs in Start, stepped by plus and minus buttons, colored by range, and
 * written back only by the save button. While the first settingDialog object is active, only
 * minus, plus and save respond, and Escape closes the dialog instead of quitting.
 */
using UnityEngine;

public class ButtonTouch : MonoBehaviour
{
    public Texture2D[] buttonTex;
    public AudioClip btnSound;
    public GameObject[] settingDialog;
	public UILabel sensText;

    /// <summary>
    /// Shared by every button instance; each instance's Start reloads it and rewrites the label.
    /// </summary>
    static int sValue = 0;
    private int control;
	private string soundState="NORMAL";
    private RuntimePlatform platform = Application.platform;

    void Start()
    {
        // Falls back to 50 when the key has never been saved.
        sValue = PlayerPrefs.GetInt("sonsitivity", 50);
        sensText.text = string.Empty+sValue+" %";
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if(settingDialog[0].activeSelf){
                setSettingDialog(false);
            }else{
                Application.Quit();
            }
        }
        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {                    
                    if (this.guiTexture.HitTest(Input.GetTouch(0).position))
                    {
                        this.guiTexture.texture = buttonTex[1];
                        // Plus and minus fire on Began and again on every Stationary or Moved
                        // frame, so holding repeats one step per frame; a quick tap also fires on
                        // Ended, giving two steps.
                        if(this.guiTexture.name=="PlusBtn" || this.guiTexture.name=="MinuBtn")
                            onTouchButton(this.guiTexture.name);
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (this.guiTexture.HitTest(Input.GetTouch(0).position))
                    {
                        this.guiTexture.texture = buttonTex[1];
                        if(this.guiTexture.name=="PlusBtn" || this.guiTexture.name=="MinuBtn")
                            onTouchButton(this.guiTexture.name);
                    }
                    else
                    {
                        this.guiTexture.texture = buttonTex[0];
                    }
                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (this.guiTexture.HitTest(Input.GetTouch(0).position))
                    {
                        this.guiTexture.texture = buttonTex[0];
                        onTouchButton(this.guiTexture.name);
                    }
                }
            }
        }
        else if (platform == RuntimePlatform.WindowsEditor)
        {
        	// In the editor the press only swaps the texture; actions fire once on release over
        	// the button.
        	if(Input.GetMouseButtonDown(0))
        	{
        		if(this.guiTexture.HitTest(Input.mousePosition))
        		{
        			this.guiTexture.texture = buttonTex[1];      		
        		}

        	}
        	if(Input.GetMouseButtonUp(0))
        	{
        		if(this.guiTexture.HitTest(Input.mousePosition))
        		{
        			this.guiTexture.texture = buttonTex[0];
        			onTouchButton(this.guiTexture.name);        		
        		}

        	}
        }
    }
	public void onPositive()
	{
		// Steps keep the value within 1 to 100 as long as it starts inside that range.
		if(sValue<100)
		{
			sValue++;
		}
		changeTextColor();
		sensText.text = string.Empty+sValue+" %";
	}

    public void onNegative()
    {
     	if(sValue>1)
	    {
	       sValue--;     
	    }   
	    changeTextColor();     
     	sensText.text = string.Empty+sValue+" %";  
    }
    private void changeTextColor(){
    	// Bands: 81 to 100 red, 51 to 80 yellow, 1 to 50 green; for example 80 is yellow and 81 is
    	// red.
    	if(sValue>80)
	    {
	       sensText.color=Color.red;
	    	       
	    }else if(sValue>50){
	        sensText.color=Color.yellow;
	    }else{
	        sensText.color=Color.green;
	    }
    }

    public void onTouchButton(string buttonName)
    {
    	if(buttonName=="MinuBtn")
    	{
    		playSound(btnSound);
    		onNegative();
    		return;
    	}
    	if(buttonName=="PlusBtn"){
    		playSound(btnSound);
    	    onPositive();
    	    return;
    	}
    	if(buttonName=="SaveBtn")
    	{
    		playSound(btnSound);
    		saveValue();
    		return;
    	}
        // Placed after the dialog's own buttons so they keep working while the dialog blocks
        // everything below.
        if (settingDialog[0].activeSelf)
        {
            return;
        }
        if (buttonName == "PlayBtn")
        {
        	playSound(btnSound);
            playGame();
            return;
        }
        if (buttonName == "Setting")
        {
            // The only menu action here that plays no button sound.
            settings();
            return;
        }
        if (buttonName == "Rate")
        {
        	playSound(btnSound);
            rateGame();
            return;
        }
        if (buttonName == "More")
        {
        	playSound(btnSound);
            moreGames();
            return;
        }

    }

    public void playGame()
    {
        showAds();
        // Loads the scene at build index 1 right after requesting an ad.
        Application.LoadLevel(1);
    }
    private void playSound(AudioClip clip)
    {
        // soundState starts as "NORMAL", so the button sound plays.
        if (soundState == "NORMAL")
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
    
    public void settings()
    {
        showAds();
        setSettingDialog(true);
    }
    public void rateGame()
    {
        showAds();
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }
    public void saveValue()
    {
        // Only this call persists the value; closing with Escape leaves PlayerPrefs untouched,
        // though the static value keeps the change until a Start reloads it.
        PlayerPrefs.SetInt("sonsitivity",sValue);
        setSettingDialog(false);
    }

    private void setSettingDialog(bool state)
    {
        // Every dialog object is toggled together, with element 0 doubling as the open or closed
        // indicator.
        for (int i = 0; i < settingDialog.Length; i++)
        {
            settingDialog[i].SetActive(state);
        }
    }

    public void moreGames()
    {
        showAds();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID&hl=en");
    }
    private void showAds()
    {
        AdManager.showAdMobAd();
    }

}
