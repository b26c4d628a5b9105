// Which plain-text pop-up scroll to show (PopUpScroll.SimpleText). The inventory numbers its special pop-ups
// hp = 1 ... xp = 8 and compares them with (int)type, so these keep that order.
public enum PopUpType
{
	hp = 1,
	mp = 2,
	str = 3,
	dex = 4,
	@int = 5,
	melee = 6,
	ranged = 7,
	xp = 8,
	/// <summary>
	/// These follow xp without explicit values, so loadSlotV is 9 and LEVELUP is 15.
	/// </summary>
	loadSlotV,
	loadSlotMMN,
	loadSlotIV,
	delSlot,
	pDInfo,
	eZInfo,
	LEVELUP
}
