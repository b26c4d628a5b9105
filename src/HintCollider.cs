/// <summary>
/// When a collider on layer 9 stays inside this trigger, passes hintIndex to the GlobalFunctions
/// object's GlobalGameControls and then destroys this GameObject.
/// </summary>
[System.Serializable]
public class HintCollider : UnityEngine.MonoBehaviour
{
	public int hintIndex;
	
	public void OnTriggerStay(UnityEngine.Collider other) {
		if(other.gameObject.layer==9) {
			((GlobalGameControls)UnityEngine.GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))).AddHint(hintIndex);
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	
}
