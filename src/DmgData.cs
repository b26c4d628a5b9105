/*
 * Serializable record bundling damage, type and crit arrays with a knockback amount and three
 * boolean flags.
 */
using System;

[Serializable]
public class DmgData {
    public float[] dmg;
    public int[] type;
    public bool[] crit;
    public float knockback;
    public bool sprinting;
    public bool spiked;
    public bool directedKnockback;
}
