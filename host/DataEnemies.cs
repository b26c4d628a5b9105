// The fight's data that the inspector would hold, in its plainest working form: one plain sprite melee enemy
// type (the rat: a flip-book sprite, a body and a head collider, an attack box, a corpse) in every slot the floors
// draw from but the spider's (a plain sprite enemy too) and the champion's, the gold blob, EnemyFunctions' scene
// fields, the spider boss's room (the resource its floor is built from), and the player's side: the arm's swing
// (its animator controller and clips, ArmClips), the weapon colliders and points, the wand's spell prefabs, the
// blood spatters and the sounds that a fight plays.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataEnemies(GlobalGameControls ggc)
		{
			WorldFunctions wf = ggc.worldFunctions;
			if (!wf.worldEnemies) wf.worldEnemies = Obj("WorldEnemies", null);
			EnemyFunctions ef = globalFunctions.GetComponent<EnemyFunctions>();
			ef.globalFunctions = globalFunctions;
			ef.databases = ggc.databases;
			ef.worldEnemies = wf.worldEnemies;
			ef.bloodPoolPrefabs = new[] { Prefab("BloodPool0"), Prefab("BloodPool1"), Prefab("BloodPool2") };
			ef.meleeWeaponTypes = new[] { 1 };

			// The enemies: the rat in every slot that the floors draw from, and the gold blob (the rare mob).
			EnemyType rat = Enemy("Rat", 2, false, wf.worldEnemies.transform);
			// The king's champion (20, a boss: EnemyGeneralBehaviour.isBoss) no floor draws (his spawn rate is nil, the floors
			// draw by tier); his room (DataEnding.cs) allows only him.
			EnemyType champion = Enemy("Champion", 20, false, wf.worldEnemies.transform);
			champion.spawnRateCurve = AnimationCurve.Linear(0, 0, 1, 0);
			champion.baseHP = 2;
			champion.baseXP = 200;
			EnemyGeneralBehaviour boss = champion.livePrefab.GetComponent<EnemyGeneralBehaviour>();
			boss.isBoss = true;
			Obj("beamAnchor", boss.sprite.transform);
			ggc.enemyArrays.enemyTypesPremade = Enumerable.Repeat(rat, 20).Append(champion).ToArray();
			// The spider (18: its bite poisons, EnemyGeneralBehaviour), about one enemy in ten in the rooms (DataWorld.cs).
			EnemyType spider = ggc.enemyArrays.enemyTypesPremade[18] = Enemy("Spider", 18, false, wf.worldEnemies.transform);
			spider.spawnRateCurve = AnimationCurve.Linear(0, 0.1f, 1, 0.1f);
			ggc.tieredNMESpawn = true;
			ggc.enemyArrays.goldBlob = Enemy("GoldBlob", 9, true, wf.worldEnemies.transform);
			ggc.enemyArrays.goldBlob.baseXP = 50;

			// The boss of floor type 0: the spider boss's room (the project's resource that the floor's boss room is
			// built from). The developers' cheat keys are on, so that F2 forces the boss room onto the next floor made.
			Resources.assets["Prefabs/World/Dungeon/SpiderBossRoom/sBPrefab"] = SpiderBossRoom();
			ggc.enableCheats = true;

			// A blow's blood: a spatter is a prefab with two directional particle systems.
			ggc.bloodSpattersLight = new[] { Spatter("BloodSpatterLight") };

			// A blow's strength by weapon kind (shortsword, longsword, axe, mace).
			ggc.lightSwingDmgMultis = new float[] { 1, 1, 1, 1 };
			ggc.lightSwingKnockbackMultis = new float[] { 1, 1, 1, 1 };
			ggc.hookKnockbackMultis = new float[] { 1, 1, 1, 1 };
			ggc.lungeDmgMultis = new float[] { 1, 1, 1, 1 };

			// The player's side: a hit collider for each weapon kind (shortsword, longsword, axe, mace) on the
			// player's weapon layer, each with the point where its blade meets.
			ArmMove armMove = armStructure.GetComponent<ArmMove>();
			ArmClips clips = armMove.upperArmStructure.AddComponent<ArmClips>();
			clips.animator = armMove.upperArmStructure.GetComponent<Animator>();
			clips.receiver = armStructure;
			string[] weapons = { "Sword", "Longsword", "Axe", "Mace" };
			armMove.weaponColliders = new GameObject[weapons.Length];
			ggc.weaponPoints = new GameObject[weapons.Length];
			Inventory inventory = globalFunctions.GetComponent<Inventory>();
			inventory.particleSystemsFire = new GameObject[weapons.Length];
			inventory.particleSystemsIce = new GameObject[weapons.Length];
			inventory.particleSystemsLightning = new GameObject[weapons.Length];
			inventory.spectralFXForWeapons = new GameObject[weapons.Length];
			for (int i = 0; i < weapons.Length; i++)
			{
				GameObject c = Obj(weapons[i] + "Collider", armMove.upperArmStructure.transform);
				c.transform.localPosition = new Vector3(0, 0, 40);
				c.layer = 17;
				c.AddComponent<BoxCollider>().size = new Vector3(10, 10, 60);
				c.AddComponent<Rigidbody>().isKinematic = true;
				ggc.weaponPoints[i] = Obj(weapons[i] + "Point", c.transform);
				inventory.particleSystemsFire[i] = Obj(weapons[i] + "Fire", c.transform);
				inventory.particleSystemsIce[i] = Obj(weapons[i] + "Ice", c.transform);
				inventory.particleSystemsLightning[i] = Obj(weapons[i] + "Lightning", c.transform);
				inventory.spectralFXForWeapons[i] = Obj(weapons[i] + "Spectral", c.transform);
				c.SetActive(false);
				armMove.weaponColliders[i] = c;
			}

			// The blade's projectile deflector (layer 26): an enemy's bolt that meets it while the player swings or parries
			// is turned away (with the skill learnt).
			GameObject deflector = Obj("ProjectileDeflector", armMove.upperArmStructure.transform);
			deflector.layer = 26;
			deflector.AddComponent<BoxCollider>().size = new Vector3(60, 60, 60);
			deflector.AddComponent<ProjectileDeflectorScript>().globalFunctions = globalFunctions;

			// The bag that the sack smack swings (KeyboardInterface): its collider, out while the smack lasts.
			GameObject sack = Obj("SackSmack", armStructure.transform);
			sack.transform.localPosition = new Vector3(-20, 0, 40);
			sack.AddComponent<BoxCollider>().size = new Vector3(40, 40, 40);
			sack.AddComponent<Rigidbody>().isKinematic = true;
			ggc.keyboardInterface.sackSmackCollider = sack.AddComponent<SackSmackColliderScript>();
			sack.SetActive(false);

			// The player's damage collider (the player's layer): a bolt that hits it flashes the screen's edge on the side
			// it came from (by its angle from the player's forward: 1 front, 2 side, 3 back), the flash rising and fading.
			PlayerDamageColliderScript pdcs = ggc.playerDamageColliderScript;
			pdcs.gameObject.layer = 9;
			pdcs.gameObject.AddComponent<CapsuleCollider>().height = 60;
			pdcs.angleToSideCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(90, 2), new Keyframe(180, 3));
			pdcs.takeHitGfxCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

			// The skills' later stages that a fight's numbers read (the combo's time, the weapon skills' bonuses):
			// each skill has four, those after the first from rank 1 on (nothing at rank 0).
			foreach (SkillTree tree in ggc.skillArrays.trees)
				foreach (Skill skill in tree.skills)
					while (skill.stages.Length < 4)
						skill.stages = skill.stages.Append(new SkillStage { minSkillLevel = 1, maxSkillLevel = 5, baseValues = new float[] { 0.1f, 0.1f, 0.1f }, levelers = new float[] { 1, 1, 1 }, incType = IncType.Linear }).ToArray();

			// The wand's spells (MagicShooter.shotPrefabs by the kind of damage: 0 piercing, 2 arcane, 3 fireball,
			// 5 icicle; 1 the kinetic blast and 4 the lightning are not projectiles), their muzzle flashes and loading sparks.
			MagicShooter shooter = armStructure.GetComponent<MagicShooter>();
			shooter.wandMuzzle = Obj("WandMuzzle", armMove.upperArmStructure.transform).transform;
			shooter.wandMuzzle.localPosition = new Vector3(0, 0, 50);
			shooter.worldGeometry = wf.worldGeometry ? wf.worldGeometry : Obj("WorldGeometry", null);
			GameObject kinetic = Prefab("KineticShot");
			GameObject blaster = Obj("KineticBlaster", kinetic.transform);
			BoxCollider blast = blaster.AddComponent<BoxCollider>();
			blast.isTrigger = true;
			blast.size = new Vector3(200, 300, 300);
			blaster.AddComponent<KineticBlaster>();
			shooter.shotPrefabs = new[] { Shot("PiercingShot"), kinetic, Shot("ArcaneShot"), Prefab("Fireball", typeof(SphereCollider), typeof(Rigidbody), typeof(FireballPayload)), Prefab("LightningShot"), Shot("Icicle") };
			Obj("Particle System", shooter.shotPrefabs[2].transform).AddComponent<ParticleSystem>();
			shooter.shotPrefabs[2].AddComponent<TrailRenderer>();
			GameObject explosion = Prefab("FireballExplosion", typeof(FireballExplosion));
			explosion.GetComponent<FireballExplosion>().explosionFXPrefab = Prefab("FireballExplosionFX");
			shooter.shotPrefabs[3].GetComponent<FireballPayload>().explosionPrefab = explosion;
			shooter.muzzleFlashPrefabs = Enumerable.Range(0, 6).Select(i => new gameObjects { array = new[] { Prefab("MuzzleFlash" + i, typeof(ParticleSystem)) } }).ToArray();
			shooter.arcaneMuzzleFlash = Prefab("ArcaneMuzzleFlash");
			shooter.impactsMetal = Enumerable.Range(0, 6).Select(i => Prefab("ImpactMetal" + i)).ToArray();	// what a shot leaves on a prop (no physic material)
			shooter.lightningBoltPrefabs = new[] { Bolt("LightningBoltShort"), Bolt("LightningBoltLong") };
			shooter.chainLightningFlashAndAudioPrefab = Prefab("ChainLightningFlash", typeof(AudioSource));
			shooter.loadParticlePrefabs = Enumerable.Range(0, 6).Select(i => Prefab("LoadParticles" + i, typeof(ParticleSystem))).ToArray();

			// The props that blows and spells break (level art, laid in the dungeon's rooms): a crate (DestructibleUniversal,
			// its collider carrying DestructibleForCollider) and an explosive barrel, on the physics props' layer.
			GameObject crate = Prefab("BreakableCrate", typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(DestructibleUniversal), typeof(DestructibleForCollider));
			DestructibleUniversal du = crate.GetComponent<DestructibleUniversal>();
			du.brokenPrefab = Prefab("BreakableCrateBroken");
			du.audioSource = crate.GetComponent<AudioSource>();
			crate.GetComponent<DestructibleForCollider>().mainScript = du;
			GameObject barrel = Prefab("ExplosiveBarrel", typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(ExplosiveBarrel));
			ExplosiveBarrel eb = barrel.GetComponent<ExplosiveBarrel>();
			eb.destructible = true;
			eb.brokenPrefab = Prefab("ExplosiveBarrelBroken");
			eb.explosionPrefab = Prefab("BarrelExplosion");
			eb.hitAudio = barrel.GetComponent<AudioSource>();
			crate.layer = barrel.layer = 14;
			du.hP = eb.hP = 0.05f;	// flimsy: one shot of a floor-1 wand breaks them
			crate.GetComponent<BoxCollider>().size = barrel.GetComponent<BoxCollider>().size = new Vector3(50, 200, 50);

			// The sounds a fight plays (the game's and each race's): six blank clips in each list that the code draws from (at random, or by the spell's kind).
			Clips(ggc.sounds = ggc.sounds ?? new GameSounds());
			foreach (PlayerRace race in ggc.characterData.races) Clips(race.sounds = race.sounds ?? new RaceSounds());
		}

		static void Clips(object sounds)
		{
			foreach (var f in sounds.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
				if (!(f.GetValue(sounds) is AudioClip[] list) || list.Length == 0)
					f.SetValue(sounds, Enumerable.Range(0, 6).Select(i => new AudioClip { name = f.Name + i }).ToArray());
		}

		/// <summary>A plain sprite melee enemy type: its live prefab, its corpse, its numbers.</summary>
		static EnemyType Enemy(string name, int typeID, bool blob, Transform worldParent)
		{
			GameObject corpse = Prefab(name + "Corpse", typeof(BoxCollider), typeof(ConsumeScript));
			return new EnemyType
			{
				typeID = typeID, name = name, worldParent = worldParent,
				spawnRateCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)),
				livePrefab = EnemyPrefab(name, blob), deadStandardPrefab = corpse, deadHeadlessPrefab = corpse, spikedPrefab = corpse,
				headPrefab = Prefab(name + "Head", typeof(BoxCollider), typeof(Rigidbody)),
				bloodSpatterPrefab = Spatter(name + "Blood"), boundsPrefab = Prefab(name + "Bounds", typeof(BoxCollider)),
				baseHP = 0.5f, baseBlockReaction = 50, baseSimpleParryRate = 0, baseBlockRecovery = 0.5f, baseHitRecovery = 0.5f,
				baseAttackTime = 0.6f, baseAttackInterval = 1.5f, baseMovementSpeed = 150, critMultiplier = 2,
				sightRange = 1000, sightRadius = 60, earshotRange = 300, attackRange = 100, framesToAggro = 10,
				baseKnockback = 20, protoBaseDmg = 3, baseXP = 10, floorLevel = 30, rngdFireFrame = 3, confinedToFloorType = -1,
			};
		}

		/// <summary>The live enemy: a character controller with the brain (EnemyGeneralBehaviour), a billboarded
		/// flip-book sprite, a body and a head collider that the player's weapon meets, and the attack box.</summary>
		static GameObject EnemyPrefab(string name, bool blob)
		{
			GameObject root = Prefab(name, typeof(CharacterController), typeof(JSPath), typeof(EnemyGeneralBehaviour));
			root.layer = 13;
			CharacterController cc = root.GetComponent<CharacterController>();
			cc.height = 60;
			cc.radius = 15;
			EnemyGeneralBehaviour egb = root.GetComponent<EnemyGeneralBehaviour>();
			egb.isBlob = egb.isRareMob = blob;

			egb.billboardStructure = Obj("Billboard", root.transform);
			egb.billboardStructure.AddComponent<BillboardCharacter>();
			egb.sprite = Obj("Sprite", egb.billboardStructure.transform);
			egb.sprite.AddComponent<MeshRenderer>();
			anim_character anim = egb.sprite.AddComponent<anim_character>();
			anim.animationSets = new[] { "idle", "run", "attack", "takeBodyHit", "takeHeadshotMiddle", "takeParry", "blockBreaker", "aboutToBlow", "dieStandard", "dieHeadshot" }
				.Select(set => new anim_character.AnimationSet
				{
					name = set, soundCues = new int[0],
					animations = new[] { new anim_character.SpriteAnimation { fps = 8, frames = set == "attack" ? 6 : 4, textures = new Texture[0] } },
				}).ToArray();

			GameObject blood = Spatter(name + "BloodSlash");
			GameObject body = Part("Body", root, new Vector3(0, 0, 0), new Vector3(30, 60, 30), false, blood);
			GameObject head = Part("Head", root, new Vector3(0, 25, 0), new Vector3(20, 20, 20), true, blood);
			egb.colliderObjects = new[] { body, head };
			egb.headColliderObject = egb.headCollider = head;

			GameObject attackBox = Obj("AttackBox", root.transform);
			attackBox.transform.localPosition = new Vector3(0, 0, 70);
			BoxCollider box = attackBox.AddComponent<BoxCollider>();
			box.size = new Vector3(60, 60, 60);
			box.isTrigger = true;
			attackBox.AddComponent<SimpleMeleeAttackBoxScript>().enemyBaseObject = root;
			attackBox.SetActive(false);
			egb.weaponColliderObjects = new[] { attackBox };

			egb.pointer = Obj("Pointer", root.transform);
			egb.frozenParticles = Obj("Frozen", root.transform);
			egb.burningParticles = Obj("Burning", root.transform);
			egb.aSPrefab = Prefab(name + "Sound", typeof(AudioSource));
			egb.deathSplash = Prefab(name + "Splash");
			return root;
		}

		/// <summary>The spider boss's room (5 x 5 squares from its origin square): the entrance trigger that wakes the
		/// spider, the spider (its brain, its body and head colliders, its attack box), where it lands and where it
		/// hides in the dark, and the way out that opens when it dies.</summary>
		static GameObject SpiderBossRoom()
		{
			GameObject room = Prefab("SpiderBossRoom");
			GameObject entrance = Obj("Entrance", room.transform);
			BoxCollider trigger = entrance.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.center = new Vector3(200, 0, 200);
			trigger.size = new Vector3(500, 100, 500);
			SpiderBossRoom sbr = entrance.AddComponent<SpiderBossRoom>();
			sbr.coll = trigger;
			sbr.doorIn = Obj("DoorIn", room.transform).transform;
			sbr.doorInAudio = sbr.doorIn.gameObject.AddComponent<AudioSource>();

			GameObject spider = Obj("SpiderBoss", room.transform);
			spider.transform.localPosition = new Vector3(200, 40, 200);
			SpiderBossBehaviour sbb = spider.AddComponent<SpiderBossBehaviour>();
			sbr.sBB = sbb;
			sbb.charCont = spider.AddComponent<CharacterController>();
			sbb.charCont.height = 80;
			sbb.charCont.radius = 40;
			sbb.aS = spider.AddComponent<AudioSource>();
			sbb.aSLandSound = Obj("LandSound", spider.transform).AddComponent<AudioSource>();
			GameObject blood = Spatter("SpiderBloodSlash");
			Part("Body", spider, Vector3.zero, new Vector3(80, 80, 80), false, blood);
			Part("Head", spider, new Vector3(0, 30, 40), new Vector3(30, 30, 30), true, blood);
			sbb.attackBox = Obj("AttackBox", spider.transform);
			sbb.attackBox.transform.localPosition = new Vector3(0, 0, 90);
			BoxCollider box = sbb.attackBox.AddComponent<BoxCollider>();
			box.size = new Vector3(100, 100, 100);
			box.isTrigger = true;
			sbb.attackBoxScript = sbb.attackBox.AddComponent<SimpleMeleeAttackBoxScript>();
			sbb.attackBoxScript.enemyBaseObject = spider;
			sbb.attackBox.SetActive(false);
			sbb.muzzleTransform = Obj("Muzzle", spider.transform).transform;
			sbb.eyesInTheDark = Obj("EyesInTheDark", spider.transform);
			sbb.eyesInTheDark.SetActive(false);
			sbb.frozenParticles = Obj("Frozen", spider.transform);
			sbb.burningParticles = Obj("Burning", spider.transform);
			sbb.spitParticles = Obj("Spit", spider.transform).AddComponent<ParticleSystem>();
			sbb.eggSplashParticles = Obj("EggSplash", spider.transform).AddComponent<ParticleSystem>();
			sbb.animatLegs = Obj("Legs", spider.transform).AddComponent<Animator>();
			sbb.animatBody = Obj("Torso", spider.transform).AddComponent<Animator>();

			sbb.areaMiddleTrans = Obj("AreaMiddle", room.transform).transform;
			sbb.areaMiddleTrans.localPosition = new Vector3(200, 40, 200);
			sbb.upInDarkTrans = Obj("UpInDark", room.transform).transform;
			sbb.upInDarkTrans.localPosition = new Vector3(200, 400, 200);
			sbb.doorOut = Obj("DoorOut", room.transform).transform;
			sbb.doorOut.gameObject.AddComponent<AudioSource>();
			sbb.wayOutLights = Obj("WayOutLights", room.transform);
			sbb.wayOutLights.SetActive(false);

			GameObject web = Prefab("ScreenFXWeb");
			Obj("s", web.transform).AddComponent<Animator>();
			sbb.screenFXWebPrefab = web;
			sbb.webShotPrefab = Prefab("WebShot", typeof(SphereCollider), typeof(Rigidbody), typeof(NMEProjectilePayload), typeof(WebshotAux));
			sbb.webShotPrefab.GetComponent<SphereCollider>().isTrigger = true;
			sbb.webShotPrefab.GetComponent<NMEProjectilePayload>().auxScript = sbb.webShotPrefab.GetComponent<WebshotAux>();
			sbb.eggProjectilePrefab = Prefab("EggProjectile");
			sbb.eggSpawnFloorGoopPrefab = Prefab("EggGoop", typeof(Animator), typeof(SelfDestructTimed));
			sbb.bloodSpatterPrefabForRanged = Spatter("SpiderBlood");

			// Its numbers: a short fight on floor 1 (it lays no eggs before a minute on the ground).
			sbb.maxHP = 60; sbb.baseXP = 100; sbb.meleeDmg = 8; sbb.sqrMeleeRange = 150 * 150; sbb.rangedDmg = 4;
			sbb.meleeInterval = 2; sbb.rangedInterval = 4; sbb.shootingFromTheDarkTime = 6; sbb.rangedProjectileSpeed = 300;
			sbb.baseMovementSpeed = 150; sbb.timeOnGround = 60; sbb.timeInDarkness = 10;
			sbb.runAnimTime = sbb.meleeAnimTime = sbb.rangedAnimTime = 1;
			sbb.meleeLungeCurve = sbb.eggFlightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			return room;
		}

		// A collider of the enemy that the player's weapon and spells meet (layer 16: the enemies'; the body is the
		// main one, that a kinetic blast pushes).
		static GameObject Part(string name, GameObject root, Vector3 at, Vector3 size, bool head, GameObject blood)
		{
			GameObject g = Obj(name, root.transform);
			g.layer = 16;
			if (!head) g.tag = "nmeDmgCollMain";
			g.transform.localPosition = at;
			g.AddComponent<BoxCollider>().size = size;
			g.AddComponent<Rigidbody>().isKinematic = true;
			EnemyColliderScript ecs = g.AddComponent<EnemyColliderScript>();
			ecs.enemyBaseObject = root;
			ecs.head = head;
			ecs.bloodSpatters = new[] { blood };
			ecs.bloodSpatterNoSlash = ecs.bloodSpatterBlunt = ecs.bloodSpatter = ecs.bloodSpatters[0];
			return g;
		}

		/// <summary>The arm's animator controller and clips (art): the ready stance (tagged MeleeReadyActual), the
		/// charge that a StartCharge trigger enters (held to its end, the arm is in the charged state), and the swing that letting go of the button plays, whose
		/// events open and close the blade's hit window; when the swing clip ends the arm is ready again.</summary>
		public class ArmClips : MonoBehaviour
		{
			public Animator animator;
			public GameObject receiver;
			public float swingLength = 0.5f, hitOpens = 0.2f, hitCloses = 0.7f;
			string state;
			bool opened, closed;

			void Awake() { Ready(); }

			void Ready() { Play("Ready", Animator.StringToHash("MeleeReadyActual"), 1); }

			void Update()
			{
				if (state == "Ready" && (Take("StartChargeLongsword") | Take("StartChargeAxe") | Take("StartChargeMace"))) Play("Charge", 0, 1);
				else if (state == "Charge" && Take("ChargeBreak")) Ready();
				else if (state == "Charge" && animator.GetBool("LetGoOfButton")) Play("Swing", 0, swingLength);
				else if (state == "Charge" && animator.currentStateInfo.normalizedTime >= 1) receiver.GetComponent<ArmMove>().isInChargedState = true;	// the charge held to its end
				else if (state == "Swing")
				{
					float t = animator.currentStateInfo.normalizedTime;
					if (!opened && t >= hitOpens) { opened = true; receiver.SendMessage("StartDoingSwing"); }
					if (!closed && t >= hitCloses) { closed = true; receiver.SendMessage("StopDoingSwing"); }
					if (t >= 1) Ready();
				}
			}

			bool Take(string trigger)
			{
				bool set = animator.GetBool(trigger);
				if (set) animator.ResetTrigger(trigger);
				return set;
			}

			void Play(string name, int tag, float length)
			{
				state = name;
				opened = closed = false;
				animator.currentStateInfo = new AnimatorStateInfo { nameHash = Animator.StringToHash(name), tagHash = tag, length = length };
			}
		}

		// A projectile spell: it flies with its rigidbody and hurts what it meets (ProjectilePayload).
		static GameObject Shot(string name)
		{
			GameObject g = Prefab(name, typeof(SphereCollider), typeof(Rigidbody), typeof(ProjectilePayload));
			g.layer = 17;
			ProjectilePayload payload = g.GetComponent<ProjectilePayload>();
			payload.wakeGO = Obj("Wake", g.transform);
			payload.wakeGO.AddComponent<ParticleSystem>();
			payload.wakeSelfDestruct = payload.wakeGO.AddComponent<SelfDestructTimed>();
			payload.wakeSelfDestruct.enabled = false;
			return g;
		}

		// A lightning bolt: a stretched strip (its first child carries the look).
		static GameObject Bolt(string name)
		{
			GameObject g = Prefab(name, typeof(LineRenderer));
			Obj("Strip", g.transform).AddComponent<MeshRenderer>();
			return g;
		}

		static GameObject Spatter(string name)
		{
			GameObject g = Prefab(name);
			Obj("Directional1", g.transform).AddComponent<ParticleSystem>();
			Obj("Directional2", g.transform).AddComponent<ParticleSystem>();
			return g;
		}
	}
}
