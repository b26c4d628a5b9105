// The inventory's part of the HUD: the bag and shop grids, the equipment slots and the hotbar.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static void InventoryHUD(Inventory inventory)
		{
			inventory.hUD = hud;
			inventory.player = player;
			inventory.armStructure = armStructure;
			inventory.inventoryGameObject = Obj("Inventory", hud.transform);
			inventory.squaresBaseObject = Obj("Squares", inventory.inventoryGameObject.transform);
			// Seven columns of five give 35 buttons, named Square0_0 to Square6_4, with the first
			// index naming the column.
			inventory.squares = Grid("Square", inventory.squaresBaseObject, 7, 5);
			// These are made with Button too, so each text cell has a collider and sits at the
			// same local spot as its square; the loop below then adds a GUIText to every cell.
			inventory.texts = Grid("SquareText", inventory.squaresBaseObject, 7, 5);
			foreach (Squares column in inventory.texts) foreach (GameObject g in column.y) g.AddComponent<GUIText>();
			inventory.shopGameObject = Obj("Shop", hud.transform);
			inventory.shopSquaresBaseObject = Obj("ShopSquares", inventory.shopGameObject.transform);
			// Seven by ten gives 70 shop squares.
			inventory.shopSquares = Grid("ShopSquare", inventory.shopSquaresBaseObject, 7, 10);
			inventory.equipmentSlotsObject = Obj("EquipmentSlots", inventory.inventoryGameObject.transform);
			// The array is sized by the Inventory's slotsAmount, so that field must already hold
			// its value when the scene is built.
			inventory.equipmentSlotsObjects = new GameObject[inventory.slotsAmount];
			for (int i = 0; i < inventory.slotsAmount; i++) inventory.equipmentSlotsObjects[i] = Button("EquipmentSlot" + i, inventory.equipmentSlotsObject);
			inventory.hotBarGameObject = Obj("Hotbar", hud.transform);
			// Three parallel arrays of 11 are joined by index: entry i of each belongs to hotkey
			// i.
			inventory.hotKeyNumbers = new GameObject[11];
			inventory.hotKeyRedXs = new GameObject[11];
			inventory.hotKeyTexts = new GUIText[11];
			for (int i = 0; i < 11; i++)
			{
				inventory.hotKeyNumbers[i] = Button("HotkeyNumber" + i, inventory.hotBarGameObject);
				inventory.hotKeyRedXs[i] = Button("HotkeyRedX" + i, inventory.hotBarGameObject);
				inventory.hotKeyTexts[i] = Obj("HotkeyText" + i, inventory.hotBarGameObject.transform).AddComponent<GUIText>();
			}
		}

		static Squares[] Grid(string name, GameObject parent, int sizeX, int sizeY)
		{
			Squares[] grid = new Squares[sizeX];
			for (int x = 0; x < sizeX; x++)
			{
				grid[x] = new Squares { y = new GameObject[sizeY] };
				for (int y = 0; y < sizeY; y++)
				{
					grid[x].y[y] = Button(name + x + "_" + y, parent);
					// Columns run right and rows run down: Square2_3 sits at local (2, -3, 0).
					grid[x].y[y].transform.localPosition = new Vector3(x, -y, 0);
				}
			}
			return grid;
		}
	}
}
