/*
 * Fills the boss intro banner with a localized boss name and a level label, chosen by the first
 * character of the ready stage id, and shows or hides the banner with an intro sound.
 */
using UnityEngine;

public class UIGameBossIntro : MonoBehaviour {
	public UILabel lblBossSubName;
	public UILabel lblBossLevel;

	void OnDestroy(){
		this.lblBossSubName = null;
		this.lblBossLevel = null;
	}

	public void SetData(){
		// Takes the first character of the stage id, so the id text must be non-empty or Substring
		// throws.
		string MDL = GamePlayData.readyStageId.ToString().Substring(0, 1);
		if( MDL == "B" || MDL == "D" ) 
		{
			// For B and D stages the text key holds only the stage letter, and the level label
			// keeps whatever it already had.
			this.lblBossSubName.text = TextDataManager.instance.GetText( string.Format( "TEXT_STORY_BOSS_INGAME_NAME_{0}", MDL, GamePlayData.readyStoryBossLevel ) );
		}
		else if(MDL == "F")
		{
			// F stages always show "Lv.7" whatever the ready level is, while the name key still
			// uses the ready level.
			this.lblBossLevel.text = string.Format( "Lv.{0}", "7" );
			this.lblBossSubName.text = TextDataManager.instance.GetText( string.Format( "TEXT_STORY_BOSS_INGAME_NAME_{0}_{1}", MDL, GamePlayData.readyStoryBossLevel ) );
		}
		else
		{
			this.lblBossLevel.text = string.Format( "Lv.{0}", GamePlayData.readyStoryBossLevel );
			this.lblBossSubName.text = TextDataManager.instance.GetText( string.Format( "TEXT_STORY_BOSS_INGAME_NAME_{0}_{1}", MDL, GamePlayData.readyStoryBossLevel ) );
		}
	}



	public void StartAni(){
		gameObject.SetActive(true);
		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_INTRO");
	}

	public void EndAni(){
		gameObject.SetActive(false);
	}
}
