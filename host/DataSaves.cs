// The load game menu's art, in its plainest working form: a button texture for each savegame state
// (0 current, 1 needs a new floor, 2 invalid version), the veteran badges (one per depth bracket), and the
// slots' buttons and heads placed in their slots, and the rows' texts under their row's text parent.
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataSaves(GlobalGameControls ggc)
		{
			LoadGameMenu lgm = mainMenu.GetComponent<MainMenu>().loadGame.GetComponent<LoadGameMenu>();
			lgm.buttonTexByState = new[] { new Texture2D(1, 1) { name = "LoadSlotCurrent" }, new Texture2D(1, 1) { name = "LoadSlotNewFloor" }, new Texture2D(1, 1) { name = "LoadSlotInvalid" } };
			lgm.badgePrefabs = new[] { Prefab("BadgeDepth0"), Prefab("BadgeDepth1"), Prefab("BadgeDepth2") };
			// Each slot's load and delete buttons stand in the slot: the menu finds a button's slot by their parent.
			// UpdateList hides a row that no save fills by its slot and its text parent, so the head and the texts go there too.
			for (int i = 0; i < lgm.slotParents.Length; i++)
			{
				lgm.buttonsLoad[i].transform.parent = lgm.buttonsDelete[i].transform.parent = lgm.charHeads[i].transform.parent = lgm.slotParents[i].transform;
				lgm.charNameTexts[i].transform.parent = lgm.levelTexts[i].transform.parent = lgm.floorTexts[i].transform.parent = lgm.slotTextParents[i].transform;
			}
		}
	}
}
