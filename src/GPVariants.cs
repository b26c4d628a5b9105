/*
 * A serializable wrapper around a single Variant array field, with no logic.
 */
using System;

[Serializable]
public class GPVariants
{
    public Variant[] v;

    public GPVariants()
    {
    }
}
