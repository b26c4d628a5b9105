/*
 * Scales a transform along an animation curve over a duration, then destroys the whole game
 * object. When isAcid is set, the linked puddle component is first told by name to stop damaging
 * enemies, and the player too if inside, and is then destroyed.
 */
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CurvePoolVanish : MonoBehaviour
{
  public Transform thingToGrow;

  public float growthDuration;

  public AnimationCurve growthCurve;

  public bool isAcid;

  public Component acidPuddle;

  private Vector3 startSize;

  public bool randomizeDuration;

  public CurvePoolVanish()
  {
    growthDuration = 4;
  }

  public virtual void Start()
  {
    startSize = thingToGrow.localScale;
    if (randomizeDuration)
    {
      // Scales the duration by a random factor from 0.8 to 1.2, so 4 becomes a value from 3.2 to
      // 4.8. This runs before Grow starts, so the loop uses the adjusted value.
      growthDuration *= UnityEngine.Random.Range(0.8f, 1.2f);
    }
    StartCoroutine(Grow());
  }

  public virtual IEnumerator Grow()
  {
    float t = 0;
    while (t < growthDuration)
    {
      thingToGrow.localScale = growthCurve.Evaluate(t / growthDuration) * startSize;
      yield return new WaitForEndOfFrame();
      t += Time.deltaTime;
    }
    if (isAcid)
    {
      UnityRuntimeServices.Invoke(acidPuddle, "StopHurtingNMEs", new object[0], typeof(MonoBehaviour));
      // StopHurtingPlayer is sent only while the puddle's standingInsidePool property reads true.
      if (Convert.ToBoolean(UnityRuntimeServices.GetProperty(acidPuddle, "standingInsidePool")))
      {
        UnityRuntimeServices.Invoke(acidPuddle, "StopHurtingPlayer", new object[0], typeof(MonoBehaviour));
      }
      UnityEngine.Object.Destroy(acidPuddle);
    }
    UnityEngine.Object.Destroy(gameObject);
  }
}
