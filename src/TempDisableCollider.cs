/// <summary>
/// Disables the parent's collider for half a second on start, then re-enables it and destroys its
/// own GameObject.
/// </summary>
[System.Serializable]
public class TempDisableCollider : UnityEngine.MonoBehaviour
{
	public TempDisableCollider()
        { }

	public virtual void Start()
	{
		DoEet();
	}

	public virtual void DoEet()
	{
		this.transform.parent.gameObject.collider.enabled = false;
		StartCoroutine_Auto(RevertAfterSeconds(0.5f));
	}

	public virtual System.Collections.IEnumerator RevertAfterSeconds(float seconds)
	{
		yield return new UnityEngine.WaitForSeconds(seconds);
		this.transform.parent.gameObject.collider.enabled = true;
		// Destroys the whole host object, so the toggle runs only once.
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
