/*
 * Runs a character-creation screen. Four knob sliders set race, head, dungeon depth and color in
 * currentCharData, two checkboxes toggle permadeath and eZMode, and buttons start the game,
 * re-roll or go back. Awake caches components, and SetItemArrays supplies word lists. Initialize
 * then either loads a saved character when doingVeteranStart is set and freezes most controls, or
 * builds a random one through Randomize. SetSliderKnob moves a knob to a snapped fraction of its
 * track, and SetValueFromSlider reads that position back into the data and labels, which keeps
 * knob and value in step. Update turns clicks, drags and hovers into these calls and into popup
 * scrolls, while FixedUpdate paces the slider sound.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;
using Array = System.Array;

/// <summary>
/// Components held in Component-typed fields (characterData, globalGameControls, textArea,
/// itemArrays, mainMenuFunctions) are reached by member name through RuntimeServices and
/// UnityRuntimeServices, so a renamed or missing member on those objects fails only at run time,
/// not at compile time.
/// </summary>
[Serializable]
public class CharacterCreation : MonoBehaviour
{
	/// <summary>
	/// buttonStart, buttonFrontStart and buttonStartText are shown or hidden together by whether
	/// the selected race is unlocked; only buttonStart is checked for clicks in Update.
	/// </summary>
	public GameObject buttonStart;
	
	public GameObject buttonFrontStart;
	
	public GameObject buttonStartText;
	
	public GameObject buttonRandom;
	
	public GameObject buttonBack;
	
	/// <summary>
	/// checkboxPermadeath and checkboxEZ are the click and hover targets; the X objects are the
	/// tick marks, active when the matching flag equals 1.
	/// </summary>
	public GameObject checkboxPermadeath;
	
	public GameObject checkboxXPermadeath;
	
	public GameObject checkboxEZ;
	
	public GameObject checkboxXEZ;
	
	/// <summary>
	/// Indexed by slider number: 0 race, 1 head, 2 dungeon depth, 3 color; sliderTexts and the
	/// switch cases in SetValueFromSlider and SetSliderKnob use the same numbering.
	/// </summary>
	public GameObject[] sliderKnobs;
	
	/// <summary>
	/// Local x of a knob at the far end of its track; knobs sit between 0 and this negative value,
	/// and a knob's fraction is its local x divided by it, so x = 0 gives 0 and x = sliderMaxX
	/// gives 1.
	/// </summary>
	private float sliderMaxX;
	
	public GUIText[] sliderTexts;
	
	/// <summary>
	/// Index into sliderKnobs of the knob being dragged, or -1 while none is; set on mouse down
	/// over a knob and cleared on mouse up.
	/// </summary>
	private int draggedSlider;
	
	public GUIText dungeonDepthRatingText;
	
	public GameObject headImage;
	
	public GUIText headText;
	
	public GUIText enteredNameText;
	
	public GUIText raceName;
	
	/// <summary>
	/// The character being built; Randomize replaces it with a new NewCharData, and the veteran
	/// path of Initialize takes it from saveLoad.
	/// </summary>
	private NewCharData currentCharData;
	
	private Component textArea;
	
	public GameObject textAreaCollider;
	
	/// <summary>
	/// raceOrder maps a slider step to a race index and raceOrderInv maps a race index back to its
	/// step; they are inverse permutations, e.g. step 1 gives race 5 and raceOrderInv[5] is 1. Both
	/// hold six entries, covering race indices 0 to 5.
	/// </summary>
	private int[] raceOrder;
	
	private int[] raceOrderInv;
	
	private Component itemArrays;
	
	public GameObject globalFunctions;
	
	private Component characterData;
	
	private Component globalGameControls;
	
	public Camera hUDCam;
	
	public GameObject mainMenu;
	
	private Component mainMenuFunctions;
	
	/// <summary>
	/// Objects of the depth slider, shown or hidden as a group by Initialize.
	/// </summary>
	public GameObject[] sliderStuffDepth;
	
	/// <summary>
	/// Renderers whose texture switches between sliderKnobTexOn and sliderKnobTexOff to show
	/// whether a knob is usable; a locked race switches off every renderer except index 0.
	/// </summary>
	public Renderer[] sliderKnobRenderers;
	
	public Texture2D sliderKnobTexOn;
	
	public Texture2D sliderKnobTexOff;
	
	public Texture2D lockedHeadTex;
	
	public Texture2D colorAlphaEmpty;
	
	/// <summary>
	/// Indexed by depth bracket in SetDungeonDepthRating, plus index 9 for infinite depth, so it
	/// needs at least ten entries.
	/// </summary>
	public Material[] depthTextMaterials;
	
	private int depthBrackets;
	
	private Vector3 mousePos;
	
	/// <summary>
	/// Mask for the click raycast in Update; the hover raycast uses its own literal mask.
	/// </summary>
	private int layerMask;
	
	/// <summary>
	/// Counts FixedUpdate steps since the last slider sound; clickInterval (4) is the count needed
	/// before another sound can play.
	/// </summary>
	private int frameTimer;
	
	private int clickInterval;
	
	/// <summary>
	/// Knob x seen in the previous FixedUpdate step, used to detect that the dragged knob moved.
	/// </summary>
	private float previousSliderPosX;
	
	public PopUpScroll popUpScroll;
	
	/// <summary>
	/// True while a checkbox popup is shown; keeps StartSpecialScrollDrag from rebuilding it every
	/// frame and StopScrollDrag from hiding it twice.
	/// </summary>
	private bool mouseEnterTrigger;
	
	/// <summary>
	/// specialPopUp is the PopUpType shown now, as an int, or -1 after StopScrollDrag;
	/// previousSpecialPopUp is its value at the end of the last non-held Update, so a switch
	/// between the two checkboxes can be seen.
	/// </summary>
	private int specialPopUp;
	
	private int previousSpecialPopUp;
	
	public CharacterCreation()
	{
		this.sliderMaxX = -79.96619F;
		this.draggedSlider = -1;
		this.raceOrder = new int[]{0, 5, 1, 2, 3, 4};
		this.raceOrderInv = new int[]{0, 2, 3, 4, 5, 1};
		this.depthBrackets = 6;
		this.layerMask = 524288;
		this.clickInterval = 4;
		this.previousSpecialPopUp = -1;
	}
	
	/// <summary>
	/// Caches components from globalFunctions, mainMenu and this object; must run before
	/// Initialize, Randomize or any slider method, which all read these fields.
	/// </summary>
	public virtual void Awake()
	{
		this.characterData = (CharacterData) this.globalFunctions.GetComponent(typeof(CharacterData));
		this.globalGameControls = (GlobalGameControls) this.globalFunctions.GetComponent(typeof(GlobalGameControls));
		this.mainMenuFunctions = (MainMenu) this.mainMenu.GetComponent(typeof(MainMenu));
		this.textArea = (TextArea) this.GetComponent(typeof(TextArea));
	}
	
	/// <summary>
	/// Supplies the word lists read by Randomize and SetRandomBackgroundWords; must be called
	/// before Initialize, whose normal path calls Randomize.
	/// </summary>
	public virtual void SetItemArrays( ItemArrays iA )
	{
		this.itemArrays = iA;
	}
	
	/// <summary>
	/// Prepares the screen each time it is shown. With doingVeteranStart set, the saved NewCharData
	/// is loaded, only its depth is re-rolled, and race, head, color and name stop taking clicks.
	/// Otherwise the controls are reopened and Randomize(true) builds a starting character.
	/// </summary>
	public virtual void Initialize()
	{
		int i;
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "doingVeteranStart")))
		{
			this.currentCharData = (NewCharData) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(this.globalGameControls, "saveLoad"), "GetActiveNewCharData", new object[0], typeof(MonoBehaviour));
			// Head image and color are drawn from the loaded indices; SetSlidersToCurrent redraws
			// them again through slider 0's handler.
			this.SetHeadImage(this.currentCharData.raceIndex, this.currentCharData.headIndex);
			this.SetHeadColor(this.currentCharData.raceIndex, this.currentCharData.colorIndex);
			// Only the dungeon depth is re-rolled, between dungeonDepthMin and dungeonDepthMax;
			// the other saved choices are kept.
			this.currentCharData.dungeonDepth = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(typeof(Random), "Range", new object[]{UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"), UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax")}, typeof(MonoBehaviour)));
			this.checkboxXPermadeath.SetActive(this.currentCharData.permadeath == 1);
			this.checkboxXEZ.SetActive(this.currentCharData.eZMode == 1);
			this.SetSlidersToCurrent();
			this.enteredNameText.text = this.currentCharData.name;
			// Name entry and knobs 0, 1 and 3 lose their colliders, but knob 2 keeps its collider,
			// so depth can still be dragged.
			this.textAreaCollider.collider.enabled = false;
			this.sliderKnobs[0].collider.enabled = false;
			this.sliderKnobs[1].collider.enabled = false;
			this.sliderKnobs[3].collider.enabled = false;
			i = 0;
			for (; i < Extensions.get_length((Array) this.sliderKnobRenderers); i++)
			{
				this.sliderKnobRenderers[i].material.mainTexture = this.sliderKnobTexOff;
			}
			this.buttonRandom.SetActive(false);
			i = 0;
			for (; i < Extensions.get_length((Array) this.sliderStuffDepth); i++)
			{
				// Here the depth slider is always shown, whatever dungeonDepthSliderEnabled says.
				this.sliderStuffDepth[i].SetActive(true);
			}
		}
		else
		{
			((BoxCollider)  this.checkboxPermadeath.GetComponent(typeof(BoxCollider))).enabled = true;
			this.sliderKnobs[0].collider.enabled = true;
			this.sliderKnobs[1].collider.enabled = true;
			this.sliderKnobs[3].collider.enabled = true;
			i = 0;
			for (; i < Extensions.get_length((Array) this.sliderKnobRenderers); i++)
			{
				this.sliderKnobRenderers[i].material.mainTexture = this.sliderKnobTexOn;
			}
			this.buttonRandom.SetActive(true);
			this.textAreaCollider.collider.enabled = true;
			i = 0;
			for (; i < Extensions.get_length((Array) this.sliderStuffDepth); i++)
			{
				// In the normal path the depth slider is visible only when
				// dungeonDepthSliderEnabled is true.
				this.sliderStuffDepth[i].SetActive(RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthSliderEnabled")));
			}
			UnityRuntimeServices.Invoke(this.textArea, "Initiate", new object[0], typeof(MonoBehaviour));
			// Randomize runs after colliders and textures are switched on, because slider 0's
			// locked-race branch may switch knobs 1 and 3 off again and must have the last word.
			this.Randomize(true);
		}
	}
	
	/// <summary>
	/// Builds a fresh NewCharData and fills race, head, color, name, depth and permadeath. initial
	/// true (from Initialize) gives color 0 and depth 10; false (the Random button) randomizes
	/// both. permadeath is reset to 0 either way, while eZMode is not assigned and keeps
	/// NewCharData's default.
	/// </summary>
	public virtual void Randomize( bool initial )
	{
		this.currentCharData = new NewCharData();
		// Candidate races are those whose racesUnlocked entry is true; the pick needs at least
		// one, since an empty list leaves nothing to index.
		UnityScript.Lang.Array raceChoice = new UnityScript.Lang.Array();
		for (int i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "races"), "length"))); i++)
		{
			if (RuntimeServices.ToBool(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{i})))
			{
				raceChoice.Push(i);
			}
		}
		this.currentCharData.raceIndex = RuntimeServices.UnboxInt32(raceChoice[Random.Range(0, raceChoice.length)]);
		this.currentCharData.headIndex = Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length")));
		this.SetHeadImage(this.currentCharData.raceIndex, this.currentCharData.headIndex);
		if (initial)
		{
			this.currentCharData.colorIndex = 0;
		}
		else
		{
			this.currentCharData.colorIndex = Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length")));
		}
		this.SetHeadColor(this.currentCharData.raceIndex, this.currentCharData.colorIndex);
		// Race indices 4 and 5 take names from WordsWomen, all others from WordsMen.
		if (this.currentCharData.raceIndex == 4 || this.currentCharData.raceIndex == 5)
		{
			this.currentCharData.name = (string) RuntimeServices.GetSlice(this.itemArrays, "WordsWomen", new object[]{Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.itemArrays, "WordsWomen"), "length")))});
		}
		else
		{
			this.currentCharData.name = (string) RuntimeServices.GetSlice(this.itemArrays, "WordsMen", new object[]{Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.itemArrays, "WordsMen"), "length")))});
		}
		this.enteredNameText.text = this.currentCharData.name;
		if (!initial)
		{
			this.currentCharData.dungeonDepth = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(typeof(Random), "Range", new object[]{UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"), UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax")}, typeof(MonoBehaviour)));
			this.currentCharData.permadeath = 0;
		}
		else
		{
			// The starting depth is the fixed value 10 rather than a random one.
			this.currentCharData.dungeonDepth = 10;
			this.currentCharData.permadeath = 0;
		}
		// Moves all knobs and labels to the new values and syncs both checkbox ticks.
		this.SetSlidersToCurrent();
	}
	
	/// <summary>
	/// Converts each stored value to a 0..1 fraction of its track and sends it through
	/// SetSliderToAmount, which snaps the knob and reads the value back. Race goes first because
	/// slider 0's handler clamps head and color to the new race's counts before sliders 1 and 3 are
	/// set.
	/// </summary>
	public virtual void SetSlidersToCurrent()
	{
		// The race fraction uses the race's step, not its index. With six races, race 5 is step
		// raceOrderInv[5] = 1, so the fraction is 1 / 5 = 0.2. Read back, 0.2 × (6 − 0.5001) ≈ 1.1
		// rounds to step 1, and raceOrder[1] gives race 5 again.
		this.SetSliderToAmount(0, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(this.raceOrderInv[this.currentCharData.raceIndex]), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "races"), "length"), 1)}, typeof(MonoBehaviour)))));
		this.SetSliderToAmount(1, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(this.currentCharData.headIndex), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 1)}, typeof(MonoBehaviour)))));
		// Depth fraction is (depth − min) / (max − min); e.g. min 10 and max 30 with depth 20 give
		// 0.5. A depth equal to max gives 1, which SetValueFromSlider reads as -1.
		this.SetSliderToAmount(2, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", this.currentCharData.dungeonDepth, UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"))}, typeof(MonoBehaviour)), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax"), UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"))}, typeof(MonoBehaviour)))));
		this.SetSliderToAmount(3, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(this.currentCharData.colorIndex), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 1)}, typeof(MonoBehaviour)))));
		this.checkboxXPermadeath.SetActive(this.currentCharData.permadeath == 1);
		this.checkboxXEZ.SetActive(this.currentCharData.eZMode == 1);
	}
	
	/// <summary>
	/// Sets the head material's _Diffuse and _ColorAlpha textures and the head label from entry
	/// head of the race's texHeads; both indices must be in range.
	/// </summary>
	public virtual void SetHeadImage( int race, int head )
	{
		this.headImage.renderer.material.SetTexture("_Diffuse", (Texture) UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(this.characterData, "races", new object[]{race}), "texHeads", new object[]{head}), "tex"));
		this.headImage.renderer.material.SetTexture("_ColorAlpha", (Texture) UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(this.characterData, "races", new object[]{race}), "texHeads", new object[]{head}), "texColorAlpha"));
		this.headText.text = (string) UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(RuntimeServices.GetSlice(this.characterData, "races", new object[]{race}), "texHeads", new object[]{head}), "name");
	}
	
	/// <summary>
	/// Tints the head material's _Color with entry colorIndex of the race's colors.
	/// </summary>
	public virtual void SetHeadColor( int race, int colorIndex )
	{
		this.headImage.renderer.material.SetColor("_Color", (Color) RuntimeServices.GetSlice(RuntimeServices.GetSlice(this.characterData, "races", new object[]{race}), "colors", new object[]{colorIndex}));
	}
	
	/// <summary>
	/// Places the knob at fraction amount (mousePos -1 is ignored because amount is above the -1000
	/// sentinel), then reads the snapped position back so the stored value matches where the knob
	/// ended up.
	/// </summary>
	public virtual void SetSliderToAmount( int slider, float amount )
	{
		this.SetSliderKnob(slider, -1, amount);
		this.SetValueFromSlider(slider);
	}
	
	/// <summary>
	/// Turns a knob position back into data; amount is 0 at x = 0 and 1 at sliderMaxX. Cases 0, 1
	/// and 3 map it to an index as round(amount × (count − 0.5001)). The −0.5001 keeps amount 1 at
	/// count − 1, e.g. six races give round(5.4999) = 5, and amount 0.5 gives round(2.74995) = 3.
	/// </summary>
	public virtual void SetValueFromSlider( int slider )
	{
		float amount = this.sliderKnobs[slider].transform.localPosition.x / this.sliderMaxX;
		switch (slider)
		{
			case 0:
				this.currentCharData.raceIndex = this.raceOrder[Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amount, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "races"), "length"), 0.5001F))))];
				// The label shows the step counting from 1; the "#" format prints nothing for 0,
				// which the +1 avoids.
				this.sliderTexts[0].text = (this.raceOrderInv[this.currentCharData.raceIndex] + 1).ToString("#");
				// The start objects follow the race's unlocked flag; Update's start handler
				// repeats the same test before starting.
				this.buttonStart.SetActive(RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{this.currentCharData.raceIndex})));
				this.buttonFrontStart.SetActive(RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{this.currentCharData.raceIndex})));
				this.buttonStartText.SetActive(RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{this.currentCharData.raceIndex})));
				// Locked race: the head shows lockedHeadTex with an empty color alpha, the labels
				// clear, "Locked" replaces the race name, and knobs 1 and 3 stop taking clicks.
				if (!RuntimeServices.ToBool(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{this.currentCharData.raceIndex})))
				{
					this.headImage.renderer.material.SetTexture("_Diffuse", this.lockedHeadTex);
					this.headImage.renderer.material.SetTexture("_ColorAlpha", this.colorAlphaEmpty);
					this.headText.text = string.Empty;
					this.sliderTexts[1].text = string.Empty;
					this.sliderTexts[3].text = string.Empty;
					this.raceName.text = "Locked";
					this.sliderKnobs[1].collider.enabled = false;
					this.sliderKnobs[3].collider.enabled = false;
					for (int i = 1; i < Extensions.get_length((Array) this.sliderKnobRenderers); i++)
					{
						this.sliderKnobRenderers[i].material.mainTexture = this.sliderKnobTexOff;
					}
				}
				else
				{
					this.sliderKnobs[1].collider.enabled = true;
					this.sliderKnobs[3].collider.enabled = true;
					for (int i = 1; i < Extensions.get_length((Array) this.sliderKnobRenderers); i++)
					{
						this.sliderKnobRenderers[i].material.mainTexture = this.sliderKnobTexOn;
					}
					this.raceName.text = (string) UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "name");
					// A head or color index kept from the previous race may exceed the new race's
					// counts, so it falls back to 0 before being drawn.
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", this.currentCharData.headIndex, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"))))
					{
						this.currentCharData.headIndex = 0;
					}
					this.SetHeadImage(this.currentCharData.raceIndex, this.currentCharData.headIndex);
					this.sliderTexts[1].text = (this.currentCharData.headIndex + 1).ToString("#");
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", this.currentCharData.colorIndex, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"))))
					{
						this.currentCharData.colorIndex = 0;
					}
					this.SetHeadColor(this.currentCharData.raceIndex, this.currentCharData.colorIndex);
					this.sliderTexts[3].text = (this.currentCharData.colorIndex + 1).ToString("#");
					// Knobs 1 and 3 are moved to the kept indices, because their tracks now span
					// the new race's counts. A race with one head or color puts the knob at 0 and
					// avoids dividing by zero. Example: headIndex 2 of 4 heads gives 2 / 3.4999 ≈
					// 0.571, which SetSliderKnob snaps to round(0.571 × 3) / 3 = 2/3.
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 1)))
					{
						this.SetSliderKnob(1, -1, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", this.currentCharData.headIndex, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 0.5001F))));
					}
					else
					{
						this.SetSliderKnob(1, -1, 0);
					}
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 1)))
					{
						this.SetSliderKnob(3, -1, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", this.currentCharData.colorIndex, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 0.5001F))));
					}
					else
					{
						this.SetSliderKnob(3, -1, 0);
					}
				}
				break;
				case 1:
				// An amount from 0 to 1 yields an index from 0 to count − 1, so no range check is
				// needed here.
				this.currentCharData.headIndex = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amount, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 0.5001F))));
				this.sliderTexts[1].text = (this.currentCharData.headIndex + 1).ToString("#");
				this.SetHeadImage(this.currentCharData.raceIndex, this.currentCharData.headIndex);
				break;
				case 2:
				// The far end of the depth track means unlimited depth, stored as -1 and shown as
				// "XX". Otherwise depth = round(amount × (max − min) + min); e.g. min 10, max 30
				// and amount 0.5 give 20.
				if (Mathf.Approximately(amount, 1F))
				{
					this.currentCharData.dungeonDepth = -1;
					this.sliderTexts[2].text = "XX";
				}
				else
				{
					this.currentCharData.dungeonDepth = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", amount, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax"), UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"))), UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMin"))));
					this.sliderTexts[2].text = this.currentCharData.dungeonDepth.ToString("#");
				}
				// Updates the rating label, its material and depthBracket, which the start button
				// in Update reads.
				this.SetDungeonDepthRating(this.currentCharData.dungeonDepth);
				break;
				case 3:
				// Same mapping as the head slider, over the race's colors.
				this.currentCharData.colorIndex = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amount, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 0.5001F))));
				this.sliderTexts[3].text = (this.currentCharData.colorIndex + 1).ToString("#");
				this.SetHeadColor(this.currentCharData.raceIndex, this.currentCharData.colorIndex);
				break;
				default:
				break;
		}
	}
	
	/// <summary>
	/// Moves a knob along its track. An amount of -1000 or less means follow the mouse, and the
	/// fraction is the clamped local mouse x over sliderMaxX; any other amount is used directly as
	/// the fraction. The fraction is snapped to the slider's steps and written as local x =
	/// fraction × sliderMaxX, leaving y and z untouched.
	/// </summary>
	public virtual void SetSliderKnob( int slider, float mousePos, float amount )
	{
		// sliderMaxX is passed as Clamp's minimum because the track runs toward negative x.
		float newX = Mathf.Clamp(mousePos, this.sliderMaxX, 0F);
		float amountToUse;
		amountToUse = default(float);
		if (!(amount <= -1000))
		{
			amountToUse = amount;
		}
		else
		{
			amountToUse = newX / this.sliderMaxX;
		}
		switch (slider)
		{
			case 0:
				// Race snap is round(fraction × (count − 1)) / (count − 1); e.g. six races and
				// fraction 0.33 give round(1.65) = 2, so 0.4.
				newX = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amountToUse, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "races"), "length"), 1))));
				newX = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(newX), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.characterData, "races"), "length"), 1)}, typeof(MonoBehaviour))));
				break;
				case 1:
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 1)))
				{
					newX = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amountToUse, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 1))));
					newX = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(newX), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "texHeads"), "length"), 1)}, typeof(MonoBehaviour))));
				}
				else
				{
					newX = 0;
				}
				break;
				case 2:
				// Depth snaps in steps of 1 / dungeonDepthMax; e.g. max 30 and fraction 0.52 give
				// round(15.6) / 30 ≈ 0.533.
				newX = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amountToUse, UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax"))));
				newX = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(newX), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthMax")}, typeof(MonoBehaviour))));
				break;
				case 3:
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 1)))
				{
					newX = Mathf.RoundToInt(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", amountToUse, RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 1))));
					newX = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", UnityBuiltins.parseFloat(newX), UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseFloat", new object[]{RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.characterData, "races", new object[]{this.currentCharData.raceIndex}), "colors"), "length"), 1)}, typeof(MonoBehaviour))));
				}
				else
				{
					newX = 0;
				}
				break;
				default:
				break;
		}
		float setFloat = newX * this.sliderMaxX;
		Vector3 v;
		v = this.sliderKnobs[slider].transform.localPosition;
		v.x = setFloat;
		this.sliderKnobs[slider].transform.localPosition = v;
	}
	
	/// <summary>
	/// Shows the rating for a depth and stores its bracket in currentCharData.depthBracket. Depth
	/// -1 means infinite: the label reads "Infinite", material 9 is used, and the bracket is -1.
	/// Other depths get their bracket from HeightToDepthBracket; brackets 0 to 6 have labels, and a
	/// bracket with no case keeps the previous label.
	/// </summary>
	public virtual void SetDungeonDepthRating( int depth )
	{
		if (depth == -1)
		{
			this.dungeonDepthRatingText.text = "Infinite";
			this.dungeonDepthRatingText.material = this.depthTextMaterials[9];
			this.currentCharData.depthBracket = -1;
		}
		else
		{
			int depthBracket = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(this.globalGameControls, "HeightToDepthBracket", new object[]{depth}, typeof(MonoBehaviour)));
			this.currentCharData.depthBracket = depthBracket;
			switch (depthBracket)
			{
				case 0:
				this.dungeonDepthRatingText.text = "Small";
				break;
				case 1:
				this.dungeonDepthRatingText.text = "Medium";
				break;
				case 2:
				this.dungeonDepthRatingText.text = "Large";
				break;
				case 3:
				this.dungeonDepthRatingText.text = "Deep";
				break;
				case 4:
				this.dungeonDepthRatingText.text = "Frightening";
				break;
				case 5:
				this.dungeonDepthRatingText.text = "Marathon";
				break;
				case 6:
				this.dungeonDepthRatingText.text = "Infernal";
				break;
			}
			this.dungeonDepthRatingText.material = this.depthTextMaterials[depthBracket];
		}
	}
	
	/// <summary>
	/// Flips between 0 and 1, with any value other than 1 becoming 1; the tick follows.
	/// </summary>
	public virtual void TogglePermadeath()
	{
		if (this.currentCharData.permadeath == 1)
		{
			this.currentCharData.permadeath = 0;
		}
		else
		{
			this.currentCharData.permadeath = 1;
		}
		this.checkboxXPermadeath.SetActive(this.currentCharData.permadeath == 1);
	}
	
	/// <summary>
	/// Same flip as TogglePermadeath, applied to eZMode and its tick.
	/// </summary>
	public virtual void ToggleEZMode()
	{
		if (this.currentCharData.eZMode == 1)
		{
			this.currentCharData.eZMode = 0;
		}
		else
		{
			this.currentCharData.eZMode = 1;
		}
		this.checkboxXEZ.SetActive(this.currentCharData.eZMode == 1);
	}
	
	/// <summary>
	/// Only the objective is drawn at random, from WordsObjectives; the start button calls this
	/// just before handing the data to StartGame.
	/// </summary>
	public virtual void SetRandomBackgroundWords()
	{
		this.currentCharData.homeland = "Ool";
		this.currentCharData.nemesis = "Bindrick";
		this.currentCharData.father = "Rickhelm";
		this.currentCharData.mother = "Ava";
		this.currentCharData.objective = (string) RuntimeServices.GetSlice(this.itemArrays, "WordsObjectives", new object[]{Random.Range(0, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.itemArrays, "WordsObjectives"), "length")))});
		this.currentCharData.dungeonName = "Slasher's Keep";
	}
	
	/// <summary>
	/// Handles input each frame through a ray from hUDCam reaching 1000 units. A press over the
	/// layerMask layers either starts a knob drag or triggers a button or checkbox. While the
	/// button is held, the dragged knob follows the mouse. Otherwise, release ends the drag and
	/// hovering a checkbox shows its popup.
	/// </summary>
	public virtual void Update()
	{
		Ray ray;
		ray = default(Ray);
		ray = this.hUDCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		hit = default(RaycastHit);
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, 1000, this.layerMask))
		{
			GameObject hitObject = hit.transform.gameObject;
			// A knob is recognized by its "sliderKnob" tag and matched by reference to get its
			// slider number; a tagged object not in sliderKnobs leaves draggedSlider unchanged.
			if (hitObject.CompareTag("sliderKnob"))
			{
				for (int i = 0; i < Extensions.get_length((Array) this.sliderKnobs); i++)
				{
					if (hitObject == this.sliderKnobs[i])
					{
						this.draggedSlider = i;
					}
				}
			}
			else
			{
				GameObject clickedButton;
				clickedButton = hitObject;
				if (clickedButton == this.buttonStart)
				{
					// For a locked race, returning ends this Update early and skips this frame's
					// drag and hover handling.
					if (!RuntimeServices.ToBool(RuntimeServices.GetSlice(this.globalGameControls, "racesUnlocked", new object[]{this.currentCharData.raceIndex})))
					{
						return ;
					}
					// The name is read from the displayed text, so whatever enteredNameText shows
					// is what starts the game.
					this.currentCharData.name = this.enteredNameText.text;
					// Without the depth slider, depth is defaultDungeonDepth and bracket 0. With
					// it, an infinite choice (bracket -1) unlocks an achievement and sets depth
					// -1, and any other choice keeps the slider's depth.
					if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.globalGameControls, "dungeonDepthSliderEnabled")))
					{
						this.currentCharData.dungeonDepth = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(this.globalGameControls, "defaultDungeonDepth"));
						this.currentCharData.depthBracket = 0;
					}
					else if (this.currentCharData.depthBracket == -1)
					{
						UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(this.globalGameControls, "cheever"), "Unlock", new object[]{Cheeve.ACH_INFINITESTART_1_15}, typeof(MonoBehaviour));
						this.currentCharData.dungeonDepth = -1;
					}
					this.SetRandomBackgroundWords();
					Camera.main.gameObject.audio.PlayOneShot((AudioClip) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.globalGameControls, "sounds"), "menuButton"));
					// StartGame receives currentCharData.Clone() rather than the field itself.
					UnityRuntimeServices.Invoke(this.mainMenuFunctions, "StartGame", new object[]{this.currentCharData.Clone()}, typeof(MonoBehaviour));
				}
				else if (clickedButton == this.buttonRandom)
				{
					this.Randomize(false);
					Camera.main.gameObject.audio.PlayOneShot((AudioClip) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.globalGameControls, "sounds"), "menuButton"));
					UnityRuntimeServices.Invoke(this.globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
				}
				else if (clickedButton == this.buttonBack)
				{
					// Clearing doingVeteranStart makes the next Initialize take the normal,
					// randomized path.
					RuntimeServices.SetProperty(this.globalGameControls, "doingVeteranStart", false);
					UnityRuntimeServices.Invoke(this.mainMenuFunctions, "HideCharacterCreation", new object[0], typeof(MonoBehaviour));
					Camera.main.gameObject.audio.PlayOneShot((AudioClip) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.globalGameControls, "sounds"), "menuButton"));
					UnityRuntimeServices.Invoke(this.globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
				}
				else if (clickedButton == this.checkboxPermadeath)
				{
					this.TogglePermadeath();
				}
				else if (clickedButton == this.checkboxEZ)
				{
					this.ToggleEZMode();
				}
			}
		}
		if (Input.GetMouseButton(0))
		{
			if (this.draggedSlider != -1)
			{
				// The mouse point goes through hUDCam to world space and then into the knob
				// parent's local space, so its x compares directly with 0 and sliderMaxX; -2000 is
				// below the -1000 sentinel, so SetSliderKnob follows this x.
				this.mousePos = this.sliderKnobs[this.draggedSlider].transform.parent.InverseTransformPoint(this.hUDCam.ScreenToWorldPoint(Input.mousePosition));
				this.SetSliderKnob(this.draggedSlider, this.mousePos.x, -2000);
				this.SetValueFromSlider(this.draggedSlider);
			}
		}
		else
		{
			// Hover handling runs only while the button is not held, so popups do not change
			// during a drag.
			if (Input.GetMouseButtonUp(0))
			{
				this.draggedSlider = -1;
			}
			// Uses its own mask, separate from the click raycast. Hovering checkboxEZ or
			// checkboxPermadeath shows its popup and tells SetScrollPosForCharCreation which
			// checkbox it is; anything else hides the popup.
			if (Physics.Raycast(ray, out hit, 1000, 1572864))
			{
				if (hit.transform.gameObject == this.checkboxEZ)
				{
					this.popUpScroll.SetScrollPosForCharCreation(false);
					this.StartSpecialScrollDrag(PopUpType.eZInfo);
				}
				else if (hit.transform.gameObject == this.checkboxPermadeath)
				{
					this.popUpScroll.SetScrollPosForCharCreation(true);
					this.StartSpecialScrollDrag(PopUpType.pDInfo);
				}
				else
				{
					this.StopScrollDrag();
				}
			}
			else
			{
				this.StopScrollDrag();
			}
			// Recorded after hover handling so the next frame's StartSpecialScrollDrag compares
			// against this frame's popup.
			this.previousSpecialPopUp = this.specialPopUp;
		}
	}
	
	/// <summary>
	/// Paces the slider sound during a drag. Once frameTimer reaches clickInterval, a knob move
	/// since the last step resets the counter, and menuSlider plays if Mouse X is also nonzero, so
	/// steady dragging sounds at most every fourth step. A still knob lets the counter keep rising,
	/// so the next move sounds at once.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (this.draggedSlider != -1)
		{
			this.frameTimer++;
			if (this.frameTimer >= this.clickInterval)
			{
				if (this.sliderKnobs[this.draggedSlider].transform.localPosition.x != this.previousSliderPosX)
				{
					this.frameTimer = 0;
					if (Input.GetAxis("Mouse X") != 0)
					{
						Camera.main.gameObject.audio.PlayOneShot((AudioClip) UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.globalGameControls, "sounds"), "menuSlider"));
					}
				}
			}
			// Updated every step of a drag so the next step compares against the latest x.
			this.previousSliderPosX = this.sliderKnobs[this.draggedSlider].transform.localPosition.x;
		}
	}
	
	/// <summary>
	/// Shows the popup for type. On first hover it enables the scrolls, sets the text and raises
	/// mouseEnterTrigger. If last frame's popup was a different type other than -1, the scrolls are
	/// disabled and re-enabled with the new text, which handles moving straight from one checkbox
	/// to the other without passing through StopScrollDrag.
	/// </summary>
	public virtual void StartSpecialScrollDrag( PopUpType type )
	{
		if (!this.mouseEnterTrigger)
		{
			this.popUpScroll.EnableScrolls();
			this.popUpScroll.SimpleText(type);
			this.mouseEnterTrigger = true;
			this.specialPopUp = (int) type;
		}
		if (this.previousSpecialPopUp != (int) type && this.previousSpecialPopUp != -1)
		{
			this.popUpScroll.DisableScrolls();
			this.popUpScroll.EnableScrolls();
			this.popUpScroll.SimpleText(type);
			this.specialPopUp = (int) type;
		}
	}
	
	/// <summary>
	/// Hides the popup only when one is shown, and resets specialPopUp to -1 so the next hover
	/// counts as new.
	/// </summary>
	public virtual void StopScrollDrag()
	{
		if (this.mouseEnterTrigger)
		{
			this.popUpScroll.DisableScrolls();
			this.mouseEnterTrigger = false;
			this.specialPopUp = -1;
		}
	}
	
	public virtual void Main()
	{
	}
}
