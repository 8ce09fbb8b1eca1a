/*
 * Switches background music on one AudioSource according to GameStatus flags, starting each clip
 * once rather than every frame.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioClip BackgroundMenu;
	public AudioClip BackgroundGame;

	private bool BackgroundMenuMusicIsPlaying;
	private bool BackgroundGameMusicIsPlaying;
	// Use this for initialization
	void Start ()
	{
		BackgroundMenuMusicIsPlaying = false;
		BackgroundGameMusicIsPlaying = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

		if( ( GameStatus.PlayerIsAboutToConnect == true ) && ( BackgroundMenuMusicIsPlaying == false ) ) 
		{
			audio.clip = BackgroundMenu;
			audio.Play();
			BackgroundMenuMusicIsPlaying = true;
		}



		// Cancelling stops the menu music and clears both connection flags, so it plays again on
		// the next attempt.
		if( GameStatus.PlayerCancelledConnecting == true ) 
		{
			audio.Stop();
			BackgroundMenuMusicIsPlaying = false;
			GameStatus.PlayerCancelledConnecting = false;
			GameStatus.PlayerIsAboutToConnect = false;
		}


		if( ( GameStatus.PlayerEnteredGame == true ) && ( BackgroundGameMusicIsPlaying == false ) ) 
		{
			// The game clip replaces the menu clip on the same source, and after Start nothing
			// here resets its flag, so it starts once.
			audio.clip = BackgroundGame;
			audio.Play();
			BackgroundGameMusicIsPlaying = true;
		}
	}
}
