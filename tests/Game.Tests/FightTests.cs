// Fighting on floor 1, played through the host: the player's weapon against an enemy (to its death, its XP
// and its loot), a swing that meets nothing, an enemy's blow against the player, a spell, the spider boss fought
// to its end; and the damage, knockback and death rules that those rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// These tests hand Play.Run a lazy script: each iterator body runs only as the host asks for
	/// its next command. A read of the game between two yields therefore sees it after the earlier
	/// commands have played, and the locals the asserts check are filled in during Run.
	/// </summary>
	public class FightTests
	{
		// ---- playing: commands, with the test's look at the game between them ----

		static string Run(IEnumerable<string> script)
		{ return Play.Run(script); }

		static void NoExceptions(string output)
		{
			// Only lines the host starts with "exception" count. Distinct lets an exception thrown
			// every frame show once in the failure message.
			string[] thrown = output.Split('\n').Where(l => l.StartsWith("exception")).Distinct().ToArray();
			Assert.True(thrown.Length == 0, string.Join("\n", thrown));
		}

		/// <summary>
		/// These are looked up at each use, not kept, so after a new game they name the objects of
		/// the running scene.
		/// </summary>
		static CharacterData Character { get { return Play.Find<CharacterData>("GlobalFunctions"); } }
		static ArmMove Arm { get { return Play.Find<ArmMove>("ArmStructure"); } }
		static Transform Player { get { return Engine.FindAny("Player").transform; } }
		static IEnumerable<EnemyGeneralBehaviour> Enemies { get { return Engine.FindAny("WorldEnemies").GetComponentsInChildren<EnemyGeneralBehaviour>(); } }

		// A new game: floor 1, and the player on it.
		static IEnumerable<string> NewGame()
		{
			return new[] { "wait 10", "click ButtonNewGame", "wait 2", "click NameField", "type Bob", "click ButtonStart", "wait 300", "key Space", "wait 20" };
		}

		// The start chest's weapon: picked up, put on hotkey 1, equipped, and drawn with the hotkey.
		static IEnumerable<string> Armed(bool bossFloor = false)
		{
			// F2 goes in before the new game's commands, so it is already in force when that game
			// makes its floor.
			if (bossFloor) yield return "key F2";
			foreach (string c in NewGame()) yield return c;
			yield return "click PlayerCell(Clone)/playerStartChest/Lid";
			yield return "key Interact";
			yield return "wait 2";
			// This is read after the chest has opened, since the wait before it has played. The
			// chest puts a weapon first among its loot (ItemTests checks this), so First() is the
			// weapon.
			ItemInstance weapon = WorldFunctions.activeFloor.worldItems.Cast<ItemInstance>().First();
			// Matched by name, because the bag holds its own instance and not the one that lay in
			// the world. Slot 3 is the weapon's slot (equipmentSlots[3] in ItemTests).
			foreach (string c in PickedUpAndDrawn(weapon, i => i.item.name == weapon.item.name, 1, 3, 100)) yield return c;
		}

		// An item lying in the world: picked up, put on the hotkey, equipped in the slot, and drawn with the hotkey.
		static IEnumerable<string> PickedUpAndDrawn(ItemInstance lying, Func<ItemInstance, bool> inBag, int hotkey, int slot, int wait)
		{
			yield return "click " + lying.@object.name + "/BillboardStructure/sprite";
			yield return "key Interact";
			yield return "key Inventory";
			// This runs once Interact and Inventory have played, so the item is in the bag by now;
			// First throws if it is not.
			Vector3 square = ItemFunctions.arrays.inventoryItems.Cast<ItemInstance>().First(inBag).position;
			yield return "click Square" + square.x + "_" + square.y;
			yield return "click HotkeyNumber" + hotkey;
			yield return "click Square" + square.x + "_" + square.y;
			yield return "click EquipmentSlot" + slot;
			yield return "key Inventory";
			// In a key command the last number is how many frames the key is held ("Hotkey 1" is
			// the key's name).
			yield return "key Hotkey " + hotkey + " 1";
			yield return "wait " + wait;
		}

		// Turns the player towards the target with the mouse (Mouse X held turns right, a step a frame).
		static IEnumerable<string> TurnTo(Vector3 target)
		{
			Vector3 to = target - Player.position;
			// The signed angle in degrees from the player's facing to the target about the
			// vertical axis, positive to the right.
			float angle = Mathf.Atan2(Vector3.Cross(Player.forward, to).y, Vector3.Dot(Player.forward, to)) * Mathf.Rad2Deg;
			// Only right turns are made, so a left angle goes the long way round: −30° with
			// sensitivityX 15 gives Repeat 330, which is 22 frames.
			int frames = Mathf.RoundToInt(Mathf.Repeat(angle, 360) / Player.GetComponent<MouseLook>().sensitivityX);
			// A target straight ahead rounds to 0 frames and gives no command.
			if (frames > 0) yield return "key Mouse X " + frames;
		}

		// Turns and walks (w) until within `range` of the target (first letting go of a lock-on, which turns the player
		// towards its target every frame: the scene's inspector leaves a placeholder in KeyboardInterface.lockOnTarget).
		internal static IEnumerable<string> WalkTo(Vector3 target, float range)
		{
			if (Play.Find<KeyboardInterface>("HUD").lockOnTarget) yield return "key Lock On 1";
			// Turns round to whole frames and walking drifts, so it measures and walks again.
			// After 8 tries it stops without failing and leaves later checks to notice.
			for (int tries = 0; tries < 8; tries++)
			{
				Vector3 to = target - Player.position;
				// Only the flat distance counts, since the target's height may differ from the
				// player's.
				to.y = 0;
				if (to.magnitude <= range) yield break;
				foreach (string c in TurnTo(target)) yield return c;
				// Frames = (distance − 0.8·range) / (walkSpeed·fixedDeltaTime), at least 1, aiming
				// a fifth of the range inside it. For example, 500 away with range 100, walkSpeed
				// 100 and fixedDeltaTime 0.02 gives (500 − 80) / 2 = 210 frames.
				yield return "key w " + Mathf.Max(1, Mathf.CeilToInt((to.magnitude - range * 0.8f) / (Play.Find<GlobalGameControls>("GlobalFunctions").walkSpeed * Time.fixedDeltaTime)));
			}
		}

		// An enemy of the floor's kind, made and spawned before the player (at `distance`, facing it) as the floor does
		// when the player comes near one of its enemy markers (EnemyFunctions.CreateAndSpawn).
		static EnemyGeneralBehaviour EnemyAhead(float distance)
		{
			// The first premade type; the tests expect its corpse to be named RatCorpse.
			EnemyType rat = Controls.enemyArrays.enemyTypesPremade[0];
			Vector3 at = Player.position + Player.forward * distance;
			// The height comes from the type's floorLevel, not the player's. The enemy is turned
			// 180° from the player's facing so that it faces him.
			WorldNMEMarker marker = new WorldNMEMarker { enemyType = rat, position = new Vector3(at.x, rat.floorLevel, at.z), eulerAngles = Player.eulerAngles + new Vector3(0, 180, 0), mageType = -1, roomIndex = -1 };
			Play.Find<EnemyFunctions>("GlobalFunctions").CreateAndSpawn(marker);
			// CreateAndSpawn fills in the marker's nMEInstance, and the enemy is read back from
			// there.
			return marker.nMEInstance.gameObject.GetComponent<EnemyGeneralBehaviour>();
		}

		static GlobalGameControls Controls { get { return Play.Find<GlobalGameControls>("GlobalFunctions"); } }

		// A swing of the drawn weapon that meets the enemy's body while the blade's hit window is open.
		static IEnumerable<string> SwingAt(string body, int recovery = 70)
		{
			yield return "key Attack 2";
			yield return "wait 8";
			// This is evaluated after the 8 frames have played, so the weapon collider active then
			// is the blade. First throws if the swing has opened none by that frame.
			yield return "touch " + Arm.weaponColliders.First(c => c.activeSelf).name + " " + body;
			// The boss fights pass a shorter recovery (20).
			yield return "wait " + recovery;
		}

		// A wand: the game's own testing wands, laid before the player, one picked up, put on hotkey 2, equipped,
		// and drawn in the weapon's place with its hotkey.
		// (The wands' kinds are random: more are made until one of the kind asked for is there.)
		static IEnumerable<string> WandDrawn(Func<Item, bool> kind)
		{
			foreach (string c in Armed()) yield return c;
			// Type 4 is the wand, and the last match is the newest.
			Func<ItemInstance> find = () => WorldFunctions.activeFloor.worldItems.Cast<ItemInstance>().LastOrDefault(i => i.item.type == 4 && kind(i.item));
			while (find() == null) Play.Find<ItemFunctions>("GlobalFunctions").MakeWandsForTesting();
			// Hotkey 2 and equipment slot 6 keep the weapon on hotkey 1.
			foreach (string c in PickedUpAndDrawn(find(), i => i.item.type == 4, 2, 6, 200)) yield return c;
		}

		// ---- the jobs ----

		[Fact]
		public void AWeaponKillsAnEnemyForItsXPAndLoot()
		{
			EnemyGeneralBehaviour enemy = null;
			int xpBefore = 0, itemsBefore = 0;
			List<float> hp = new List<float>();
			string output = Run(Fight());
			IEnumerable<string> Fight()
			{
				foreach (string c in Armed()) yield return c;
				enemy = EnemyAhead(100);
				yield return "wait 2";
				xpBefore = Character.activeCharacter.xP;
				itemsBefore = WorldFunctions.activeFloor.worldItems.length;
				// At most 30 swings, stopping as soon as the enemy is dying.
				for (int i = 0; i < 30 && !enemy.dying; i++)
				{
					foreach (string c in SwingAt(enemy.name + "/Body")) yield return c;
					// Recorded after each swing's recovery.
					hp.Add(enemy.instance.hP);
				}
				yield return "wait 50";
			}
			NoExceptions(output);
			// Every swing must have hit. HP must fall strictly swing on swing, the first below the
			// maximum and the last at or below 0.
			Assert.True(hp[0] < enemy.instance.maxHP && hp.Zip(hp.Skip(1)).All(p => p.Second < p.First) && hp.Last() <= 0, string.Join(" ", hp));
			Assert.True(enemy.instance.dead && enemy.instance.worldNMEMarker.dead);
			Assert.True(Character.activeCharacter.xP > xpBefore);
			Assert.True(WorldFunctions.activeFloor.worldItems.length > itemsBefore);
			Assert.NotNull(Engine.FindAny("WorldEnemies/RatCorpse(Clone)"));
		}

		[Fact]
		public void TheSpiderBossIsFoughtToItsEnd()
		{
			SpiderBossBehaviour spider = null;
			List<float> bar = new List<float>();
			int xpBefore = 0, itemsBefore = 0;
			string output = Run(Fight());
			IEnumerable<string> Fight()
			{
				foreach (string c in Armed(bossFloor: true)) yield return c;
				// Looked up only after the boss floor has been made.
				spider = UnityEngine.Object.FindObjectOfType<SpiderBossBehaviour>();
				foreach (string c in WalkTo(spider.areaMiddleTrans.position, 130)) yield return c;
				// The entrance is touched directly to start the fight, and 100 frames pass before
				// the counts are taken.
				yield return "touch Player SpiderBossRoom(Clone)/Entrance";
				yield return "wait 100";
				xpBefore = Character.activeCharacter.xP;
				itemsBefore = WorldFunctions.activeFloor.worldItems.length;
				// The loop ends when the fight does; spiderBossActive is static.
				for (int i = 0; i < 20 && GlobalGameControls.spiderBossActive; i++)
				{
					foreach (string c in SwingAt("SpiderBossRoom(Clone)/SpiderBoss/Body", 20)) yield return c;
					bar.Add(Controls.bossHPBarScript.targetFill);
				}
				yield return "wait 400";
			}
			NoExceptions(output);
			// The bar's target fill, read after each swing, must fall strictly and end at 0.
			Assert.True(bar.Count >= 2 && bar.Zip(bar.Skip(1)).All(p => p.Second < p.First) && bar.Last() == 0, string.Join(" ", bar));
			Assert.False(GlobalGameControls.spiderBossActive);
			Assert.True(Character.activeCharacter.xP > xpBefore && WorldFunctions.activeFloor.worldItems.length > itemsBefore);
			Assert.True(spider.wayOutLights.activeSelf);
			// DeltaAngle turns the local y angle into −180..180, so a door opened to 256° reads
			// −104, checked to 1 decimal place.
			Assert.Equal(-104, Mathf.DeltaAngle(0, spider.doorOut.localEulerAngles.y), 1);
		}

		[Fact]
		public void TheKingsChampionIsFoughtToItsEnd()
		{
			EnemyGeneralBehaviour champion = null;
			string speech = null;
			bool awakeAfterSpeech = false;
			List<float> bar = new List<float>();
			string output;
			// F5 sets the static cheatFloorTypeManagementDungeon, which outlives the run. The
			// finally clears it even when Run throws, so later tests get ordinary floors.
			try { output = Run(Fight()); }
			finally { GlobalGameControls.cheatFloorTypeManagementDungeon = false; }
			IEnumerable<string> Fight()
			{
				// F5 comes before Armed, which sends F2 for the boss floor itself.
				yield return "key F5";
				foreach (string c in Armed(bossFloor: true)) yield return c;
				Transform room = Engine.FindAny("KingsBossRoom(Clone)").transform;
				foreach (string c in WalkTo(room.position + new Vector3(200, 0, 200), 150)) yield return c;
				yield return "touch Player KingsBossRoom(Clone)/Entrance";
				yield return "wait 2";
				// Read 2 frames after the entrance: the speech's first line.
				speech = GlobalGameControls.theKingsSpeech.subtitle.text;
				yield return "wait 150";
				// Single throws unless exactly one boss enemy is on the floor.
				champion = Enemies.Single(e => e.isBoss);
				// Taken after the speech's 150 frames, when the boss bar shows the champion awake.
				awakeAfterSpeech = Controls.bossHPBarScript.visible;
				for (int i = 0; i < 30 && !champion.dying; i++)
				{
					// The champion moves, so the player closes in again before every swing.
					foreach (string c in WalkTo(champion.transform.position, 60)) yield return c;
					foreach (string c in SwingAt(champion.name + "/Body", 20)) yield return c;
					bar.Add(Controls.bossHPBarScript.targetFill);
				}
				yield return "wait 100";
			}
			NoExceptions(output);
			Assert.Equal("Welcome, " + Character.activeCharacter.race.name + ".", speech);
			Assert.True(awakeAfterSpeech);
			Assert.True(bar.Count >= 2 && bar.Last() == 0, string.Join(" ", bar));
			Assert.True(GlobalGameControls.bossIsDead);
			Assert.Equal("No! I must flee!", GlobalGameControls.theKingsSpeech.subtitle.text);
			Assert.False(GlobalGameControls.bossRoomShadowBeam.enabled);
		}

		// Satan's pathfinding: on the management dungeon's floor (F5) its caves get waypoints; an enemy in a cave that a
		// crate parts from the player (in the same cave: both in its waypoint area) walks the waypoints towards him.
		[Fact]
		public void AnEnemyThatCannotReachThePlayerWalksTheCavesWaypoints()
		{
			EnemyGeneralBehaviour enemy = null;
			Vector3[] path = null;
			string output;
			try { output = Run(Chase()); }
			finally { GlobalGameControls.cheatFloorTypeManagementDungeon = false; }
			IEnumerable<string> Chase()
			{
				yield return "key F5";
				foreach (string c in NewGame()) yield return c;
				// The first active area is renamed so that the touch commands can name it.
				WaypointArea area = UnityEngine.Object.FindObjectsOfType(typeof(WaypointArea)).Cast<WaypointArea>().First(a => a.gameObject.activeInHierarchy);
				area.name = "TheCave";
				// two places of the cave that its waypoints join, 200 apart: the enemy stands at the one nearest the cave's
				// middle, the player at the other
				Bounds cave = area.GetComponent<BoxCollider>().bounds;
				// The node nearest the cave's middle on the flat, with its height set to the
				// middle's.
				WaypointNode from = UnityEngine.Object.FindObjectsOfType(typeof(WaypointNode)).Cast<WaypointNode>().OrderBy(n => (new Vector3(n.position.x, cave.center.y, n.position.z) - cave.center).sqrMagnitude).First();
				HashSet<WaypointNode> joined = new HashSet<WaypointNode> { from };
				// A breadth-first walk over neighbors gathers every node joined to it. HashSet.Add
				// returns false for a node already seen, so loops in the waypoint graph end.
				for (Queue<WaypointNode> todo = new Queue<WaypointNode>(joined); todo.Count > 0; )
					foreach (WaypointNode n in todo.Dequeue().neighbors) if (joined.Add(n)) todo.Enqueue(n);
				// Among those, the node whose distance from it is nearest 200.
				WaypointNode to = joined.OrderBy(n => Mathf.Abs(Vector3.Distance(n.position, from.position) - 200)).First();
				foreach (string c in WalkTo(to.position, 20)) yield return c;
				foreach (string c in TurnTo(from.position)) yield return c;
				// A flat distance. Once the player faces `from`, the enemy is spawned this far
				// straight ahead and the crate halfway between.
				float apart = Vector3.Distance(new Vector3(from.position.x, 0, from.position.z), new Vector3(Player.position.x, 0, Player.position.z));
				UnityEngine.Object.Instantiate(Engine.FindAny("Prefabs/BreakableCrate"), Player.position + Player.forward * apart / 2, Quaternion.identity);
				enemy = EnemyAhead(apart);
				// Waits up to 200 frames for the enemy's aggro to reach 10.
				for (int i = 0; i < 200 && enemy.instance.aggro < 10; i++) yield return "wait 1";
				// Both touch the area's trigger (for 30 and 10 frames), so the enemy and the
				// player count as in the same cave.
				yield return "touch PlayerDamageCollider TheCave 30";
				yield return "touch " + enemy.name + "/Body TheCave 10";
				// The path the enemy has taken up after those contacts.
				path = enemy.GetComponent<JSPath>().Path;
			}
			NoExceptions(output);
			Assert.True(path.Length >= 2, path.Length.ToString());
			Assert.Equal(Player.position, path.Last());	// waypoints, then the player
		}

		[Fact]
		public void ASwingThatMeetsNothingHurtsNoOne()
		{
			bool windowOpened = false;
			string output = Run(Swing());
			IEnumerable<string> Swing()
			{
				foreach (string c in Armed()) yield return c;
				yield return "key Attack 2";
				// The hit window is brief, so swinging is sampled on each of the 10 frames.
				for (int i = 0; i < 10; i++) { yield return "wait 1"; windowOpened |= ArmMove.swinging; }
				yield return "wait 30";
			}
			NoExceptions(output);
			Assert.True(windowOpened);
			Assert.False(ArmMove.swinging || Arm.simpleSwingInProgress || Arm.hitSomeoneThisSwing);
			Assert.True(Arm.isInMeleeReadyAnimation);
			Assert.All(Enemies, e => Assert.Equal(e.instance.maxHP, e.instance.hP));
		}

		[Fact]
		public void ASpellHitsAnEnemy()
		{
			Play.OnSomeFloor(() =>
			{
				EnemyGeneralBehaviour enemy = null;
				int emptyHanded = 0;
				string output = Run(Cast());
				IEnumerable<string> Cast()
				{
					foreach (string c in WandDrawn(w => w.damageType != 1)) yield return c;	// not the kinetic blast (it pushes)
					ItemInstance wand = ItemFunctions.arrays.inventoryItems.Cast<ItemInstance>().First(i => i.item.type == 4);
					enemy = EnemyAhead(150);
					yield return "wait 2";
					yield return "key Attack " + (wand.item.damageType == 2 ? 30 : 1);	// the arcane bolt is charged while the button is held
					// A projectile flies to the enemy (the engine's physics would carry it): its contact with the enemy.
					GameObject shot = Play.Find<MagicShooter>("ArmStructure").shotPrefabs.Select(p => Engine.FindAny(p.name + "(Clone)")).FirstOrDefault(g => g != null);
					// If no shot is found, no touch is sent and the HP check fails.
					if (shot) yield return "touch " + shot.name + " " + enemy.name + "/Body";
					yield return "wait 20";
					// The wand put away with its hotkey leaves the hand empty; the hotkey draws the wand again, not the weapon.
					yield return "key Hotkey 2 1";
					yield return "wait 200";
					// Read after 200 frames with the wand put away.
					emptyHanded = Arm.sheathed;
					yield return "key Hotkey 2 1";
					yield return "wait 200";
				}
				NoExceptions(output);
				Assert.Equal((1, -2), (emptyHanded, Arm.sheathed));
				Assert.True(enemy.instance.hP < enemy.instance.maxHP);
			});
		}

		// A fireball that meets the enemy's body and head in one step explodes once.
		[Fact]
		public void AFireballExplodesOnceThoughItMeetsTwoColliders()
		{
			string output = Run(Cast());
			IEnumerable<string> Cast()
			{
				foreach (string c in WandDrawn(w => w.damageType == 3)) yield return c;
				EnemyGeneralBehaviour enemy = EnemyAhead(150);
				yield return "wait 2";
				yield return "key Attack 1";
				GameObject ball = Engine.FindAny("Fireball(Clone)");
				// There is no yield between the two touches, so both land before a frame runs, in
				// one step.
				Engine.Touch(ball, Engine.FindAny(enemy.name + "/Body"));
				Engine.Touch(ball, Engine.FindAny(enemy.name + "/Head"));
				yield return "wait 2";
			}
			NoExceptions(output);
			Assert.Single(Engine.AllSceneObjects(), g => g.name == "FireballExplosion(Clone)");
		}

		// Props: a spell breaks a crate (DestructibleUniversal) and an explosive barrel (its broken version and its blast left).
		[Fact]
		public void SpellsBreakACrateAndAnExplosiveBarrel()
		{
			string output = Run(Cast());
			IEnumerable<string> Cast()
			{
				foreach (string c in WandDrawn(w => w.damageType != 1 && w.damageType != 3)) yield return c;	// a shot or a bolt (a fireball's blast breaks only physics props)
				ItemInstance wand = ItemFunctions.arrays.inventoryItems.Cast<ItemInstance>().First(i => i.item.type == 4);
				foreach (string prop in new[] { "BreakableCrate", "ExplosiveBarrel" })
				{
					UnityEngine.Object.Instantiate(Engine.FindAny("Prefabs/" + prop), Player.position + Player.forward * 150, Quaternion.identity);
					// FindAny returns null once the prop has broken, which ends its casts; there
					// are at most 10.
					for (int i = 0; i < 10 && Engine.FindAny(prop + "(Clone)"); i++)
					{
						yield return "key Attack " + (wand.item.damageType == 2 ? 30 : 1);
						GameObject shot = Play.Find<MagicShooter>("ArmStructure").shotPrefabs.Select(p => Engine.FindAny(p.name + "(Clone)")).FirstOrDefault(g => g != null);
						if (shot) yield return "touch " + shot.name + " " + prop + "(Clone)";
						yield return "wait 60";
					}
				}
			}
			NoExceptions(output);
			Assert.Null(Engine.FindAny("BreakableCrate(Clone)"));
			Assert.NotNull(Engine.FindAny("BreakableCrateBroken(Clone)"));
			Assert.Null(Engine.FindAny("ExplosiveBarrel(Clone)"));
			Assert.NotNull(Engine.FindAny("ExplosiveBarrelBroken(Clone)"));
			Assert.NotNull(Engine.FindAny("BarrelExplosion(Clone)"));
		}

		[Fact]
		public void AnEnemyHitsThePlayer()
		{
			float hpBefore = 0;
			string output = Run(Meet());
			IEnumerable<string> Meet()
			{
				foreach (string c in NewGame()) yield return c;
				EnemyAhead(150);
				hpBefore = Character.activeCharacter.hP;
				// Waits in 10-frame steps, up to 300 frames, until the HP changes.
				for (int i = 0; i < 30 && Character.activeCharacter.hP == hpBefore; i++) yield return "wait 10";
			}
			NoExceptions(output);
			Assert.True(Character.activeCharacter.hP < hpBefore);
		}

		// A parry: the player, facing the enemy, holds Block with the weapon drawn; the enemy's blow is parried (the
		// enemy reels) and the player takes half of it (not less than the least damage).
		[Fact]
		public void AParryHalvesTheEnemysBlow()
		{
			EnemyGeneralBehaviour enemy = null;
			bool parrying = false;
			float hpBefore = 0, blow = 0;
			string output = Run(Parry());
			IEnumerable<string> Parry()
			{
				foreach (string c in Armed()) yield return c;
				enemy = EnemyAhead(100);
				// The blow the enemy would deal, taken before any parry.
				blow = enemy.instance.baseDmg * enemy.GetExtraDmgMulti();
				for (int i = 0; i < 40 && !enemy.takingSimpleParry; i++)
				{
					// Reset every round, so it holds the HP just before the round in which the
					// parry happened.
					hpBefore = Character.activeCharacter.hP;
					yield return "key Block 10";
					parrying |= Arm.parrying;
				}
			}
			NoExceptions(output);
			Assert.True(parrying && enemy.takingSimpleParry);
			Assert.True(blow > Character.GetMinDmg());
			// For example, a blow of 8 with a least damage of 3 costs 4.
			Assert.Equal(Mathf.Max(blow / 2, Character.GetMinDmg()), hpBefore - Character.activeCharacter.hP, 3);	// never below the least damage
		}

		// The lunge (a longsword) or whirlwind (other weapons): with the skill learnt, the attack charged to its end while
		// pulling back (s held), and let go; the blade that meets the enemy while it lasts hurts it.
		[Fact]
		public void ALungeOrWhirlwindHurtsAnEnemy()
		{
			Play.OnSomeFloor(() =>
			{
				EnemyGeneralBehaviour enemy = null;
				bool special = false;
				string output = Run(Charge());
				IEnumerable<string> Charge()
				{
					foreach (string c in Armed()) yield return c;
					Character.activeCharacter.skills[0].y[8] = Character.activeCharacter.skills[0].y[9] = 1;
					enemy = EnemyAhead(150);
					// Held from outside the script, so s stays down while the Attack command's 250
					// frames play.
					Engine.Hold("s", 250);
					yield return "key Attack 250";
					// The special's damage flag is sampled frame by frame while it lasts.
					for (int i = 0; i < 10; i++) { yield return "wait 1"; special |= GlobalGameControls.lungeDmgActive || GlobalGameControls.whirlwindDmgActive; }
					yield return "touch " + Arm.weaponColliders.First(c => c.activeSelf).name + " " + enemy.name + "/Body";
					yield return "wait 30";
				}
				NoExceptions(output);
				Assert.True(special);
				Assert.True(enemy.instance.hP < enemy.instance.maxHP);
			});
		}

		// The sack smack: with the skill learnt, the bag hurts an enemy (by the bag's squares in use); a second smack
		// waits for the cooldown.
		[Fact]
		public void TheSackSmackHurtsAnEnemyAndWaitsItsCooldown()
		{
			EnemyGeneralBehaviour enemy = null;
			bool smacking = false, secondSmack = false;
			string output = Run(Smack());
			IEnumerable<string> Smack()
			{
				foreach (string c in Armed()) yield return c;
				// A wand in the bag gives it squares in use, by which the smack hurts.
				Play.Find<ItemFunctions>("GlobalFunctions").MakeWandsForTesting();
				ItemInstance wand = WorldFunctions.activeFloor.worldItems.Cast<ItemInstance>().Last();
				yield return "click " + wand.@object.name + "/BillboardStructure/sprite";
				yield return "key Interact";   // into the bag
				Character.activeCharacter.skills[0].y[7] = 1;
				enemy = EnemyAhead(60);
				yield return "key Sack Smack 1";
				smacking = KeyboardInterface.doingSackSmack;
				yield return "touch SackSmack " + enemy.name + "/Body 2";
				yield return "wait 30";
				// This comes 30 frames after the first smack, so the cooldown must still refuse
				// it.
				yield return "key Sack Smack 1";
				secondSmack = KeyboardInterface.doingSackSmack;
			}
			NoExceptions(output);
			Assert.True(smacking);
			Assert.True(enemy.instance.hP < enemy.instance.maxHP);
			Assert.False(secondSmack);
		}

		// A deflection: with the skill learnt, an enemy's bolt (the spider's webshot) that meets the blade while the
		// player parries is turned back, away from the player, and does the player no harm.
		[Fact]
		public void AParryDeflectsAnEnemysBolt()
		{
			Rigidbody bolt = null;
			float hpBefore = 0;
			string output = Run(Deflect());
			IEnumerable<string> Deflect()
			{
				foreach (string c in Armed()) yield return c;
				Character.activeCharacter.skills[0].y[5] = 1;
				hpBefore = Character.activeCharacter.hP;
				// Block is held 30 frames from outside the script, and the 20-frame wait has the
				// parry up before the shot is made.
				Engine.Hold("Block", 30);
				yield return "wait 20";
				GameObject shot = (GameObject)UnityEngine.Object.Instantiate(Engine.FindAny("Prefabs/WebShot"), Player.position + Player.forward * 30, Quaternion.identity);
				// 5 damage of type 0, set so the blow is known.
				shot.GetComponent<NMEProjectilePayload>().dmgData = new DmgData { dmg = new float[] { 5 }, type = new int[] { 0 } };
				bolt = shot.rigidbody;
				// Flying at the player, against his facing.
				bolt.velocity = -Player.forward * 300;
				yield return "touch WebShot(Clone) ProjectileDeflector";
			}
			NoExceptions(output);
			// Turned back: the velocity now points along the player's facing, away from him.
			Assert.True(Vector3.Dot(bolt.velocity, Player.forward) > 0, bolt.velocity.ToString());
			Assert.Equal(hpBefore, Character.activeCharacter.hP);
		}

		// Without a parry the bolt hits the player's damage collider: it hurts, and the screen's edge flashes on the
		// side it came from (the front).
		[Fact]
		public void AnEnemysBoltHurtsAndFlashesItsSide()
		{
			float hpBefore = 0, flash = 0;
			string output = Run(Hit());
			IEnumerable<string> Hit()
			{
				foreach (string c in Armed()) yield return c;
				hpBefore = Character.activeCharacter.hP;
				GameObject shot = (GameObject)UnityEngine.Object.Instantiate(Engine.FindAny("Prefabs/WebShot"), Player.position + Player.forward * 30, Quaternion.identity);
				shot.GetComponent<NMEProjectilePayload>().dmgData = new DmgData { dmg = new float[] { 5 }, type = new int[] { 0 } };
				shot.GetComponent<NMEProjectilePayload>().auxScript = null;	// a plain bolt (no spider to web the player)
				yield return "touch WebShot(Clone) Player/PlayerDamageCollider";
				yield return "wait 10";
				// The flash material's _Top value, read 10 frames after the hit; the bolt came
				// from the front.
				flash = Controls.playerDamageColliderScript.takeDmgFXRenderer.material.GetFloat("_Top");
			}
			NoExceptions(output);
			Assert.Equal(5, hpBefore - Character.activeCharacter.hP, 3);
			Assert.True(flash > 0);
		}

		// ---- the rules the jobs rest on ----

		// Damage: an enemy's numbers come from its type by the game's curves; a blow takes the player's melee damage
		// off its HP, but not a second blow within its hit recovery; the player's damage taken is lessened by armour,
		// never below the least damage.
		[Fact]
		public void DamageFollowsTheEnemysTypeAndTheHitRecovery()
		{
			EnemyGeneralBehaviour enemy = null;
			// HP before any blow, after a first blow, after a second at once (within the hit
			// recovery), and after 62 more frames.
			float[] hp = new float[4];
			float minDmg = 0, armourDmg = 0, plainDmg = 0;
			string output = Run(Rules());
			IEnumerable<string> Rules()
			{
				foreach (string c in NewGame()) yield return c;
				enemy = EnemyAhead(400);
				yield return "wait 2";
				hp[0] = enemy.instance.hP;
				// Called directly, without a swing or a collider.
				enemy.TakeMeleeHit(enemy.transform.position);
				hp[1] = enemy.instance.hP;
				enemy.TakeMeleeHit(enemy.transform.position);
				hp[2] = enemy.instance.hP;
				yield return "wait 62";
				enemy.TakeMeleeHit(enemy.transform.position);
				hp[3] = enemy.instance.hP;
				CharacterData cd = Character;
				float before = cd.activeCharacter.hP;
				cd.TakeDmg(10, false, 0);
				plainDmg = before - cd.activeCharacter.hP;
				// Armour this large would take the whole blow, so what is left is the least
				// damage.
				cd.activeCharacter.arm = 1000;
				before = cd.activeCharacter.hP;
				cd.TakeDmg(10, false, 0);
				armourDmg = before - cd.activeCharacter.hP;
				minDmg = cd.GetMinDmg();
			}
			NoExceptions(output);
			GlobalGameControls g = Controls;
			EnemyType rat = g.enemyArrays.enemyTypesPremade[0];
			Assert.Equal(g.GetCurveAt(g.nMEBaseHP * rat.baseHP) * g.GetDifficultyMulti(), enemy.instance.maxHP, 3);
			Assert.Equal(g.GetCurveAt(rat.protoBaseDmg) * g.GetDifficultyMultiForNMEDmg() * 0.5f, enemy.instance.baseDmg, 3);
			Assert.Equal(enemy.instance.maxHP, hp[0]);
			Assert.True(hp[1] < hp[0] && hp[2] == hp[1] && hp[3] < hp[2], string.Join(" ", hp));
			Assert.Equal(10, plainDmg, 3);
			Assert.Equal(minDmg, armourDmg, 3);
			Assert.True(minDmg < 10);
		}

		// Knockback: the enemy is pushed straight away from where the blow came from, the whole strength over its
		// knockback steps; an enemy immune to knockback stays where it is.
		[Fact]
		public void KnockbackPushesAwayUnlessImmune()
		{
			EnemyGeneralBehaviour enemy = null;
			Vector3 from = Vector3.zero, start = Vector3.zero, pushed = Vector3.zero, immune = Vector3.zero;
			string output = Run(Rules());
			IEnumerable<string> Rules()
			{
				foreach (string c in NewGame()) yield return c;
				enemy = EnemyAhead(400);
				yield return "wait 2";
				start = enemy.transform.position;
				// The blow comes from the left (−x) and above; the push is checked along +x with z
				// unchanged.
				from = start + new Vector3(-100, 50, 0);
				enemy.StartCoroutine(enemy.directedKnockback(3, 60, from));
				// Two frames beyond the knockback's steps, so it has finished.
				yield return "wait " + (enemy.baseKnockbackSteps + 2);
				pushed = enemy.transform.position;
				enemy.immuneToKnockback = true;
				enemy.StartCoroutine(enemy.directedKnockback(3, 60, from));
				yield return "wait " + (enemy.baseKnockbackSteps + 2);
				immune = enemy.transform.position;
			}
			NoExceptions(output);
			// Strength 3 on each step, so with 10 steps the enemy moves 30 along x.
			Assert.Equal(3 * enemy.baseKnockbackSteps, pushed.x - start.x, 2);
			Assert.Equal(start.z, pushed.z, 2);
			Assert.Equal(pushed, immune);
		}

		// Death: the blow that takes the last HP kills the enemy once (its marker remembers it dead, its loot and the
		// XP for its kind are given once), further blows do nothing, and its corpse takes its place.
		[Fact]
		public void AnEnemyDiesOnceAndLeavesItsCorpse()
		{
			EnemyGeneralBehaviour enemy = null;
			int xpYield = 0, items0 = 0, items1 = 0, items2 = 0;
			string[] xpTexts = null;
			string output = Run(Rules());
			IEnumerable<string> Rules()
			{
				foreach (string c in NewGame()) yield return c;
				enemy = EnemyAhead(400);
				yield return "wait 2";
				// The XP its kind gives, worked out before it dies.
				xpYield = (int)Controls.GetXPYield(enemy.instance.enemyType.baseXP * Controls.nMEXPMulti);
				items0 = WorldFunctions.activeFloor.worldItems.length;
				// So little HP is left that one melee blow kills.
				enemy.instance.hP = 0.01f;
				enemy.TakeMeleeHit(enemy.transform.position);
				items1 = WorldFunctions.activeFloor.worldItems.length;
				// A ranged blow and a direct Die after death must change nothing: no more loot and
				// no second XP text.
				enemy.TakeRangedHit(enemy.transform.position, Vector3.forward, Character.GetRangedDmg(), true);
				enemy.Die(0, false);
				items2 = WorldFunctions.activeFloor.worldItems.length;
				// Floating texts that end in " XP"; there must be just one.
				xpTexts = UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().Select(t => t.text).Where(t => t.EndsWith(" XP")).ToArray();
				yield return "wait 60";
			}
			NoExceptions(output);
			Assert.True(enemy.instance.dead && enemy.instance.worldNMEMarker.dead);
			Assert.Equal(new[] { "+" + xpYield + " XP" }, xpTexts);
			Assert.True(items1 > items0);
			Assert.Equal(items1, items2);
			// Unity's == makes a destroyed object equal null, so the enemy's object is gone and
			// its corpse stands in its place.
			Assert.True(enemy == null);
			Assert.NotNull(Engine.FindAny("WorldEnemies/RatCorpse(Clone)"));
		}
	}
}
