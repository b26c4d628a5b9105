/*
 * Shows or hides a hint object each frame depending on what lies ahead of the main camera. A
 * centre ray must first hit layer 16 within sSRange; then rays at 50%, 45% and 55% of screen width
 * test layer 14 within totalRange for an object tagged "spikes". The hint shows if any of them
 * finds one, unless KeyboardInterface.doingSackSmack is set, in which case it is hidden and
 * hints.DeactivateSSET is called.
 */
using UnityEngine;
using System;

[Serializable]
public class SackSmackHintRay : MonoBehaviour
{
	public GameObject hintStructure;
	
	public Transform sSTrans;
	
	private float sSSphereRadius = 20;
	
	private float sSRange;
	
	private float totalRange = 100;
	
	public KeyboardInterface keyI;
	
	public Hints hints;
	
	private RaycastHit hit;
	private RaycastHit hit2;
	private RaycastHit hit3;
	private RaycastHit nmeHit;
	
	private Ray ray;
	private Ray ray2;
	private Ray ray3;
	private Ray nmeRay;
	
	private bool yes1;
	private bool yes2;
	private bool yes3;
	
	
	public virtual void Start()
	{	
		// Computed once: camera-to-sSTrans distance plus sSSphereRadius, so a target 80 units away
		// gives a range of 100.
		sSRange = (Camera.main.transform.position - sSTrans.position).magnitude + sSSphereRadius;
	}
	
	public virtual void Update()
	{
		nmeRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		
		// Without a layer-16 hit in range, the hint is hidden and the spike rays are skipped.
		if (Physics.Raycast(nmeRay, out nmeHit, sSRange, 1 << 16))
		{
			ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			if (Physics.Raycast(ray, out hit, totalRange, 1 << 14))
			{
				yes1 = IfSpikesDoIt(hit.collider.gameObject);
			}
			else 
				yes1 = false;
				
			ray2 = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.45f, Screen.height / 2, 0));
			
			if (Physics.Raycast(ray2, out hit2, totalRange, 1 << 14))
			{
				yes2 = IfSpikesDoIt(hit2.collider.gameObject);
 			}
			else
				yes2 = false;
			
			
			ray3 = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.55f, Screen.height / 2, 0));
			if (Physics.Raycast(ray3, out hit3, totalRange, 1 << 14))
			{
				yes3 = IfSpikesDoIt(hit3.collider.gameObject);
			}
			else
				yes3 = false;	
			
			if (yes1 || yes2 || yes3)
			{
				if (KeyboardInterface.doingSackSmack == true)
				{
					hintStructure.SetActive(false);
					hints.DeactivateSSET();
				}
				else
					hintStructure.SetActive(true);
			}
			else
				hintStructure.SetActive(false);
		}
		
		else
		
			hintStructure.SetActive(false);
	}

	public virtual bool IfSpikesDoIt(GameObject gO)
	{
		return gO.CompareTag("spikes");
	}
	
	public virtual void Main()
	{
	}
}
