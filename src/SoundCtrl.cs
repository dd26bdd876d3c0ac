/*
 * Plays MainGame's music and effects on AudioSources that the scene sets up. The music methods
 * swap the clip on the single sourceBGM and restart it, so each call replaces the current track.
 * Each effect plays on its own source.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects of the MainGame scene, one AudioSource per sound.
/// </summary>
public class SoundCtrl : MonoBehaviour {

	public AudioSource sourceBGM;
	public AudioClip[] bgm;
	public AudioClip[] bgm2;

	public AudioSource sourceSEClear;
	public AudioSource sourceSECrash;
	public AudioSource sourceSEEngine;
	public AudioSource sourceSEWarp;
	public AudioSource sourceSEItem;
	public AudioSource sourceSEGuage;
	public AudioSource[] sourceSEClearDebris;
	public AudioSource[] sourceSEAttack;

	public void PlayBGM(int g_index){
		// g_index selects a clip from bgm; the scene supplies three, indices 0 to 2.
		sourceBGM.clip = bgm[g_index];
		sourceBGM.Play();
	}

	// Pressure version of the stage music.
	public void PlayBGM2(int g_index){
		// Takes the same index as PlayBGM, into the paired bgm2 clips.
		sourceBGM.clip = bgm2[g_index];
		sourceBGM.Play();
	}

	public void PlaySEClear(){
		sourceSEClear.Play();
	}

	public void PlaySECrash(){
		sourceSECrash.Play();
	}

	public void PlaySEEngine(){
		sourceSEEngine.Play();
	}

	/// <summary>
	/// The engine is the only effect with a stop method.
	/// </summary>
	public void StopPlaySEEngine(){
		sourceSEEngine.Stop();
	}

	public void PlaySEWarp(){
		sourceSEWarp.Play();
	}

	public void PlaySEItem(){
		sourceSEItem.Play();
	}

	public void PlaySEGuage(){
		sourceSEGuage.Play();
	}

	public void PlaySEClearDebris(int g_size){
		// The scene supplies three debris sources (0 to 2) and two attack sources (0 to 1).
		sourceSEClearDebris[g_size].Play();
	}

	public void PlaySEAttack(int g_strength){
		sourceSEAttack[g_strength].Play();
	}
}
