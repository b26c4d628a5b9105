using System;
using UnityEngine;

[Serializable]
public class EnemySounds
{
	public AudioClip[] step;

	public AudioClip[] attack;

	public AudioClip[] attackSpecial;

	public AudioClip[] takeDmgVocals;

	public AudioClip[] die;

	public AudioClip[] takeParry;
}
