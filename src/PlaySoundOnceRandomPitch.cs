/// <summary>
/// Plays its clip once on start through the attached AudioSource, with pitch randomized between 0.8
/// and 1.1.
/// </summary>
[System.Serializable]
public class PlaySoundOnceRandomPitch : UnityEngine.MonoBehaviour
{
	public UnityEngine.AudioClip clip;

	public PlaySoundOnceRandomPitch()
        { }

	public virtual void Start()
	{
		this.GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.1f);
		this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.clip);
	}
}
