/*
 * Plays the button sound effect on request.
 */
using UnityEngine;

public class MenuSoundCtrl : MonoBehaviour {

	public AudioSource sourceSEButton;

	public void PlaySEButton () {
		sourceSEButton.Play ();
	}
}
