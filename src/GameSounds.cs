using System;
using UnityEngine;

// The game's shared sound clips (set in the inspector on GlobalGameControls.sounds). Where several
// clips are given for one sound, callers pick one of them at random.
[Serializable]
public class GameSounds
{
	// menus and music
	public AudioClip menuButton;
	public AudioClip menuOpenWindow;
	public AudioClip menuSlider;
	public AudioClip musicMenu;
	public AudioClip[] musicAmbience;
	public AudioClip musicGameBeaten;
	/// <summary>
	/// finishGameFade and musicGameBeaten are played by the ending code in GlobalGameControls.
	/// </summary>
	public AudioClip finishGameFade;

	// player
	public AudioClip levelUp;
	public AudioClip learnSkill;
	public AudioClip rageUp;
	public AudioClip desperateRageActivate;
	public AudioClip poisonPlayer;
	public AudioClip takeBlockBreakerSmack;
	public AudioClip slurp;
	public AudioClip nomSpit;
	public AudioClip[] nom;
	public AudioClip[] acidSizzle;
	public AudioClip[] stab;

	// melee
	public AudioClip[] swing;
	public AudioClip[] clang;
	public AudioClip fullParryClang;
	public AudioClip halfParryClang;
	public AudioClip fireSwoosh;
	public AudioClip[] bluntHit;
	public AudioClip[] sharpHit;
	public AudioClip sackSmackHit;
	public AudioClip blockBreakerSwoosh;
	public AudioClip nmeDodge;
	public AudioClip crumblingDecay;
	public AudioClip crumblingDestroy;

	// magic and throwing
	public AudioClip throwThrowable;
	public AudioClip arcaneChargeLoop;
	public AudioClip kineticDrop;
	public AudioClip kineticPickUp;
	public AudioClip fireballBounce;
	public AudioClip[] arcaneShot;
	public AudioClip[] piercingShot;
	public AudioClip[] kineticBlast;
	public AudioClip[] fireShot;
	public AudioClip[] lightningShot;
	public AudioClip[] iceShot;
	public AudioClip[] loadShot;

	// items, shops and the world
	public AudioClip goldTransmute;
	public AudioClip oilSquirt;
	public AudioClip blessedWeaponProc;
	public AudioClip curseBroken;
	public AudioClip altarGong;
	public AudioClip mapMarker;
	public AudioClip[] shopGreeting;
	public AudioClip[] shopKnownGreeting;
	public AudioClip[] shopGoodbye;
	public AudioClip[] shopBuy;
	public AudioClip[] shopSell;
	public AudioClip[] openDoorCreak;
	public AudioClip[] closeDoorCreak;
	public AudioClip[] prisonerChuteLever;
}
