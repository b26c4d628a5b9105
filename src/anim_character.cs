using System;
using UnityEngine;

// A sprite enemy's flip-book animator. Each animation set (idle, run, attack, takeBodyHit, dieStandard, ...)
// holds one animation per viewing direction; the active animation's frames advance at its fps and loop.
// A one-shot plays a set once and then switches to another; the last shot plays the death set once and then
// puts the corpse in the enemy's place.
[Serializable]
public class anim_character : MonoBehaviour
{
	[Serializable]
	public class SpriteAnimation
	{
		public int fps = 12;
		public int frames = 1;
		public Texture[] textures;
	}

	[Serializable]
	public class AnimationSet
	{
		public string name;
		public SpriteAnimation[] animations;
		public int[] soundCues;
	}

	public AnimationSet[] animationSets;
	public string startSetName = "idle";
	public int direction;
	public AnimationSet activeAnimationSet;
	public SpriteAnimation activeAnimation;
	/// <summary>
	/// Frames count from 1 to activeAnimation.frames; the texture shown is textures[currentFrame -
	/// 1].
	/// </summary>
	public int currentFrame = 1;

	private float frameTime = 1f;
	private float frameTimer;
	public bool playingOneShot;
	private string returnSetName;
	private bool playingLastShot;
	private GameObject lastShotGO;
	private GameObject lastShotPrefab;
	private WorldNMEMarker lastShotMarker;
	private EnemyGeneralBehaviour lastShotEGB;

	public virtual void Awake()
	{
		SwitchSet(startSetName);
	}

	/// <summary>
	/// An unknown set name changes nothing, so the previous set keeps playing.
	/// </summary>
	public virtual void SwitchSet(string setName)
	{
		for (int i = 0; i < animationSets.Length; i++)
		{
			if (animationSets[i].name == setName)
			{
				activeAnimationSet = animationSets[i];
				// A set with fewer directions than `direction` uses its last animation, e.g. a
				// one-animation set always uses index 0.
				activeAnimation = activeAnimationSet.animations[Mathf.Clamp(direction, 0, activeAnimationSet.animations.Length - 1)];
				currentFrame = 1;
				frameTimer = 0;
				SetAnimationFrameTime();
				ShowFrame();
				return;
			}
		}
	}

	public virtual void SetPlayOneShot(string setName, string returnTo)
	{
		SwitchSet(setName);
		playingOneShot = true;
		returnSetName = returnTo;
	}

	// Switches to another set at the frame the current one is on, then back when that set ends.
	public virtual void SetSwitchOneShot(string setName, string returnTo)
	{
		int frame = currentFrame;
		SwitchSet(setName);
		// The carried frame is clamped to the new set's length.
		currentFrame = Mathf.Clamp(frame, 1, activeAnimation.frames);
		ShowFrame();
		playingOneShot = true;
		returnSetName = returnTo;
	}

	public virtual void SetPlayLastShot(string setName, GameObject liveObject, GameObject deadPrefab, WorldNMEMarker marker, EnemyGeneralBehaviour eGB)
	{
		SwitchSet(setName);
		// The last shot must not hand back to a return set when it ends.
		playingOneShot = false;
		playingLastShot = true;
		lastShotGO = liveObject;
		lastShotPrefab = deadPrefab;
		lastShotMarker = marker;
		lastShotEGB = eGB;
	}

	public virtual void BreakOneShot()
	{
		playingOneShot = false;
	}

	public virtual void GoToAndPlay(int frame)
	{
		currentFrame = frame;
		frameTimer = 0;
		ShowFrame();
	}

	public virtual void SetAnimationFrameTime()
	{
		// An fps below 1 counts as 1, so this never divides by zero; 12 fps gives about 0.083 s
		// per frame.
		frameTime = 1f / Mathf.Max(1, activeAnimation.fps);
	}

	public virtual void Update()
	{
		if (activeAnimation == null)
		{
			return;
		}
		frameTimer += Time.deltaTime;
		// A long frame advances several animation frames, e.g. 0.25 s at 12 fps steps 3 frames.
		while (frameTimer >= frameTime)
		{
			frameTimer -= frameTime;
			currentFrame++;
			if (currentFrame > activeAnimation.frames)
			{
				if (playingLastShot)
				{
					// The death set holds its final frame and stops advancing.
					currentFrame = activeAnimation.frames;
					FinishLastShot();
					return;
				}
				if (playingOneShot)
				{
					playingOneShot = false;
					SwitchSet(returnSetName);
					// SwitchSet already reset the timer and showed frame 1.
					return;
				}
				currentFrame = 1;
			}
			ShowFrame();
		}
	}

	public virtual void ShowFrame()
	{
		// A frame with no texture keeps the previous texture on screen.
		if (activeAnimation.textures != null && currentFrame <= activeAnimation.textures.Length && renderer)
		{
			renderer.material.mainTexture = activeAnimation.textures[currentFrame - 1];
		}
	}

	// The corpse takes the enemy's place, with the marker that remembers it, and the enemy is gone.
	public virtual void FinishLastShot()
	{
		playingLastShot = false;
		GameObject corpseGO = (GameObject)Instantiate(lastShotPrefab, lastShotGO.transform.position, lastShotGO.transform.rotation);
		corpseGO.transform.parent = lastShotGO.transform.parent;
		if ((ConsumeScript)corpseGO.GetComponent(typeof(ConsumeScript)))
		{
			((ConsumeScript)corpseGO.GetComponent(typeof(ConsumeScript))).marker = lastShotMarker;
		}
		else if ((PointToChild)corpseGO.GetComponent(typeof(PointToChild)))
		{
			((ConsumeScript)((PointToChild)corpseGO.GetComponent(typeof(PointToChild))).thing.GetComponent(typeof(ConsumeScript))).marker = lastShotMarker;
		}
		lastShotEGB.TellCorpseVelocity(corpseGO);
		Destroy(lastShotGO);
	}
}
