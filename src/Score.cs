/*
 * Tracks the player's score; every change goes through CurrentScore, whose setter refreshes the
 * six-digit HUD score text, raises the weapon's power-up level at set scores and shows that level
 * on the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
	
	public int currentScore;
	public PlayerWeapon playerWeapon;
	
	void Awake(){
		
		// Assigning through the setter already runs both HUD updates here, so playerWeapon must be
		// set before Awake.
		CurrentScore = 0;
	}
    
	void Start() {
		
		HandleCurrentScoreText();
		HandleCurrentScorePowerUpLevel();
	}
	
	public void IncreaseScore(int score){
		
		CurrentScore = CurrentScore + score;
	}
	
	public void DecreaseScore(int score){
		
		// Clamps at zero: a score of 3 minus 5 becomes 0.
		if (CurrentScore - score < 0){
			
			CurrentScore = 0;
		}

		else{
			
			CurrentScore = CurrentScore - score;
		}
	}
	
    public int CurrentScore{
        
        get{ return currentScore; }
        set{ currentScore = value;
		HandleCurrentScoreText();
		HandleCurrentScorePowerUpLevel();
		}
    }
	
	public void HandleCurrentScoreText(){
    
		if (GameObject.Find("HudScoreText0") != null){
		
			Text currentHudScoreText = GameObject.Find("HudScoreText0").GetComponent<Text>();
        
				if (currentHudScoreText != null){
					
					if (CurrentScore.ToString().Length == 0){
						
						currentHudScoreText.text = "000000" + CurrentScore;
					}
					
					// Pads to six digits by length, e.g. 42 has two digits and becomes "0000" + 42
					// = "000042"; seven or more digits show unpadded.
					if (CurrentScore.ToString().Length == 1){
						
						currentHudScoreText.text = "00000" + CurrentScore;
					}
				
					if (CurrentScore.ToString().Length == 2){
						
						currentHudScoreText.text = "0000" + CurrentScore;
					}
					
					if (CurrentScore.ToString().Length == 3){
						
						currentHudScoreText.text = "000" + CurrentScore;
					}
					
					if (CurrentScore.ToString().Length == 4){
						
						currentHudScoreText.text = "00" + CurrentScore;
					}
					
					if (CurrentScore.ToString().Length == 5){
						
						currentHudScoreText.text = "0" + CurrentScore;
					}
					
					if (CurrentScore.ToString().Length >= 6){
						
						currentHudScoreText.text = CurrentScore.ToString();
					}
				}
        }
	}

	/// <summary>
	/// Uses exact equality, so a score jumping from 8 to 13 skips level 2;
	/// playerWeapon.powerUpLevel is shown even when unchanged.
	/// </summary>
	public void HandleCurrentScorePowerUpLevel(){

		// set powerUpLevel to 2 if the CurrentScore is 10;
		if (CurrentScore == 10){

			playerWeapon.powerUpLevel = 2;
		}

		// set powerUpLevel to 3 if the CurrentScore is 30;
		if (CurrentScore == 30){

			playerWeapon.powerUpLevel = 3;
		}

		if (GameObject.Find("HudPowerUpLevelText0") != null){
			
			Text currentHudPowerUpLevelText = GameObject.Find("HudPowerUpLevelText0").GetComponent<Text>();
			
			if (currentHudPowerUpLevelText != null){
				
				currentHudPowerUpLevelText.text = playerWeapon.powerUpLevel.ToString ();
			}
		}
	}
}
