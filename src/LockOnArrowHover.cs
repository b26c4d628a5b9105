/*
 * Bobs the object vertically each physics step, following the sine of a degree counter that
 * advances by 20 and wraps.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LockOnArrowHover : MonoBehaviour
{
  private int hoverCounter;

  [NonSerialized]
  private static int hoverStrength = 20;

  private float translation;

  [NonSerialized]
  private static float hoverIntensity = 0.02f;

  public LockOnArrowHover()
  {
  }

  public virtual void Start()
  {
  }

  public virtual void FixedUpdate()
  {
    // 340 + 20 is not over 360, so the counter reaches 360. The next step would give 380, so it
    // resets to 0.
    if (hoverCounter > 360 || hoverCounter + hoverStrength > 360)
    {
      hoverCounter = 0;
    }
    else
    {
      hoverCounter += hoverStrength;
    }
    // Converts degrees to radians. Each step moves up to 0.4 units (20 × 0.02).
    translation = Mathf.Sin(0.017453292f * hoverCounter);
    transform.Translate(0, translation * hoverStrength * hoverIntensity, 0);
  }
}
