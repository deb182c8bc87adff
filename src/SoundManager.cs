/*
 * Plays sound effects and background music through a static instance. Each effect method checks
 * Globals.playerStats.sounds and plays a one-shot clip on one of several audio sources. Music is a
 * random entry of musicClips, played on a source found by the "MusicAudioSource" tag. Update
 * checks every 3 seconds and starts another clip when music is on and that source is not playing.
 * The toggle methods flip the stored flags, swap the icon sprites and save the options through
 * LoadSave.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance;
	public Image soundsIcon, musicIcon;
	public Sprite soundsOnImage, soundsOffImage, musicOnImage, musicOffImage;
	// AUDIO PLAYERS
	public AudioSource UIaudioSource;
	/// <summary>
	/// audioSourceOther1 and audioSourceOther2 form a pair shared by most effect methods through
	/// audioSourceOther.
	/// </summary>
	public AudioSource audioSourceOther1;
	public AudioSource audioSourceOther2;
	/// <summary>
	/// Returns audioSourceOther2 whenever audioSourceOther1 is playing, so a new clip does not have
	/// to share a busy first source. If both are busy, the clip is added to the second source.
	/// </summary>
	private AudioSource audioSourceOther{ get{ return (audioSourceOther1.isPlaying)?audioSourceOther2:audioSourceOther1;}}
	/// <summary>
	/// Source whose pitch is randomised before each clip for gold pickups, monster hits and player
	/// death.
	/// </summary>
	public AudioSource audioSourceVarPitch;
	public AudioSource locationEnableAudioS;
	// AUDIO CLIPS
	public AudioClip UItap;
	public AudioClip tutorialSound;
	public AudioClip soundPickGold;
	public AudioClip soundPickTreasure;
	public AudioClip soundPickKey;
	public AudioClip soundLocationLocked, soundLocationEnable, soundLocationDefault;
	public AudioClip soundPlayerHitMale, soundPlayerHitFemale, soundPlayerHitNonHuman;
	public AudioClip lightningStun;
	public AudioClip lightningCritical;
	public AudioClip soundDoorOpen;
	public AudioClip pickGeneral;
	public AudioClip potionPick;
	public AudioClip soundPickChest;
	public AudioClip soundKillBoss;
	public AudioClip soundEquip;
	public AudioClip soundUpgrade;
	public AudioClip soundLevelUp;
	public AudioClip soundMapOpen;
	public AudioClip soundArtefactFired;
	public AudioClip pickCrate; 
	public AudioClip soundHi;
	public AudioClip soundExplosion;
	public AudioClip soundWizardCough;
	public AudioClip soundWell;
	public AudioClip soundHealth;
	public AudioClip soundFountain;
	public AudioClip soundInvincible;
	public AudioClip impSound;
	public AudioClip soundNewQuest;
	public AudioClip soundQuestProgress;
	public AudioClip soundSoundBlock;
	public AudioClip soundEating;
	// ARRAYS
	public AudioClip[] musicClips;
	public AudioClip[] soundHitMonster;

	private AudioSource musicAudioSource;
	/// <summary>
	/// Countdown in seconds to the next music check. It starts at 3, so the first check comes 3
	/// seconds after Update begins running.
	/// </summary>
	private float musicTimeout = 3;

	void Awake(){
		instance = this;
	}

	void Update(){
		musicTimeout -= Time.deltaTime;
		if (musicTimeout <= 0){
			musicTimeout = 3;
			if (musicAudioSource == null){
				// The music source is looked up by tag on first use and then cached for later
				// checks.
				musicAudioSource = GameObject.FindGameObjectWithTag("MusicAudioSource").GetComponent<AudioSource>();
			}
			// When music is on and the source reports nothing playing, a new random clip starts.
			// Clips therefore follow one another with up to 3 s between checks.
			if ((Globals.playerStats.music)&&(!musicAudioSource.isPlaying)){
				PlayMusic();
			}
		}
	}

	/// <summary>
	/// UI taps use their own source, so they never go through the pair used for the other effects.
	/// </summary>
	public void PlayUITapSound(){
		if (Globals.playerStats.sounds){
			UIaudioSource.PlayOneShot(UItap);
		}
	}

	public void Init(){
		// Only the off sprites are set here. When a flag is on, the icon keeps the sprite it
		// already has.
		if (!Globals.playerStats.sounds){
			soundsIcon.sprite = soundsOffImage;
		}
		if (!Globals.playerStats.music){
			musicIcon.sprite = musicOffImage;
		}
		// Enabling the component starts the Update music check.
		enabled = true;
	}

	public void ToggleSounds(){
		if (Globals.playerStats.sounds){
			Globals.playerStats.sounds = false;
			soundsIcon.sprite = soundsOffImage;
		}else{
			Globals.playerStats.sounds = true;
			soundsIcon.sprite = soundsOnImage;
		}
		// Each toggle is saved at once, not at some later point.
		LoadSave.SaveOptions();
	}

	public void ToggleMusic(){
		if (Globals.playerStats.music){
			Globals.playerStats.music = false;
			musicIcon.sprite = musicOffImage;
			// Music stops or starts right away instead of waiting for the next check in Update.
			StopMusic();
		}else{
			Globals.playerStats.music = true;
			musicIcon.sprite = musicOnImage;
			PlayMusic();
		}
		LoadSave.SaveOptions();
	}

	public void PlayMusic(){

		if ((Globals.playerStats.music) ){
			if (musicAudioSource == null){
				musicAudioSource = GameObject.FindGameObjectWithTag("MusicAudioSource").GetComponent<AudioSource>();
			}
			// The integer Random.Range excludes its upper bound. With 5 clips it picks an index
			// from 0 to 4.
			AudioClip selMusic = musicClips[Random.Range(0, musicClips.Length)];
			// Volume is reset to 0.6 before every clip, overriding any other value on the source.
			musicAudioSource.volume = 0.6f;
			if (selMusic != null){
				// The current music stops only when a clip was actually chosen, so a null array
				// entry leaves the current music playing.
				StopMusic();
				musicAudioSource.PlayOneShot(selMusic);
			}
				
		}
	}

	/// <summary>
	/// Finds the music source, as PlayMusic does, when no earlier call or Update poll has found it.
	/// </summary>
	public void StopMusic(){
		if (musicAudioSource == null){
			musicAudioSource = GameObject.FindGameObjectWithTag("MusicAudioSource").GetComponent<AudioSource>();
		}
		// Stops only when something is playing; otherwise the source is left as it is.
		if (musicAudioSource.isPlaying){
			musicAudioSource.Stop();
		}
	}


	public void PlaySoundTutorial(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(tutorialSound);
		}
	}

	public void PlaySoundPickTreasure(){ // NEMĚNIT TÍM, ŽE BY FUNKCE MĚLA BÝT UNIVERZÁLNĚJŠÍ!! SLOUŽÍ I JINÝM STEJNÝM ZVUKŮM 
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundPickTreasure, 0.5f); // SNIŽEN NA 0.5f, JINAK JE PŘÍLIŠ SILNÝ
		}
	}

	public void PlaySoundPickKey(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundPickKey);
		}
	}

	public void PlaySoundLocationLocked(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundLocationLocked);
		}
	}

	public void PlaySoundLocationDefault(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundLocationDefault);
		}
	}

	public void PlaySoundLightningStun(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(lightningStun);
		}
	}

	public void PlaySoundLightningCritical(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(lightningCritical);
		}
	}

	public void PlaySoundDoorOpen(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundDoorOpen);
		}
	}

	public void PlaySoundPickPotion(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(potionPick, 1.15f); // SNIŽENO NA 1.15 JINAK JE PŘÍLIŠ SILNÉ
		}
	}

	public void PlaySoundPickSomething(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(pickGeneral);
		}
	}

	public void PlaySoundPickCrate(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(pickCrate);
		}
	}

	public void PlaySoundHi(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundHi);
		}
	}

	public void PlaySoundPickChest(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundPickChest);
		}
	}

	public void PlaySoundKilledBoss(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundKillBoss);
		}
	}

	public void PlaySoundEquip(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundEquip);
		}
	}

	public void PlaySoundUpgrade(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundUpgrade, 1.3f);
		}
	}

	public void PlaySoundLevelUp(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundLevelUp);
		}
	}

	public void PlaySoundMapOpen(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundMapOpen, 1.25f);
		}
	}

	public void PlaySoundWizardCough(){
		if (Globals.playerStats.sounds){
			// volumeScale multiplies the source volume, so 1.95 plays this clip at almost twice
			// the level of clips played with the default of 1.
			audioSourceOther.PlayOneShot(soundWizardCough, 1.95f);
		}
	}

	public void PlaySoundWell(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundWell, 1.95f);
		}
	}

	public void PlaySoundFountain(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundFountain);
		}
	}

	public void PlayImpSound(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(impSound, 1);
		}
	}

	public void PlayEating(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundEating, 1);
		}
	}

	public void PlaySoundHealth(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundHealth, 0.7f);
		}
	}

	public void PlaySoundInvincible(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundInvincible, 1f);
		}
	}

	public void PlaySoundNewQuest(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundNewQuest, 1f);
		}
	}

	public void PlaySoundQuestProgress(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundQuestProgress, 1f);
		}
	}

	public void PlaySoundBlock(){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(soundSoundBlock, 1f);
		}
	}

	public void PlaySoundPickGold(){
		if (Globals.playerStats.sounds){
			// Pitch is a setting of the whole source, so the new random value from 0.7 to 1.3 also
			// applies to clips still playing on audioSourceVarPitch.
			audioSourceVarPitch.pitch = Random.Range(0.7f, 1.3f);
			audioSourceVarPitch.PlayOneShot(soundPickGold);
		}
	}

	public void PlaySoundHit(){
		if (Globals.playerStats.sounds){
			audioSourceVarPitch.pitch = Random.Range(0.7f, 1.3f);
			// Picks one of the monster-hit clips at random, in the same way the music clip is
			// chosen.
			audioSourceVarPitch.PlayOneShot(soundHitMonster[Random.Range(0, soundHitMonster.Length)], 1.1f);
		}
	}

	public void PlaySoundLocationEnable(){
		if (Globals.playerStats.sounds){
			// This clip uses its own source, so its 0.8 to 1.2 pitch range does not change
			// audioSourceVarPitch.
			locationEnableAudioS.pitch = Random.Range(0.8f, 1.2f);
			locationEnableAudioS.PlayOneShot(soundLocationEnable, 1.35f);
		}
	}

	/// <summary>
	/// Plays any clip a caller passes in, on the shared pair and under the same sounds flag.
	/// </summary>
	public void PlayOtherSound(AudioClip _sound){
		if (Globals.playerStats.sounds){
			audioSourceOther.PlayOneShot(_sound);
		}
	}

	public void PlaySoundPlayerDied(){
		if (Globals.playerStats.sounds){
			audioSourceVarPitch.pitch = Random.Range(0.65f, 1.2f);
			// selectedChar 2 gets the female clip, 3 and 4 get the non-human clip, and every other
			// value, including 1, gets the male clip.
			switch (Globals.playerStats.selectedChar){
				case 2:
					audioSourceVarPitch.PlayOneShot(soundPlayerHitFemale);
					break;
				case 3:
					audioSourceVarPitch.PlayOneShot(soundPlayerHitNonHuman);
					break;
				case 4:
					audioSourceVarPitch.PlayOneShot(soundPlayerHitNonHuman);
					break;
				default:
					audioSourceVarPitch.PlayOneShot(soundPlayerHitMale);
					break;
			}
		}
	}

	public void PlaySoundArtefactFired(){
		if (Globals.playerStats.sounds){
			// Sets pitch 1 on whichever source of the pair is returned. That same source then
			// plays the clip, because nothing starts playing between the two accesses.
			audioSourceOther.pitch = 1;
			audioSourceOther.PlayOneShot(soundArtefactFired, 0.65f);
		}
	}
}
