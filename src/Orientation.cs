using System;

// A facing in degrees about the y axis: the code turns it into Quaternion.Euler(0, (int)orientation, 0) and OrientationIncs.
[System.Serializable]
public enum Orientation {
	/// <summary>
	/// Rotation about y is clockwise seen from above, so East is North turned 90 degrees.
	/// </summary>
	North = 0,
	East = 90,
	South = 180,
	West = 270
}
