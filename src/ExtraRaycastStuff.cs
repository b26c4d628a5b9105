/// <summary>
/// Serializable record of start point, end point and start delay.
/// </summary>
[System.Serializable]
public class ExtraRaycastStuff
{
	public UnityEngine.Vector3 startPos;
	public UnityEngine.Vector3 endPos;
	public float startAfterSeconds;
	public ExtraRaycastStuff()
        { }
}
