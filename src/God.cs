// The god a quest is given in the name of.
[System.Serializable]
public enum God {
    /// <summary>
    /// None comes first, so it is the value 0 that an unset God field holds.
    /// </summary>
    None,
    Blood,
}
