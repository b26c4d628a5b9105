using UnityEngine;

// The cooldown bars of the active skills on the HUD (0 sack smack, 1 lunge, 2 whirlwind): each fills as its
// cooldown runs out and shows only while the skill is cooling down.
[System.Serializable]
public class CooldownGraphics : MonoBehaviour
{
	public GameObject[] icons;
	public GameObject[] bars;
	private float[] barOriginalScales;
	private float[] amounts;

	public virtual void Initiate()
	{
		// icons is indexed alongside bars, so it needs at least as many entries.
		barOriginalScales = new float[bars.Length];
		amounts = new float[bars.Length];
		for (int i = 0; i < bars.Length; i++)
		{
			barOriginalScales[i] = bars[i].transform.localScale.x;
			// Every bar starts full, as if no skill were cooling down.
			amounts[i] = 1;
			icons[i].SetActive(false);
		}
	}

	public virtual void SetBar(int index, float amount)
	{
		amounts[index] = Mathf.Clamp01(amount);
		Vector3 scale = bars[index].transform.localScale;
		scale.x = barOriginalScales[index] * amounts[index];
		bars[index].transform.localScale = scale;
		// SetBar only hides the icon of a full bar; a bar below 1 stays hidden until
		// AppearDisappear is called for it.
		if (amounts[index] >= 1) AppearDisappear(index);
	}

	public virtual void AppearDisappear(int index)
	{
		icons[index].SetActive(amounts[index] < 1);
	}
}
