// Item type numbers (Item.type, Inventory.meleeWeaponSlotType). The melee numbers rank the weapons by speed:
// sword 1 (the short sword) is the fastest, axe 2, spear 3 (the mace) the slowest; the staff (16, the long sword)
// stands between sword and axe. Weapon components 11, 20, 22 and 23 upgrade them.
public static class ItemType
{
	public const int sword = 1;
	public const int axe = 2;
	public const int spear = 3;
	public const int bow = 4;
	public const int upgradedSword = 11;
	public const int staff = 16;
	public const int upgradedAxe = 20;
	public const int upgradedSpear = 22;
	public const int wideStaff = 23;
}
