/*
 * Sizes GUIText labels once at Start in proportion to screen width, titles larger than body text.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    private int sValue;
    private int control;
    public GUIText[] text;
    public GUIText[] titleText;
    private string soundState=string.Empty;
    void Start()
    {
        setFontSize();

    }
    void setFontSize()
    {
        for (int i = 0; i <text.Length; i++)
        {
            // At 1280 pixels wide, body text gets 35 (35.84 truncated) and titles 48 (48.64
            // truncated).
            text[i].fontSize =(int) (Screen.width * 0.028f);
        }
        for (int i = 0; i < titleText.Length; i++)
        {
            titleText[i].fontSize =(int)(Screen.width*0.038f);
        }


    }
   
}
