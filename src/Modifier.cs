using System;

// A change an item makes to one attribute of its wearer (or, as a requirement, the attribute value it needs).
// attribute is the name CharacterData.AddModifier reads ("Strength", "Max HP", ...), attEnum the same as a number.
[Serializable]
public class Modifier
{
	public string attribute;
	public MoAtt attEnum;
	public float change;

	/// <summary>
	/// All three fields are value-like, so the copy shares nothing with this one and can be edited
	/// freely.
	/// </summary>
	public virtual Modifier Clone()
	{
		Modifier a = new Modifier();
		a.attribute = attribute;
		a.attEnum = attEnum;
		a.change = change;
		return a;
	}
}
