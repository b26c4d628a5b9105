using UnityEngine;
using System.Collections;

// The stamina bar on the HUD: its fill follows the player's stamina; it glows while a counter buff supercharges
// the stamina, shows red while parrying drains it, and hides once the stamina is full again.
[System.Serializable]
public class StaminaGraphics : MonoBehaviour
{
	public GameObject globalFunctions;
	public GameObject bar;
	public GameObject redBar;
	public Color normalColor = Color.white;
	public Color superchargedColor = Color.yellow;
	public float disappearDelay = 1;
	private GlobalGameControls globalGameControls;
	private CharacterData characterData;
	private float barOriginalScale;
	private bool disappearing;

	public virtual void Initiate()
	{
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
		characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
		barOriginalScale = bar.transform.localScale.x;
		redBar.SetActive(false);
		bar.SetActive(false);
	}

	public virtual void SetStamina(float amount)
	{
		float part = Mathf.Clamp01(amount / globalGameControls.maxStamina);
		Vector3 scale = bar.transform.localScale;
		scale.x = barOriginalScale * part;
		bar.transform.localScale = scale;
		if (part < 1)
		{
			disappearing = false;
			bar.SetActive(true);
		}
		else if (bar.activeSelf && !disappearing)
		{
			StartDisappear();
		}
	}

	public virtual void SetColor(bool full)
	{
		bar.renderer.material.color = (characterData.stamSupercharged && full) ? superchargedColor : normalColor;
	}

	public virtual void SetRedActive(bool state)
	{
		if (redBar.activeSelf != state) redBar.SetActive(state);
	}

	public virtual void StartDisappear()
	{
		StartCoroutine(Disappear());
	}

	public virtual IEnumerator Disappear()
	{
		disappearing = true;
		yield return new WaitForSeconds(disappearDelay);
		if (disappearing)
		{
			bar.SetActive(false);
			redBar.SetActive(false);
		}
		disappearing = false;
	}
}
