/*
 * Scales a transform along an animation curve over a set duration, starting from its initial
 * scale, then destroys only this component so the object keeps its final size.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CurvePoolGrow : MonoBehaviour
{
  public Transform thingToGrow;

  public float growthDuration;

  public AnimationCurve growthCurve;

  private Vector3 startSize;

  public CurvePoolGrow()
  {
    growthDuration = 4;
  }

  public virtual void Start()
  {
    startSize = thingToGrow.localScale;
    StartCoroutine(Grow());
  }

  public virtual IEnumerator Grow()
  {
    float t = 0;
    while (t < growthDuration)
    {
      // Time is normalized to 0 up to just under 1; with duration 4 and t = 2, the curve is
      // sampled at 0.5.
      thingToGrow.localScale = growthCurve.Evaluate(t / growthDuration) * startSize;
      yield return new WaitForEndOfFrame();
      t += Time.deltaTime;
    }
    UnityEngine.Object.Destroy(this);
  }
}
