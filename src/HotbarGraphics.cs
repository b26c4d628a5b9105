/*
 * Positions and animates hotbar slot number sprites. A slot counts as empty when its item is 0 and
 * its name is "NIL". Initiate centres the number row horizontally, and SetOccupiedNumbersUp snaps
 * occupied slots to y 0. The two coroutines slide empty slots between y posDown and 0 over
 * popUpTime and toggle each slot's hotkey text. Slot 0 is always skipped, and the item, name and
 * text arrays must be at least as long as numbers.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HotbarGraphics : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] numbers;
	public UnityEngine.GameObject[] hotKeyTexts;
	public UnityEngine.GameObject hotKeyText;
	public UnityEngine.Camera hUDCam;
	private Vector3 numberSpriteSize;
	public float posDown;
	private float originalY;
	public float popUpTime = 0.5f;
	
	public void  Initiate () {
		numberSpriteSize = hUDCam.camera.ScreenToWorldPoint(numbers[1].collider.bounds.size);
		Vector3 hotKeyTextLocation = hUDCam.ViewportToWorldPoint(hotKeyText.transform.position);
		Vector3 parentOffset = hotKeyTextLocation - numbers[1].transform.parent.position;
		// Converts the screen point at half the width and twice the sprite height into the
		// grandparent's local space. Only its x is kept, placing the shared parent at the screen's
		// horizontal centre.
		Vector3 hotbarXRefPos = numbers[1].transform.parent.parent.InverseTransformPoint(
		hUDCam.camera.ScreenToWorldPoint(new Vector3(Screen.width/2, numbers[1].collider.bounds.size.y*2, 0)));
		Vector3 parentPosition = numbers[1].transform.parent.localPosition;
		parentPosition.x = hotbarXRefPos.x;
		numbers[1].transform.parent.localPosition = parentPosition;
		originalY = numbers[1].transform.localPosition.y;
	}
	
	public System.Collections.IEnumerator PopUpNumbers (int[] hotkeyItems, string[] hotkeyItemNames) {
		// Texts switch on only for occupied slots and are set before the animation starts.
		for (int i=1; i < numbers.Length; i++) {
			if(hotkeyItems[i] != 0 || hotkeyItemNames[i] != "NIL") {
				hotKeyTexts[i].SetActive(true);
			} else {
				hotKeyTexts[i].SetActive(false);
			}
		}
		
		float timeLeft = popUpTime;
		while (timeLeft > 0) {
			for (int i=1; i < numbers.Length; i++) {
				if(hotkeyItems[i]==0 && hotkeyItemNames[i]=="NIL") {
					Vector3 numberPosition = numbers[i].transform.localPosition;
					// The ratio falls from 1 to 0. With popUpTime 0.5 and timeLeft 0.25, an empty
					// slot sits at half of posDown.
					numberPosition.y = posDown*(timeLeft/popUpTime);
					numbers[i].transform.localPosition = numberPosition;
				}
			}
			
			yield return new UnityEngine.WaitForEndOfFrame();
			timeLeft -= UnityEngine.Time.deltaTime;
		}
		// Snaps to the end position, since the last frame rarely hits 0 exactly. With popUpTime 0
		// or less the loop is skipped and only this runs.
		for (int i=1; i < numbers.Length; i++) {
			if(hotkeyItems[i]==0 && hotkeyItemNames[i]=="NIL") {
				Vector3 numberPosition = numbers[i].transform.localPosition;
				numberPosition.y = 0;
				numbers[i].transform.localPosition = numberPosition;
			}
		}
	}
	
	/// <summary>
	/// Sets the same text toggles as the coroutines but without animation, and moves only occupied
	/// slots.
	/// </summary>
	public void SetOccupiedNumbersUp (int[] hotkeyItems, string[] hotkeyItemNames) {
		for (int i=1; i < numbers.Length; i++) {
			if(hotkeyItems[i]!=0 || hotkeyItemNames[i]!="NIL") {
				hotKeyTexts[i].SetActive(true);
				Vector3 numberPosition = numbers[i].transform.localPosition;
				numberPosition.y = 0;
				numbers[i].transform.localPosition = numberPosition;
			} else {
				hotKeyTexts[i].SetActive(false);
			}
		}
	}
	public System.Collections.IEnumerator PopDownNumbers (int[] hotkeyItems, string[] hotkeyItemNames) {
		for (int i=1; i < numbers.Length; i++) {
			if(hotkeyItems[i] != 0 || hotkeyItemNames[i] != "NIL") {
				hotKeyTexts[i].SetActive(true);
			} else {
				hotKeyTexts[i].SetActive(false);
			}
		}
		
		float timePassed = 0;
		while (timePassed < popUpTime) {
			for (int i=1; i < numbers.Length; i++) {
				if(hotkeyItems[i]==0 && hotkeyItemNames[i]=="NIL") {
					Vector3 numberPosition = numbers[i].transform.localPosition;
					// Mirror of PopUpNumbers: the ratio grows from 0 to 1, taking empty slots from
					// 0 toward posDown.
					numberPosition.y = posDown*(timePassed/popUpTime);
					numbers[i].transform.localPosition = numberPosition;
				}
			}
			
			yield return new UnityEngine.WaitForEndOfFrame();
			timePassed += UnityEngine.Time.deltaTime;
		}
		for (int i=1; i < numbers.Length; i++) {
			if(hotkeyItems[i]==0 && hotkeyItemNames[i]=="NIL") {
				Vector3 numberPosition = numbers[i].transform.localPosition;
				numberPosition.y = posDown;
				numbers[i].transform.localPosition = numberPosition;
			}
		}
	}
	
}
