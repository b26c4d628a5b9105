/*
 * Applies the given MaterialPropertyBlock to the quad's renderer and sets the quad's local z
 * rotation to subRotation degrees.
 */
using UnityEngine;

[System.Serializable]
public class MagicMossMaker : MonoBehaviour
{
	public Transform quad;
	public Renderer quadRenderer;
	
	public virtual void Set(float subRotation, MaterialPropertyBlock mPB)
	{
		quadRenderer.SetPropertyBlock(mPB);
		
		quad.localEulerAngles = quad.localEulerAngles = new Vector3(quad.localEulerAngles.x, quad.localEulerAngles.y, subRotation);
	}

	public virtual void Main ()
	{
	}
}
