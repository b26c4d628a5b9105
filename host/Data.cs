// The game data that the inspector would hold (the databases): the plainest working form.
// Each part of the game's data is in its own file: DataWorld.cs, DataCharacter.cs, DataItems.cs,
// DataEnemies.cs, DataHUD.cs.
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static void Data(GlobalGameControls ggc)
		{
			GameObject databases = Obj("Databases", null);
			ggc.databases = databases;
			ggc.itemArrays = databases.AddComponent<ItemArrays>();
			ggc.enemyArrays = databases.AddComponent<EnemyArrays>();
			ggc.worldArrays = databases.AddComponent<WorldArrays>();
			ggc.skillArrays = databases.AddComponent<SkillArrays>();
			ggc.generateRandomWorld = true;
			ggc.basicMeleeDmgMultiByType = new float[] { 1, 1.2f, 1.4f, 1.6f };

			ItemFunctions itemFunctions = globalFunctions.GetComponent<ItemFunctions>();
			itemFunctions.globalGameControls = ggc;

			DataWorld(ggc);
			DataCharacter(ggc);
			DataItems(ggc);
			DataEnemies(ggc);
			DataHUD(ggc);
			DataSaves(ggc);
			DataEnding(ggc);
			CharacterInPlay(ggc);   // DataCharacter.cs: the character's parts on the HUD, the inventory's and the world's
			ggc.characterCreation.hUDCam = ggc.hUDCam;   // the character creation is seen by the HUD camera (DataHUD.cs)
		}

		static partial void DataWorld(GlobalGameControls ggc);
		static partial void DataCharacter(GlobalGameControls ggc);
		static partial void DataItems(GlobalGameControls ggc);
		static partial void DataEnemies(GlobalGameControls ggc);
		static partial void DataHUD(GlobalGameControls ggc);
		static partial void DataSaves(GlobalGameControls ggc);
		static partial void DataEnding(GlobalGameControls ggc);
	}
}
