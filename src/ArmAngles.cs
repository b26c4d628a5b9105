/// <summary>
/// Serializable holder of Vector3 values for upper arm, forearm, hand, weapon.
/// </summary>
[System.Serializable]
public class ArmAngles
{
	public UnityEngine.Vector3 upperArm;
	public UnityEngine.Vector3 forearm;
	public UnityEngine.Vector3 hand;
	public UnityEngine.Vector3 weapon;
	public ArmAngles()
        { }
}
