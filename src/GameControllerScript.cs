/*
 * Each frame copies LapTimer's static display strings into the NGUI labels, with the best time
 * shown on both bestTime and lCbestTime.
 */
using UnityEngine;

public class GameControllerScript : MonoBehaviour {

	public UILabel gameTime;
	public UILabel bestTime;
	public UILabel speedText;
	
	public UILabel lCbestTime;
	public UILabel lCTopTime;
	
	public UILabel congrateText;
	
	void Update () {
		gameTime.text=LapTimer.gameTime;
		speedText.text=LapTimer.speedText;
		bestTime.text=LapTimer.bestTime;
		lCbestTime.text=LapTimer.bestTime;
		lCTopTime.text=LapTimer.topTimeText;
		congrateText.text=LapTimer.congrateText;
	}
}
