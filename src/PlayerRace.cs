/*
 * Serializable definitions of a playable race and its audio. Each body part has a texture paired
 * with a color-alpha variant, alongside heads, colors, skills, starting stats and story and exit
 * texts; a RaceSounds instance holds the race's clips.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerRace {
    public string name;
    public Texture2D texBody;
    public Texture2D texBodyColorAlpha;
    public Texture2D texUpperArm;
    public Texture2D texUpperArmColorAlpha;
    public Texture2D texForearm;
    public Texture2D texForearmColorAlpha;
    public Texture2D texHand;
    public Texture2D texHandColorAlpha;
    /// <summary>
    /// Each Head brings its own name and texture pair.
    /// </summary>
    public Head[] texHeads;
    public Color[] colors;
    public Skill[] skills;
    public int startStr;
    public int startDex;
    public int startInt;
    public TextAsset storyText;
    public TextAsset[] storyTexts;
    public TextAsset[] epilogueTexts;
    public int[] storyIllustrations;
    public TextAsset simpleExitText;
    public Texture2D simpleExitIllustration;
    public TextAsset veteranStoryText;
    public Texture2D veteranStoryIllustration;
    public RaceSounds sounds;
}

/// <summary>
/// Array fields hold several clips for one action, single fields one clip.
/// </summary>
[Serializable]
public class RaceSounds {
    public AudioClip[] attack;
    public AudioClip[] attackDesp;
    public AudioClip[] lunge;
    public AudioClip[] whirlwind;
    public AudioClip[] chargeSwing;
    public AudioClip[] jump;
    public AudioClip sprintLoop;
    public AudioClip sprintEnd;
    public AudioClip[] takeDmg;
    public AudioClip die;
}
