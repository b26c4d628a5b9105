// Items: loot from chests, the bag, equipping, food and potions, dropping, crafting at the anvil, the shop;
// then the rules these rest on: how random items are made (tiers, modifiers, requirements), how potions stack,
// how items take their squares in the bag, hotkeys, and a weapon knocked out of an enemy's hand.
// The jobs are played through the host on floor 1 of a new game. Between commands a script may look at the
// game (what a person reads on the screen) or stand the player where they would walk to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so Dispose runs after
	/// every test.
	/// </summary>
	public class ItemTests : IDisposable
	{
		// A floor set up by a rule test is not left for the next test's new game (a fresh game starts without one).
		public void Dispose() { WorldFunctions.activeFloor = null; }

		static readonly string[] NewGame = { "wait 10", "click ButtonNewGame", "wait 2", "click NameField", "type Bob", "click ButtonStart", "wait 300", "key Space", "wait 20" };

		// ---- the jobs, through the host on floor 1

		[Fact]
		public void TheStartChestsGearIsPickedUpEquippedAndDropped()
		{
			Play.OnSomeFloor(() =>
			{
				// The asserts inside the script run between commands, as the host asks for the
				// next one.
				string output = RunScript(StartChestGear());
				Assert.DoesNotContain("exception", output);
			});
		}

		IEnumerable<string> StartChestGear()
		{
			foreach (string c in NewGame) yield return c;
			yield return "click PlayerCell(Clone)/playerStartChest/Lid";
			yield return "key Interact";
			yield return "wait 2";
			// Only items that have a GameObject in the world.
			List<ItemInstance> loot = World().Where(i => i.@object).ToList();
			Assert.InRange(loot.Count, 2, 4);                                       // startItemsMin .. startItemsMax
			Assert.Contains(loot[0].item.type, new[] { 1, 2, 3, 16 });               // a weapon first
			Assert.True(Engine.FindAny("PlayerCell(Clone)/playerStartChest/Lid").GetComponent<OpenChest>().opened);
			foreach (ItemInstance ii in loot)
			{
				yield return "click " + ii.@object.name + "/BillboardStructure/sprite";
				yield return "key Interact";
			}
			yield return "wait 2";
			// The bag keeps the items in the order they were picked up.
			Assert.Equal(loot.Select(i => i.item.name), Bag().Select(i => i.item.name));
			Assert.Empty(World());

			ItemInstance weapon = Bag().First();
			yield return "key Inventory";
			yield return "click " + Square(weapon);
			yield return "click EquipmentSlot3";
			yield return "wait 2";
			Assert.Equal(weapon.iD, Inventory.equipmentSlots[3]);
			// Once equipped, an item's position z holds its slot (3); in the bag it is −1.
			Assert.Equal(new Vector3(0, 0, 3), weapon.position);
			Assert.Equal(weapon.item.type, Play.Find<Inventory>("GlobalFunctions").meleeWeaponSlotType);
			Assert.Contains(weapon.item.iD, Character().addedItemIDs.Cast<int>());
			Assert.Equal(weapon.item.name, Play.Find<GUIText>("ScrollText1").text);   // the pointer rests on it: its scroll

			ItemInstance other = Bag().Last();
			yield return "click " + Square(other);
			yield return "click Player";                                             // let go outside the bag
			yield return "wait 2";
			Assert.DoesNotContain(other, Bag());
			ItemInstance dropped = World().Single();
			Assert.Equal(other.item.name, dropped.item.name);
			Assert.True(dropped.@object.activeInHierarchy);
		}

		[Fact]
		public void BreadIsEatenAndTheShopSellsAPotionThatIsDrunk()
		{
			string output = RunScript(BreadShopAndPotion());
			Assert.DoesNotContain("exception", output);
		}

		IEnumerable<string> BreadShopAndPotion()
		{
			foreach (string c in NewGame) yield return c;
			Character character = Character();
			// Set directly; 40 leaves room to heal.
			character.hP = 40;                                                       // hurt
			yield return "click PlayerCell(Clone)/Bread";
			yield return "key Interact";
			yield return "wait 150";
			Assert.True(character.hP > 40);
			Assert.Null(Engine.FindAny("PlayerCell(Clone)/Bread"));
			yield return "click PlayerCell(Clone)/playerStartChest/Lid";
			yield return "key Interact";
			yield return "wait 2";
			foreach (ItemInstance ii in World().ToList())
			{
				yield return "click " + ii.@object.name + "/BillboardStructure/sprite";
				yield return "key Interact";
			}

			// walk to the shop: stand in front of the shopkeeper
			GameObject keeper = Engine.FindAny("Shop(Clone)/Shopkeeper");
			// The player is stood 50 in front of the shopkeeper and 7 up, rather than walked
			// there.
			Engine.FindAny("Player").transform.position = keeper.transform.position + new Vector3(0, 7, -50);
			yield return "click Shop(Clone)/Shopkeeper";
			yield return "key Interact";
			yield return "wait 2";
			Inventory inventory = Play.Find<Inventory>("GlobalFunctions");
			Assert.True(inventory.shopGameObject.activeInHierarchy && inventory.inventoryGameObject.activeInHierarchy);
			Assert.True(WorldFunctions.activeFloor.shopInitialized);
			ItemInstance potion = WorldFunctions.activeFloor.shopItems.Cast<ItemInstance>().First(i => i.item.name == "Health Potion");
			int price = inventory.GetWorth(potion.item);
			int bagBefore = Bag().Count();
			// A new character has no money, so the purchase is refused.
			yield return "click ShopSquare" + potion.position.x + "_" + potion.position.y;
			yield return "wait 2";
			Assert.Equal("YOU CAN NOT AFFORD THAT ITEM.", Play.Find<GUIText>("NoticeText").text);
			Assert.Equal(0, character.money);
			Assert.Equal(bagBefore, Bag().Count());

			// The item that sells for most; its price must cover the potion's.
			ItemInstance sold = Bag().OrderByDescending(i => inventory.GetSalePrice(i.item)).First();
			int salePrice = inventory.GetSalePrice(sold.item);
			yield return "click " + Square(sold);
			// Dropping an item on a shop square sells it.
			yield return "click ShopSquare6_9";
			yield return "wait 2";
			Assert.DoesNotContain(sold, Bag());
			Assert.Equal(salePrice, character.money);
			Assert.True(salePrice >= price);

			yield return "click ShopSquare" + potion.position.x + "_" + potion.position.y;
			// Taken from the shop straight into bag square 6,4.
			yield return "click Square6_4";
			yield return "wait 2";
			Assert.Equal(salePrice - price, character.money);
			ItemInstance bought = Bag().Single(i => i.item.name == "Health Potion");
			Assert.Equal(new Vector3(6, 4, -1), bought.position);
			Assert.Contains(potion, WorldFunctions.activeFloor.shopItems.Cast<ItemInstance>());   // potions are always in stock

			yield return "click Square6_4";
			yield return "click HotkeyNumber1";                                       // onto the hotbar
			yield return "key Inventory";                                             // closes the bag and the shop
			yield return "wait 2";
			Assert.False(inventory.shopGameObject.activeSelf);
			character.hP = 40;
			yield return "key Hotkey 1 1";
			yield return "wait 2";
			// The potion's first modifier is its heal.
			Assert.Equal(40 + bought.item.modifiers[0].change, character.hP);
			Assert.DoesNotContain(bought, Bag());
		}

		[Fact]
		public void TheAnvilCraftsAWeaponAndAFullBagRefusesAnItem()
		{
			string output = RunScript(AnvilAndFullBag());
			Assert.DoesNotContain("exception", output);
		}

		IEnumerable<string> AnvilAndFullBag()
		{
			foreach (string c in NewGame) yield return c;
			ItemFunctions itemFunctions = Play.Find<ItemFunctions>("GlobalFunctions");
			Inventory inventory = Play.Find<Inventory>("GlobalFunctions");
			GameObject player = Engine.FindAny("Player");
			// parts found earlier, and a smithy beside the player (floor 1 has none)
			Item blade = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(20, 1));
			Item hilt = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(12, 2));
			inventory.AddItemAuto(blade);
			inventory.AddItemAuto(hilt);
			// The first floor type's smithy, placed 50 ahead of the player.
			UnityEngine.Object.Instantiate(Play.Find<GlobalGameControls>("GlobalFunctions").worldArrays.floorTypes[0].smithy.basePrefab, player.transform.position + new Vector3(0, 0, 50), Quaternion.identity);
			yield return "click Smithy(Clone)/Anvil";
			yield return "key Interact";
			yield return "wait 2";
			Assert.True(inventory.craftingSheet.activeInHierarchy && inventory.inventoryGameObject.activeInHierarchy);
			foreach (ItemInstance part in Bag().ToList())
			{
				yield return "click " + Square(part);
				yield return "click CraftingSheetCollider";
			}
			// 36 is the length of that placeholder name, one Backspace for each letter.
			yield return "key Backspace 36";   // the name prompt's "Something Something of the Something" erased
			yield return "type Gram";
			yield return "click CraftButton";
			yield return "wait 2";
			Item weapon = Bag().Single().item;
			Assert.Equal("Gram", weapon.name);
			Assert.True(weapon.freeCrafted);
			Assert.Equal(1, weapon.type);                                            // a shortblade on a hilt: a shortsword
			Assert.Equal(new[] { 12, 20 }, weapon.craftingMap.Select(p => p.type));  // from the grip up
			// The crafted weapon's least damage is the sum of its parts', and its tier is the
			// higher of theirs.
			Assert.Equal(blade.damageMin + hilt.damageMin, weapon.damageMin);
			Assert.Equal(Math.Max(blade.tier, hilt.tier), weapon.tier);
			yield return "key Inventory";

			// a bag full of rings, and an amulet to pick up
			while (inventory.FindFittingPosInBag(1, 1).x >= 0) inventory.AddItemAuto(ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(5, 1)));
			int bagCount = Bag().Count();
			GameObject amulet = itemFunctions.Spawn(player.transform.position + new Vector3(0, 0, 30), itemFunctions.CreateRandomized(6, 1));
			yield return "click " + amulet.name + "/BillboardStructure/sprite";
			yield return "key Interact";
			yield return "wait 2";
			Assert.Equal("INVENTORY IS FULL", Play.Find<GUIText>("NoticeText").text);
			Assert.Equal(bagCount, Bag().Count());
			Assert.True(World().Single(i => i.item.type == 6).@object.activeInHierarchy);   // it lies in the world again
		}

		// ---- the rules, on the scene at the main menu with the game's arrays loaded and an empty floor

		[Fact]
		public void RandomItemsFollowTheirTier()
		{
			ItemFunctions itemFunctions = Ready();
			GlobalGameControls ggc = Play.Find<GlobalGameControls>("GlobalFunctions");
			// A fixed seed makes the random items the same on every run.
			UnityEngine.Random.seed = 7;
			foreach (int type in new[] { 1, 2, 3, 4, 5, 7, 10, 16, 17, 20, 24 })
			{
				Item t1 = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(type, 1));
				Assert.Equal("Rusty " + itemFunctions.templateItems[type].name, t1.name);      // tier word and type word, no third
				Assert.Empty(t1.requirements);
				// Armour types carry one fixed "Armor" modifier, even at tier 1.
				bool armour = type == 7 || type == 8 || type == 9 || type == 10 || type == 17 || type == 18;
				Assert.Equal(armour ? new[] { "Armor" } : new string[0], t1.modifiers.Select(m => m.attribute));
				// Wands may have no least damage. The upper bound is at least 1 for items whose
				// damageMax is 0.
				Assert.InRange(t1.damageMin, type == 4 ? 0 : 1, Math.Max(t1.damageMax, 1));
				for (int tier = 2; tier <= 4; tier++)
				{
					for (int n = 0; n < 10; n++)
					{
						Item item = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(type, tier));
						Assert.Equal(tier, item.tier);
						Assert.StartsWith(ItemFunctions.arrays.Words1[tier - 1].word[0] + " ", item.name);
						Assert.Equal(item.modifiers.Length, item.modifiers.Select(m => m.attribute).Distinct().Count());   // same attributes merge
						Assert.All(item.modifiers.Where(m => m.attEnum == MoAtt.Str || m.attEnum == MoAtt.Dex || m.attEnum == MoAtt.Int),
							m => Assert.Equal(Mathf.Round(m.change), m.change));
						// Counts random modifiers only, leaving out the armour's fixed one and a
						// wand's ranged knockback.
						int random = item.modifiers.Length - (armour ? 1 : 0) - (type == 4 && item.modifiers.Any(m => m.attEnum == MoAtt.RangedKnockback) ? 1 : 0);
						// Tier 2 allows half of maxRandomModifiers rounded and higher tiers all of
						// it, each plus 1: with 6, at most 4 or 7.
						Assert.InRange(random, 1, (tier == 2 ? Mathf.RoundToInt(ggc.maxRandomModifiers / 2) : (int)ggc.maxRandomModifiers) + 1);
						// Tier 2 has none or one requirement, tier 3 exactly one, and tier 4 one
						// or two.
						Assert.InRange(item.requirements.Length, tier == 2 ? 0 : 1, tier == 4 ? 2 : 1);
						Assert.All(item.requirements, r => Assert.Contains(r.attribute, itemFunctions.basicAttributes));
						if (type == 1 || type == 2 || type == 3 || type == 16)
							Assert.InRange(item.damageMin, 1, item.damageMax);
					}
				}
				// Tier 5 gives the first legendary item of the type.
				Item legendary = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(type, 5));
				Assert.Equal(ItemFunctions.arrays.legendaryItems[type].items[0].name, legendary.name);
				Assert.Equal(5, legendary.tier);
			}
		}

		[Fact]
		public void PotionsOfAKindStackAndOtherItemsDoNot()
		{
			ItemFunctions itemFunctions = Ready();
			Inventory inventory = Play.Find<Inventory>("GlobalFunctions");
			Item health = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreatePotion(0));
			Item mana = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreatePotion(1));
			Item ring = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(5, 1));
			Assert.True(inventory.AddItemAuto(health));
			// A clone is a second item; it joins the first as one stack of 2 charges.
			Assert.True(inventory.AddItemAuto(health.Clone()));
			Assert.Equal(2, Bag().Single().item.charges);
			inventory.AddItemAuto(mana);
			inventory.AddItemAuto(ring);
			inventory.AddItemAuto(ring.Clone());
			Assert.Equal(new[] { "Health Potion", "Mana Potion", ring.name, ring.name }, Bag().Select(i => i.item.name));
			Assert.False(inventory.GetItemsAreStackable(health, mana));

			// a potion put down on a stack of its kind joins it
			Item another = health.Clone();
			// Put in the bag apart from the stack, so it can be dragged onto it.
			inventory.AddItem(another, 3, 0, true, -1, false);
			ItemInstance lone = Bag().Last();
			inventory.StartDragging(lone.iD);
			// Put down on the stack's square, 0,0.
			inventory.Place(0, 0, -1);
			Assert.DoesNotContain(lone, Bag());
			Assert.Equal(3, Bag().First().item.charges);

			// one drunk from the stack leaves the rest
			inventory.StartCoroutine(inventory.UseInventoryItem(Bag().First().iD));
			// One frame lets the coroutine use the potion.
			Engine.RunFrames(1);
			Assert.Equal(2, Bag().First().item.charges);
		}

		[Fact]
		public void ItemsTakeTheirSquaresInTheBag()
		{
			ItemFunctions itemFunctions = Ready();
			Inventory inventory = Play.Find<Inventory>("GlobalFunctions");
			Item sword = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(1, 1));   // 1 x 3
			Item helmet = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(7, 1));  // 2 x 2
			Item chest = ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(17, 1));  // 2 x 3
			inventory.AddItemAuto(sword);
			inventory.AddItemAuto(helmet);
			inventory.AddItemAuto(chest);
			// The sword (1×3) is at 0,0, the helmet (2×2) below it at 0,3, and the chest armour
			// (2×3) beside the sword at 1,0.
			Assert.Equal(new[] { new Vector3(0, 0, -1), new Vector3(0, 3, -1), new Vector3(1, 0, -1) }, Bag().Select(i => i.position));
			Assert.False(inventory.IsGridHereActuallyClear(0, 2, 1, 1));
			Assert.False(inventory.IsGridHereActuallyClear(1, 2, 1, 1));
			Assert.True(inventory.IsGridHereActuallyClear(3, 0, 4, 5));
			// With 3,0 free for 4 squares across and 5,0 past the edge for 3, the bag is 7 squares
			// wide.
			Assert.False(inventory.IsGridHereActuallyClear(5, 0, 3, 1));              // past the edge

			// where the dragged sword would go: off the bag, free, over one item, over two
			ItemInstance swordInBag = Bag().First();
			inventory.StartDragging(swordInBag.iD);
			// The results are −1 off the bag, 1 free, 2 over one item and 0 over two. At 6,3 a 1×3
			// item reaches row 5, past the bottom; at 1,2 it meets both the chest armour and the
			// helmet.
			Assert.Equal(-1, inventory.CheckAvailability(6, 3, -1, 1, 3));
			Assert.Equal(1, inventory.CheckAvailability(0, 0, -1, 1, 3));            // its own squares are free now
			Assert.Equal(2, inventory.CheckAvailability(1, 0, -1, 1, 3));
			Assert.Equal(0, inventory.CheckAvailability(1, 2, -1, 1, 3));
			inventory.Place(4, 1, -1);
			Assert.Equal(new Vector3(4, 1, -1), swordInBag.position);
			Assert.True(inventory.IsGridHereActuallyClear(0, 0, 1, 3));
			Assert.False(inventory.IsGridHereActuallyClear(4, 3, 1, 1));

			// put down on the chest armour, the sword takes its place and the chest armour is taken up; with its
			// own place taken it goes to the first place it fits
			ItemInstance chestInBag = Bag().Last();
			inventory.StartDragging(swordInBag.iD);
			Assert.Equal(2, inventory.CheckAvailability(1, 0, -1, 1, 3));
			inventory.Swap(1, 0, -1);
			Assert.Equal(new Vector3(1, 0, -1), swordInBag.position);
			Assert.Equal(chestInBag.iD, inventory.draggedItem);
			inventory.PlaceBackInBag();
			Assert.Equal(new Vector3(2, 0, -1), chestInBag.position);
			Assert.Equal(0, inventory.draggedItem);
		}

		[Fact]
		public void TheHotkeyOfAPotionUsedUpUsesNothingElse()
		{
			ItemFunctions itemFunctions = Ready();
			Inventory inventory = Play.Find<Inventory>("GlobalFunctions");
			Play.Find<GlobalGameControls>("GlobalFunctions").SetNewCharacterData(new NewCharData { name = "Bob" });
			inventory.AddItemAuto(ItemFunctions.arrays.FindWorldItem(itemFunctions.CreateRandomized(1, 1)));
			inventory.AddItemAuto(ItemFunctions.arrays.FindWorldItem(itemFunctions.CreatePotion(0)));
			// The potion is the last item added, and hotkey 1 is given its iD.
			inventory.AssignHotkey(1, Bag().Last().iD);
			inventory.UseHotkey(1);
			Engine.RunFrames(2);
			Item sword = Bag().Single().item;
			Assert.Equal(0, Inventory.hotKeys[1]);                                   // emptied (it shows the red X)
			inventory.UseHotkey(1);
			Engine.RunFrames(2);
			Assert.Equal(0, Inventory.equipmentSlots[3]);                           // the sword is not taken up instead
			Assert.DoesNotContain(sword.iD, Character().addedItemIDs.Cast<int>());
			Assert.Equal(new Vector3(0, 0, -1), Bag().Single().position);
		}

		[Fact]
		public void AWeaponKnockedFromAnEnemysHandLiesInTheWorld()
		{
			ItemFunctions itemFunctions = Ready();
			// an enemy's weapon: a world item that is not lying in the world
			int iD = itemFunctions.CreateRandomized(2, 1);
			ItemInstance weapon = ItemFunctions.arrays.FindWorldItemInstance(iD);
			// Marks the item as held by an enemy, not lying in the world.
			weapon.notActuallyInWorld = true;
			// what EnemyGeneralBehaviour.Disarm does with it
			Vector3 where = new Vector3(10, 0, 20);
			// GetUnEquipCopy is called by name through UnityScript's runtime, with the iD passed
			// as a string.
			GameObject copy = (GameObject)UnityRuntimeServices.Invoke(ItemFunctions.arrays, "GetUnEquipCopy", new object[] { iD.ToString(), where }, typeof(MonoBehaviour));
			GameObject dropped = (GameObject)UnityEngine.Object.Instantiate(copy, where, Quaternion.identity);
			// SetUnequippedItem makes the copy the item's world object and clears the flag, as the
			// asserts check.
			dropped.SendMessage("SetUnequippedItem", iD);
			Assert.False(weapon.notActuallyInWorld);
			Assert.Equal(dropped, weapon.@object);
			Assert.Equal(where, weapon.position);
			Pickupable pickupable = dropped.GetComponentInChildren<Pickupable>();
			Assert.Equal(iD, pickupable.itemID);
			pickupable.Interact();
			Engine.RunFrames(1);
			Assert.Equal(weapon.item.name, Bag().Single().item.name);
			// Once picked up, the item is no longer a world item.
			Assert.Null(ItemFunctions.arrays.FindWorldItemInstance(iD));
		}

		// ---- helpers

		static IEnumerable<ItemInstance> Bag() { return ItemFunctions.arrays.inventoryItems.Cast<ItemInstance>(); }
		static IEnumerable<ItemInstance> World() { return WorldFunctions.activeFloor.worldItems.Cast<ItemInstance>(); }
		static Character Character() { return Play.Find<CharacterData>("GlobalFunctions").activeCharacter; }
		static string Square(ItemInstance i) { return "Square" + i.position.x + "_" + i.position.y; }

		// The main menu's character creation has loaded the game's arrays; a floor with nothing on it yet.
		static ItemFunctions Ready()
		{
			Play.Run("wait 5\nclick ButtonNewGame\nwait 2\n");
			// An empty floor, so the rule tests start with no world or shop items.
			WorldFunctions.activeFloor = new Floor { worldItems = new UnityScript.Lang.Array(), shopItems = new UnityScript.Lang.Array() };
			return Play.Find<ItemFunctions>("GlobalFunctions");
		}

		static string RunScript(IEnumerable<string> script)
		{ return Play.Run(script); }
	}
}
