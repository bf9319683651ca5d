/*
 * When this object enters a trigger tagged "CheckPoint", that checkpoint's name is added once to a
 * comma-separated list saved in PlayerPrefs, and the GUI text shows it as completed.
 */
using UnityEngine;

public class Set_Check_Point : MonoBehaviour
{
    public GUIText guitext;
    string key="Check_Point";

 void OnTriggerEnter(Collider other)
    {
 Debug.Log("Jordan: ");
  if(other.gameObject.tag=="CheckPoint")
  {
      string strLast= PlayerPrefs.GetString(key);
      string[] arCheckedPoint = strLast.Split(',');
      System.Collections.ArrayList alCheckedPoint = new System.Collections.ArrayList(arCheckedPoint);

      // An empty saved list starts with this name alone, so no leading comma is written.
      if (strLast == string.Empty || strLast == null)
      {
          strLast = other.gameObject.name;
      }
      else if (!alCheckedPoint.Contains(other.gameObject.name))
      {
          strLast = strLast + "," + other.gameObject.name;
      }
      PlayerPrefs.SetString(key, strLast);
      guitext.text = other.gameObject.name + " Completed"; 
  }

    }
}
