// The end of the game's data, in its plainest working form: the epilogue texts of each race (MainMenu.ShowEpilogueScreen
// picks one by the character's completedEnding), and the final boss room of the management dungeon (floor type 2,
// a copy of the dungeon type whose rooms are caves and whose boss room is the MMBoss room): King Bindrick on his
// balcony (TheKingsSpeech), his shadow beam on his champion (BossShadowBeam, off until the champion wakes it) and
// the balcony that breaks (BossroomBalconyBreak), and the prince whose colours and flight the boss room shows.
// With the cheat keys on, F5 (management dungeon) and F2 (force the boss room) make the next floor made that room.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataEnding(GlobalGameControls ggc)
		{
			string[] endings = { "with the queen", "the curse broken", "the queen saved", "alive", "by the simple exit" };
			foreach (PlayerRace race in ggc.characterData.races)
				race.epilogueTexts = endings.Select(e => Text("The " + race.name + " leaves Slasher's Keep " + e + ".")).ToArray();

			// floor type 2: the dungeon type with the king's boss room
			FloorType dungeon = ggc.worldArrays.floorTypes[0];
			FloorType management = (FloorType)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dungeon, null);
			management.name = "Management";
			management.floorPlane = Prefab("FloorPlane", typeof(MeshRenderer));
			// its rooms are caves (Satan's pathfinding makes their waypoints); a combo of two rooms is a plain cellar
			// (SetComboRooms gives it detail type 2, 3 or 5), which no room is drawn as
			RoomDetailType cave = WRoom("Cave", ArchitectureType.Cave), comboCellar = WRoom("ComboCellar", ArchitectureType.Cellar);
			comboCellar.ratesBySizeBracket = new float[3];
			management.roomDetailTypes = new[] { cave, cave, comboCellar, comboCellar, cave, comboCellar, cave, cave };
			management.bossRoomDetailType = WSpecial("KingsBossRoom", 5, 5, 5, 1, SpecialRoomType.MMBoss);
			ggc.worldArrays.floorTypes = new[] { dungeon, dungeon, management };
			ggc.worldFunctions.codeScrollPrefabs = WPrefabs("CodeScroll", 6);   // the management dungeon's code scrolls (by where they lie)
			FloorMaker floorMaker = ggc.worldFunctions.floorMaker;   // the management dungeon's floor textures
			floorMaker.mMTex = new Texture2D[4];
			floorMaker.mMTexBump = new Texture2D[4];

			management.bossRoomDetailType.allowedNMETypes = new[] { new Vector2(20, 1) };   // the king's champion
			GameObject room = management.bossRoomDetailType.basePrefab;
			WChild(room, "lm");   // the room's light markers (none)
			GameObject entrance = WChild(room, "Entrance", typeof(BoxCollider), typeof(BossroomEntrance));
			entrance.GetComponent<BoxCollider>().isTrigger = true;
			entrance.GetComponent<BossroomEntrance>().coll = entrance.GetComponent<BoxCollider>();
			WUseStairs(WChild(room, "WayOut"), true);
			ggc.sasquatchPawPrefab = Prefab("SasquatchPaw", typeof(Rigidbody));
			GameObject balcony = WChild(room, "Balcony", typeof(BossroomBalconyBreak), typeof(AudioSource));
			BossroomBalconyBreak breaker = balcony.GetComponent<BossroomBalconyBreak>();
			breaker.intactBalcony = WChild(balcony, "Intact");
			breaker.brokenBalcony = WChild(balcony, "Broken");
			breaker.brokenBalcony.SetActive(false);
			breaker.breakAudio = balcony.GetComponent<AudioSource>();
			GameObject king = WChild(breaker.intactBalcony, "King", typeof(TheKingsSpeech), typeof(AudioSource), typeof(Animator));
			TheKingsSpeech speech = king.GetComponent<TheKingsSpeech>();
			speech.voice = king.GetComponent<AudioSource>();
			speech.kingAnimat = king.GetComponent<Animator>();
			speech.subtitle = WChild(room, "KingsSubtitle", typeof(GUIText)).GetComponent<GUIText>();
			speech.subtitle.gameObject.SetActive(false);
			speech.fallingParent = breaker.brokenBalcony.transform;
			speech.openingLinesByRace = ggc.characterData.races.Select(r => Line("Welcome, " + r.name + ".")).ToArray();
			speech.openingLines = new[] { Line("Behold my champion!") };
			speech.rejoiceLines = new[] { Line("Ha!") };
			speech.curseLines = new[] { Line("Curses!") };
			speech.angryLines = new[] { Line("Crush him!") };
			speech.cantPushLines = new[] { Line("Push him!") };
			speech.leaveBalconyLines = new[] { Line("Leave my balcony alone!") };
			speech.enragedLines = new[] { Line("Now he is enraged!") };
			speech.playerDeathLines = new[] { Line("So it ends.") };
			speech.avaDisarmedLines = new[] { Line("Disarmed!") };
			speech.fleeLines = new[] { Line("No! I must flee!") };
			speech.dieLines = new[] { Line("Aaargh!") };
			BossShadowBeam beam = WChild(room, "ShadowBeam", typeof(BossShadowBeam), typeof(LineRenderer)).GetComponent<BossShadowBeam>();
			beam.lineRenderer = beam.GetComponent<LineRenderer>();
			beam.endAnchor = king.transform;
			beam.enabled = false;

			GameObject prince = Obj("Prince", null);
			GlobalGameControls.princeBaseAnimat = prince.AddComponent<Animator>();
			GlobalGameControls.princeRenderer = prince.AddComponent<MeshRenderer>();
			GlobalGameControls.princeFallingRenderer = WChild(prince, "Falling", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		}

		static TheKingsSpeech.Line Line(string text) { return new TheKingsSpeech.Line { text = text, duration = 1 }; }
	}
}
