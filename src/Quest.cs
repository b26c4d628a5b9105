/*
 * Serializable quest whose text carries numbered placeholders that GetText fills from values.
 */
using System;

[Serializable]
public class Quest {
    public int index;
    public string text;
    public God god;
    public int minDungeonType;
    public UnityEngine.Vector2 prerequisiteSkill;
    public float[] values;
    public bool sameTime;
    public int minFloor;

    /// <summary>
    /// Replaces each §VALi§ with values[i] formatted as "##", so with values {12.4}, §VAL0§ becomes
    /// "12".
    /// </summary>
    virtual public string GetText() {
        var t = text;
        for(var i = 0; i < values.Length; i++) {
            t = t.Replace("§VAL" + i + "§", values[i].ToString("##"));
        }
        return t;
    }
}
