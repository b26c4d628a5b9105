/*
 * Audio clip sets for an enemy's steps, attacks, damage vocals, death and parries; each starts as
 * an empty array, not null.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySounds
{
	public AudioClip[] step = new AudioClip[0];

	public AudioClip[] attack = new AudioClip[0];

	public AudioClip[] attackSpecial = new AudioClip[0];

	public AudioClip[] takeDmgVocals = new AudioClip[0];

	public AudioClip[] die = new AudioClip[0];

	public AudioClip[] takeParry = new AudioClip[0];
}
