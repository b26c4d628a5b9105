/*
 * Runs an in-world options panel driven by mouse raycasts from the HUD camera: seven slider knobs
 * and five checkboxes edit currentUserOptions, and the Apply, Defaults and Back buttons hand that
 * object to the global game controls or close the panel. SetSlidersToAUO has to run before any
 * slider or toggle is used, because it is what fills currentUserOptions from the controls' active
 * options. A knob's local x, from 0 to sliderMaxX, maps linearly to a 0–1 amount, which
 * SetValueFromSlider turns into the option value and its label. Update picks the dragged knob on
 * mouse down and moves it while the button is held, and FixedUpdate plays a slider sound as the
 * knob moves.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Options : MonoBehaviour
{
	public GameObject buttonApply;
	public GameObject buttonDefaults;
	public GameObject buttonBack;
	
	/// <summary>
	/// Each checkbox pairs a clickable object with an "X" object whose active state shows the flag;
	/// only the clickable ones are compared against raycast hits in Update.
	/// </summary>
	public GameObject checkboxSimpleAttacks;
	public GameObject checkboxXSimpleAttacks;
	public GameObject checkboxSimpleParrying;
	public GameObject checkboxXSimpleParrying;
	public GameObject checkboxHints;	
	public GameObject checkboxXHints;
	public GameObject checkboxInvertY;
	public GameObject checkboxXInvertY;
	public GameObject checkboxVSync;
	public GameObject checkboxXVSync;
	
	/// <summary>
	/// Ranges that a slider amount of 0–1 is mapped onto; lookSensMin and volMin default to 0.
	/// </summary>
	public float lookSensMin;
	public float lookSensMax = 200;
	public float fOVMin = 60;
	public float fOVMax = 100;
	
	public float volMin;
	public float volMax = 100;
	
	public GameObject pauseMenu;
	
	/// <summary>
	/// Held as a Component because Awake fills it with either a PauseMenu or a MainMenu, and it is
	/// only reached by name through late-bound Invoke calls.
	/// </summary>
	private Component pauseMenuFunctions;
	
	public GameObject globalFunctions;
	
	private Component globalGameControls;
		
	public Camera hUDCam;
	
	private Component messageText;
	
	public bool isMainMenu = false;
	
	/// <summary>
	/// Indexed as SetValueFromSlider's switch expects: 0 look X, 1 look Y, 2 both look axes, 3 FOV,
	/// 4 master, 5 music and 6 FX volume; sliderTexts uses the same indices.
	/// </summary>
	public GameObject[] sliderKnobs;
	
	/// <summary>
	/// Knob x at amount 1; the track runs from 0 (amount 0) to this negative value, so dividing a
	/// knob's x by it gives the amount.
	/// </summary>
	private float sliderMaxX = -79.96619f;

	public GUIText[] sliderTexts;
	
	/// <summary>
	/// Index of the knob held by the mouse, or -1 when none; Update sets and clears it and
	/// FixedUpdate reads it.
	/// </summary>
	private int draggedSlider = -1;
	
	private UserOptions currentUserOptions;
	
	private Vector3 mousePos;
	
	/// <summary>
	/// Limits Update's raycast to the layers in this bit mask.
	/// </summary>
	private int layerMask = 524288;
	
	/// <summary>
	/// Fixed steps counted while dragging since the counter was last reset; a slider sound needs at
	/// least clickInterval of them.
	/// </summary>
	private int frameTimer = 0;
	
	private int clickInterval = 4;
	
	/// <summary>
	/// Knob x seen on the previous fixed step while dragging, used to detect movement.
	/// </summary>
	private float previousSliderPosX;
	
	
	public virtual void Awake()
	{
		// The owning menu is looked up as a different type in the main menu, but either one is
		// later asked for HideOptions by name.
		if (!isMainMenu)
			pauseMenuFunctions = (PauseMenu)pauseMenu.GetComponent(typeof(PauseMenu));
		else
			pauseMenuFunctions = (MainMenu)pauseMenu.GetComponent(typeof(MainMenu));
			
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
		
		messageText = (MessageText)globalFunctions.GetComponent(typeof(MessageText));
	}

	public virtual void SetSlidersToAUO()
	{
		// Edits go to the object returned by Clone() on the controls' activeUserOptions; nothing
		// is handed back until ApplyUserOptions.
		currentUserOptions = (UserOptions)((UserOptions)UnityRuntimeServices.GetProperty(globalGameControls, "activeUserOptions")).Clone();
		
		// Equal sensitivities are shown on all three look sliders; for example lookSensX 100 with
		// a range of 0–200 gives amount 0.5, placing each knob at x ≈ -39.98.
		if (currentUserOptions.lookSensX == currentUserOptions.lookSensY)
		{
			SetSliderToAmount(0, (currentUserOptions.lookSensX - lookSensMin) / (lookSensMax - lookSensMin));
			SetSliderToAmount(1, (currentUserOptions.lookSensX - lookSensMin) / (lookSensMax - lookSensMin));
			
			SetSliderToAmount(2, (currentUserOptions.lookSensX - lookSensMin) / (lookSensMax - lookSensMin));
		}
		else
		{
			float storedSensX = currentUserOptions.lookSensX;
			float storedSensY = currentUserOptions.lookSensY;
			
			// The universal slider is set first because SetValueFromSlider case 2 overwrites both
			// lookSensX and lookSensY with its value, here lookSensMin; the copies taken above
			// then restore the separate values.
			SetSliderToAmount(2, 0);
			
			SetSliderToAmount(0, (storedSensX - lookSensMin) / (lookSensMax - lookSensMin));
			SetSliderToAmount(1, (storedSensY - lookSensMin) / (lookSensMax - lookSensMin));
		}
		
		SetSliderToAmount(3, (currentUserOptions.fOV - fOVMin) / (fOVMax - fOVMin));
		
		SetSliderToAmount(4, (currentUserOptions.volMaster - volMin) / (volMax - volMin));
		SetSliderToAmount(5, (currentUserOptions.volMusic - volMin) / (volMax - volMin));
		SetSliderToAmount(6, (currentUserOptions.volFX - volMin) / (volMax - volMin));
		
		// A flag of 1 shows the checkbox's X; any other value hides it.
		checkboxXHints.SetActive(System.Convert.ToBoolean(currentUserOptions.showHints == 1));
		checkboxXInvertY.SetActive(System.Convert.ToBoolean(currentUserOptions.invertY == 1));
		checkboxXVSync.SetActive(System.Convert.ToBoolean(currentUserOptions.vSync == 1));
		checkboxXSimpleAttacks.SetActive(System.Convert.ToBoolean(currentUserOptions.simpleAttacks == 1));
		checkboxXSimpleParrying.SetActive(System.Convert.ToBoolean(currentUserOptions.simpleParrying == 1));
	}

	public virtual void SetSliderToAmount(int slider, float amount)
	{
		// Inverse of the mapping in SetValueFromSlider: amount 0 puts the knob at x 0 and amount 1
		// at sliderMaxX. The amount is not clamped, so a value outside the option's range puts the
		// knob beyond the track.
		float pos = sliderMaxX * amount;
		
		Vector3 temp = sliderKnobs[slider].transform.localPosition;
		temp.x = pos;
		sliderKnobs[slider].transform.localPosition = temp;
		
		// Reading the value back from the knob keeps currentUserOptions and the label in step with
		// where the knob now sits.
		SetValueFromSlider(slider);
	}
	
	public virtual void SetValueFromSlider(int slider)
	{
		// Recovers the 0–1 amount from the knob's x and rescales it to the option's range; for
		// example x -39.98 gives 0.5, which for FOV 60–100 gives 80.
		float amount = sliderKnobs[slider].transform.localPosition.x / sliderMaxX;
		
		switch (slider)
		{
			case 0:  //Look Sens X
				currentUserOptions.lookSensX = (amount * (lookSensMax - lookSensMin) + lookSensMin);
				sliderTexts[slider].text = currentUserOptions.lookSensX.ToString("#");
				break;
				
			case 1: //Look Sens Y
				currentUserOptions.lookSensY = (amount * (lookSensMax - lookSensMin) + lookSensMin);
				sliderTexts[slider].text = currentUserOptions.lookSensY.ToString("#");
				break;
				
			case 2: //Look Sens Universal
				// Drives both look axes and refreshes the labels of sliders 0, 1 and 2; while this
				// knob is dragged, Update moves knobs 0 and 1 to the same x.
				currentUserOptions.lookSensX = (amount * (lookSensMax - lookSensMin) + lookSensMin);
				sliderTexts[0].text = currentUserOptions.lookSensX.ToString("#");
				currentUserOptions.lookSensY = currentUserOptions.lookSensX;
				sliderTexts[1].text = currentUserOptions.lookSensX.ToString("#");
				sliderTexts[2].text = currentUserOptions.lookSensX.ToString("#");
				break;
				
			case 3: //FOV
				currentUserOptions.fOV = (amount * (fOVMax - fOVMin) + fOVMin);
				sliderTexts[slider].text = currentUserOptions.fOV.ToString("#");
				break;
				
			case 4: //Master Vol
				currentUserOptions.volMaster = (amount * (volMax - volMin) + volMin);
				sliderTexts[slider].text = currentUserOptions.volMaster.ToString("#");
				break;
				
			case 5: //Music Vol
				currentUserOptions.volMusic = (amount * (volMax - volMin) + volMin);
				sliderTexts[slider].text = currentUserOptions.volMusic.ToString("#");
				break;
				
			case 6: //FX Vol
				currentUserOptions.volFX = (amount * (volMax - volMin) + volMin);
				sliderTexts[slider].text = currentUserOptions.volFX.ToString("#");
				break;
		}
		
		// The label is forced to "0" whenever the knob sits at x 0; for a range starting at 0 the
		// "#" format would otherwise print an empty string.
		if (amount == 0)
			sliderTexts[slider].text = "0";
	}

	public virtual void ToggleSimpleAttacks()
	{
		// Any value other than 1 counts as off and is switched to 1; the four toggles below follow
		// the same pattern.
		if (currentUserOptions.simpleAttacks == 1)
			currentUserOptions.simpleAttacks = 0;
		else
			currentUserOptions.simpleAttacks = 1;
			
		checkboxXSimpleAttacks.SetActive(System.Convert.ToBoolean(currentUserOptions.simpleAttacks == 1));
	}

	public virtual void ToggleSimpleParrying()
	{
		if (currentUserOptions.simpleParrying == 1)
			currentUserOptions.simpleParrying = 0;
		else
			currentUserOptions.simpleParrying = 1;
			
		checkboxXSimpleParrying.SetActive(System.Convert.ToBoolean(currentUserOptions.simpleParrying == 1));
	}
	
	public virtual void ToggleHints()
	{
		if (currentUserOptions.showHints == 1)
			currentUserOptions.showHints = 0;
		else
			currentUserOptions.showHints = 1;
			
		checkboxXHints.SetActive(System.Convert.ToBoolean(currentUserOptions.showHints == 1));
	}

	public virtual void ToggleInvertY()
	{
		if (currentUserOptions.invertY == 1)
			currentUserOptions.invertY = 0;
		else
			currentUserOptions.invertY = 1;
			
		checkboxXInvertY.SetActive(System.Convert.ToBoolean(currentUserOptions.invertY == 1));
	}

	public virtual void ToggleVSync()
	{
		if (currentUserOptions.vSync == 1)
			currentUserOptions.vSync = 0;
		else
			currentUserOptions.vSync = 1;
			
		checkboxXVSync.SetActive(System.Convert.ToBoolean(currentUserOptions.vSync == 1));
	}

	public virtual void ApplyUserOptions()
	{
		// Hands over a Clone() of the edited options rather than currentUserOptions itself, then
		// asks the controls to apply them with the argument true and shows a notice.
		RuntimeServices.SetProperty(globalGameControls, "activeUserOptions", currentUserOptions.Clone());
		
		UnityRuntimeServices.Invoke(globalGameControls, "ApplyActiveUserOptions", new object[]{true}, typeof(MonoBehaviour));
		
		UnityRuntimeServices.Invoke(messageText, "SpawnNoticeText", new object[]{"SETTINGS SAVED.", 70}, typeof(MonoBehaviour));
	}
	
	public virtual void Update()
	{
		// Clicks are tested with a ray from the HUD camera through the cursor, filtered by
		// layerMask.
		Ray ray = new Ray();
		ray = hUDCam.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit = new RaycastHit();
		
		if (Input.GetMouseButtonDown(0))
		{
			if (Physics.Raycast(ray, out hit, 1000, layerMask))
			{
				GameObject hitObject = hit.transform.gameObject;
				
				// A knob tagged "sliderKnob" starts a drag: the loop finds its index, and
				// draggedSlider stays unchanged if the knob is not in sliderKnobs.
				if (hitObject.CompareTag("sliderKnob"))
				{
					for (int slider = 0; slider < sliderKnobs.Length; slider++)
					{
						if (hitObject == sliderKnobs[slider])
							draggedSlider = slider;
					}
				}
				
				else
				{				
					if (hitObject == buttonApply)
					{
						ApplyUserOptions();
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					else if (hitObject == buttonDefaults)
					{
						// Defaults are reset on the global controls and then re-read through
						// SetSlidersToAUO, which replaces any unapplied edits in this panel.
						UnityRuntimeServices.Invoke(globalGameControls, "RevertToDefaultUserOptions", new object[0], typeof(MonoBehaviour));
						SetSlidersToAUO();
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					else if (hitObject == buttonBack)
					{
						// Closing goes through the owning menu's HideOptions; edits that were not
						// applied are not handed back.
						UnityRuntimeServices.Invoke(pauseMenuFunctions, "HideOptions", new object[0], typeof(MonoBehaviour));
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuButton"));
						UnityRuntimeServices.Invoke(globalGameControls, "DoClickSparks", new object[0], typeof(MonoBehaviour));
					}
					else if (hitObject == checkboxSimpleAttacks)
						ToggleSimpleAttacks();
					else if (hitObject == checkboxSimpleParrying)
						ToggleSimpleParrying();
					else if (hitObject == checkboxHints)
						ToggleHints();
					else if (hitObject == checkboxInvertY)
						ToggleInvertY();
					else if (hitObject == checkboxVSync)
						ToggleVSync();
				}
			}
		}
		
		// While the button is held, the dragged knob follows the cursor's x in its parent's local
		// space, clamped to the track between sliderMaxX and 0.
		if (Input.GetMouseButton(0))
		{
			if (draggedSlider != -1)
			{
				mousePos = sliderKnobs[draggedSlider].transform.parent.InverseTransformPoint(hUDCam.ScreenToWorldPoint(Input.mousePosition));
				
				float posX = Mathf.Clamp(mousePos.x, sliderMaxX, 0);
				
				Vector3 temp = sliderKnobs[draggedSlider].transform.localPosition;
				temp.x = posX;
				sliderKnobs[draggedSlider].transform.localPosition = temp;
				
				// Dragging the universal slider moves the X and Y knobs to the same x so all three
				// stay aligned.
				if (draggedSlider == 2)
				{
					float pos0 = Mathf.Clamp(mousePos.x, sliderMaxX, 0);
					
					Vector3 temp0 = sliderKnobs[0].transform.localPosition;
					temp0.x = pos0;
					sliderKnobs[0].transform.localPosition = temp0;
					
					float pos1 = Mathf.Clamp(mousePos.x, sliderMaxX, 0);
					
					Vector3 temp1 = sliderKnobs[1].transform.localPosition;
					temp1.x = pos1;
					sliderKnobs[1].transform.localPosition = temp1;
				}
				
				SetValueFromSlider(draggedSlider);
			}
		}
		
		else if (Input.GetMouseButtonUp(0))
		{
			// The release is caught here because GetMouseButton already reports false on that
			// frame.
			draggedSlider = -1;
		}
	}
	
	public virtual void FixedUpdate()
	{
		// Plays the slider sound at most once per clickInterval fixed steps, and only if the knob
		// moved since the previous step while the mouse moved horizontally. frameTimer is reset
		// only when movement is seen, so after a pause the next movement can click at once.
		if (draggedSlider != -1)
		{
			frameTimer++;
		
			if (frameTimer >= clickInterval)
			{
				if (sliderKnobs[draggedSlider].transform.localPosition.x != previousSliderPosX)
				{
					frameTimer = 0;
					
					if (Input.GetAxis("Mouse X") != 0)
						Camera.main.gameObject.audio.PlayOneShot((AudioClip)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(globalGameControls, "sounds"), "menuSlider"));
				}
			}
				
			// Updated on every fixed step, so movement is measured against the last step rather
			// than the last sound.
			previousSliderPosX = sliderKnobs[draggedSlider].transform.localPosition.x;
		}
	}
	
	public virtual void Main()
	{
	}
}
