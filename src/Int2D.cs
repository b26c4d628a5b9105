/*
 * A serializable wrapper around a single array of Ints, with no logic.
 */
using System;

[Serializable]
public class Int2D
{
    public Ints[] x;

    public Int2D()
    {
    }
}
