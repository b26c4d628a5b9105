// Damage type numbers (DmgData.type, Character.meleeDmgTyp): 0 sharp, 1 blunt, 2 arcane, 3 fire, 4 lightning, 5 ice.
public static class Element
{
	public const int slash = 0;
	public const int physical = 0;
	public const int revenant = 3;
}
