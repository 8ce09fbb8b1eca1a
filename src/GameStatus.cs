/*
 * Holds player state flags and clears them all in Start. The four connect and game flags are
 * static, so every instance shares them, while the firing, falling and jumping flags belong to
 * each instance.
 */
using UnityEngine;

public class GameStatus : MonoBehaviour 
{
    //Binary states
    public static bool PlayerIsAboutToConnect;
    public static bool PlayerCancelledConnecting;
    public static bool PlayerEnteredGame;
    public static bool PlayerLeftGame;
    public bool PlayerFiresWeapon;
    public bool PlayerIsFalling;
    public bool PlayerIsJumping;
	
	void Start ()
	{
	    Debug.Log ("GameStatus invoked");
		PlayerIsAboutToConnect = false;
        PlayerCancelledConnecting = false;
        PlayerEnteredGame = false;
        PlayerLeftGame = false;
        PlayerFiresWeapon = false;
        PlayerIsFalling = false;
        PlayerIsJumping = false;
	}
	
	void Update ()
	{
		
	}
}
