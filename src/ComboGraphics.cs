using UnityEngine;

// The kill combo display on the HUD: its stage (the combo level), a bar for the time left before the combo
// breaks, a juice bar, and the damage line shown when the player has the combo damage skill.
[System.Serializable]
public class ComboGraphics : MonoBehaviour
{
	public GameObject root;
	public GameObject timeBar;
	public GameObject juiceBar;
	public GUIText stageText;
	public GameObject dmgLine;
	private float timeBarOriginalScale;
	private float juiceBarOriginalScale;
	[System.NonSerialized]
	public int stage;

	public virtual void Initiate()
	{
		// Initiate must run before SetTime or SetJuice, because the bars are sized as fractions of
		// these full widths.
		timeBarOriginalScale = timeBar.transform.localScale.x;
		juiceBarOriginalScale = juiceBar.transform.localScale.x;
		SetInvisible();
	}

	public virtual void Appear()
	{
		root.SetActive(true);
	}

	public virtual void SetInvisible()
	{
		root.SetActive(false);
	}

	public virtual void SetTime(float amount)
	{
		Vector3 scale = timeBar.transform.localScale;
		// amount is a fraction clamped to 0..1; e.g. a full width of 2 and an amount of 0.25 give
		// 0.5.
		scale.x = timeBarOriginalScale * Mathf.Clamp01(amount);
		timeBar.transform.localScale = scale;
		// Time running out hides the whole display until Appear is called again.
		if (amount <= 0) SetInvisible();
	}

	public virtual void SetJuice(float amount)
	{
		Vector3 scale = juiceBar.transform.localScale;
		scale.x = juiceBarOriginalScale * Mathf.Clamp01(amount);
		juiceBar.transform.localScale = scale;
	}

	public virtual void SetStage(int newStage)
	{
		stage = newStage;
		stageText.text = newStage.ToString();
		// A stage of zero or below hides it as well.
		if (newStage <= 0) SetInvisible();
	}

	public virtual void SetDmgVisible(bool state)
	{
		dmgLine.SetActive(state);
	}
}
