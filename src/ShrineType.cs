// The kinds of shrine bonus (CharacterData.DoShrineBonus).
public static class ShrineType
{
	public const int replenish = 0;
	public const int cacheBracelet = 1;
	public const int shardsEX = 2;
	public const int wishingXP = 3;
}
