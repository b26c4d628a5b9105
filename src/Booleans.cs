/// <summary>
/// Serializable wrapper holding one bool array in field y.
/// </summary>
[System.Serializable]
public class Booleans
{
	public bool[] y;
	public Booleans()
        { }
}
