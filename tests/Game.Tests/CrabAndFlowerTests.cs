using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The crab boss (tumbled by a thrown box, hurt only then, firing eggs), the small crab (egg, hatch,
/// walk, pooled bombs, stun and carry) and the flower boss (hops, volleys of arcing bullets, bomb stun, recovery, death).
/// Animation events are the engine's part: a test calls the receiving method as the clip would.
/// </summary>
public class CrabAndFlowerTests
{
	/// <summary>A lob: up for 0.15 s, down to the ground at 0.3 s.</summary>
	static AnimationCurve Arc() { return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.15f, 1f), new Keyframe(0.3f, 0f)); }

	public CrabAndFlowerTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>A flower-type boss on go (scene object or prefab): trigger body, animated skin with the controller, the
	/// PathPoint children (world points as built), and cannons whose muzzles are one unit to the right.</summary>
	static T Boss<T, TSkin>(GameObject go, float hp, int cannons, params Vector2[] points) where T : MonsterFlower where TSkin : MonsterFlowerAnimationController
	{
		var skin = Build.Child(go, "Skin");
		var path = Build.Child(go, "PathPoint");
		foreach (var p in points) Build.Child(path, "Point").transform.position = p;
		for (int i = 0; i < cannons; i++)
		{
			var cannon = Build.Child(go, "Cannon");
			var muzzle = Build.Child(cannon, "Muzzle");
			muzzle.transform.localPosition = Vector3.right;
			cannon.AddComponent<MonsterFlowerCannonContorller>().ShootSetting = new[]
			{
				new MonsterFlowerCannonContorller.ShootBulletSetting { MoveCurve = Arc(), ShootPosition = muzzle.transform }
			};
		}
		var body = go.AddComponent<BoxCollider2D>();
		body.size = new Vector2(2f, 2f);
		body.isTrigger = true;
		var boss = go.AddComponent<T>();
		boss.Set("hp", hp).Set("fullHp", hp);
		boss.MoveSpeed = 5f;
		boss.attackClip = EngineStandIn.NewAudioClip("attack");
		boss.TumbleClip = EngineStandIn.NewAudioClip("tumble");
		skin.AddComponent<Animator>();
		skin.AddComponent<TSkin>();
		return boss;
	}

	/// <summary>The crab boss of the level, tagged Boss (the player's weapon hurts only those).</summary>
	static MonsterCrab Crab(Vector2 at, GameObject egg)
	{
		var go = Host.Inactive("Crab");
		go.tag = "Boss";
		go.transform.position = at;
		var crab = Boss<MonsterCrab, MonsterCrabAnimationController>(go, 3f, 1, new Vector2(2f, 0f), new Vector2(5f, 0f), new Vector2(5f, 3f));
		crab.currentCrabSkillSetting = new MonsterSkillModel.Boss_CrabSkillModel.CrabSkillSetting
		{
			PathPointStayTime_01Stage = 0.5f, PathPointStayTime_02Stage = 0.2f, StunDuration = 1f, BulletKinds = new[] { egg }
		};
		go.SetActive(true);
		return crab;
	}

	/// <summary>The small crab prefab the crab lobs: an egg flying as a Model_01 bullet, with its hatch animator, hidden
	/// root bone, the box and grab parts that let it be carried while stunned, and a cannon laying the given bomb.</summary>
	static GameObject EggPrefab(GameObject bomb)
	{
		var prefab = EngineStandIn.NewPrefab("SmallCrab");
		prefab.tag = "Boss";
		Build.Child(prefab, "RootBone").SetActive(false);
		var crab = Boss<MonsterSmalCrab, MonsterSmallCrabAnimationController>(prefab, 3f, 1, new Vector2(-2f, 0f), new Vector2(0f, 2f), new Vector2(2f, 0f));
		crab.RootBone = prefab.transform.Find("RootBone").gameObject;
		crab.currentSmallCrabSkillSetting = new MonsterSkillModel.Boss_SmallCrabSkillModel.SmallCrabSkillSetting
		{
			EggDuration = 0.5f, PathPointStayTime_01Stage = 0.2f, PathPointStayTime_02Stage = 0.2f, StunDuration = 1f, BulletKinds = new[] { bomb }
		};
		prefab.AddComponent<Animator>();
		prefab.AddComponent<MonsterFlowerBulletModel_01>();
		prefab.AddComponent<Rigidbody2D>();
		prefab.AddComponent<ItemBox>().anim = prefab.transform.Find("Skin").GetComponent<Animator>();
		prefab.AddComponent<SpecialAction>().enabled = false;
		return prefab;
	}

	/// <summary>A bomb the bosses lob: Model_01 flight, and the item bomb's countdown on its animator.</summary>
	static GameObject BombPrefab(float radius)
	{
		var prefab = EngineStandIn.NewPrefab("Bomb");
		prefab.tag = "Bullet";
		var anim = Build.Child(prefab, "Skin").AddComponent<Animator>();
		EngineStandIn.AttachStateBehaviour(anim, "countdown", new ItemBombAnimCountdown());
		var bomb = prefab.AddComponent<Bomb>();
		bomb.anim = anim;
		bomb.delayTime = 0.5f;
		bomb.explodeRadius = radius;
		prefab.AddComponent<MonsterFlowerBulletModel_01>();
		return prefab;
	}

	/// <summary>The flower boss of the level: two cannons lobbing a seed (Model_01, the special kind, index 0) or a burst
	/// (Model_02 whose Canon child fires a pooled pellet upward once landed).</summary>
	static MonsterFlower Flower(Vector2 at)
	{
		var seed = EngineStandIn.NewPrefab("Seed");
		seed.AddComponent<MonsterFlowerBulletModel_01>();
		var burst = EngineStandIn.NewPrefab("Burst");
		burst.AddComponent<MonsterFlowerBulletModel_02>().ShootDelay = 0.1f;
		var canon = Build.Child(burst, "Canon");
		canon.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		var muzzle = canon.AddComponent<Canon>();
		muzzle.bullet = PelletPrefab();
		muzzle.enabled = false;

		var go = Host.Inactive("Flower");
		go.tag = "Boss";
		go.transform.position = at;
		var flower = Boss<MonsterFlower, MonsterFlowerAnimationController>(go, 2f, 2, new Vector2(2f, 0f), new Vector2(5f, 0f), new Vector2(5f, 3f));
		flower.currentFlowerShootSkillSetting = new MonsterSkillModel.Boss_FlowerSkillModel.FlowerShootSkillSetting
		{
			PathPointStayTime_01Stage = 0.2f, PathPointStayTime_02Stage = 0.2f, StunDuration = 1f, BulletKinds = new[] { seed, burst }, HpLineTo02Stage = 1
		};
		go.SetActive(true);
		return flower;
	}

	/// <summary>The pooled pellet a Canon fires: a small kinematic trigger flying along its right.</summary>
	static GameObject PelletPrefab()
	{
		var prefab = EngineStandIn.NewPrefab("Pellet");
		prefab.tag = "Bullet";
		var box = prefab.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.2f, 0.2f);
		box.isTrigger = true;
		prefab.AddComponent<Rigidbody2D>().isKinematic = true;
		prefab.AddComponent<Bullet>().speed = 5f;
		return prefab;
	}

	/// <summary>The player's weapon: UseWeapon with its animated effect child, whose clip event hits Boss colliders.</summary>
	static WeaponAniamtionBind Weapon(PlayerController player, float radius)
	{
		var go = Host.Inactive("Weapon", player.transform);
		var fx = Build.Child(go, "Fx");
		fx.AddComponent<Animator>();
		var bind = fx.AddComponent<WeaponAniamtionBind>();
		var weapon = go.AddComponent<UseWeapon>();
		weapon.AttackRadious = radius;
		weapon.AttackPoint = 1f;
		go.SetActive(true);
		return bind;
	}

	/// <summary>An item box lying in the level.</summary>
	static ItemBox Box(Vector2 at)
	{
		var go = Host.Inactive("ItemBox");
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Rigidbody2D>();
		var box = go.AddComponent<ItemBox>();
		box.Set("hp", 1f).Set("fullHp", 1f);
		box.anim = Build.Child(go, "Anim").AddComponent<Animator>();
		box.strikeForce = 10f;
		go.SetActive(true);
		return box;
	}

	static bool At(Component c, float x, float y) { return Vector2.Distance(c.transform.position, new Vector2(x, y)) < 0.01f; }

	[Fact]
	public void CrabIsTumbledOnlyByAThrownBoxIsHurtOnlyThenRecoversAndLobsEggsFromItsCannon()
	{
		var player = Build.Player(Vector2.zero);
		player.m_Direction = PlayerController.MoveDirection.Right;
		var hit = Weapon(player, 4.5f);
		var crab = Crab(new Vector2(7f, 0f), EggPrefab(BombPrefab(1f)));
		var machine = crab.m_StateMachine;

		// It hops to the path point second nearest the player, and shrugs off the player's blows.
		Assert.True(EngineStandIn.RunUntil(() => At(crab, 5f, 0f), 100));
		hit.NoramalAttack();
		Assert.Equal(3f, crab.Hp);

		var box = Box(new Vector2(1f, 0f));
		EngineStandIn.RunFrames(1);
		box.ChangeState(ItemBox.State.Flying);
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == crab.m_MonsterFlowerTumbleState, 50));
		Assert.True(crab.mac.anim.GetBool("BeTumble"));
		hit.NoramalAttack();
		Assert.Equal(2f, crab.Hp);

		// StunDuration + 0.5 s later it recovers, rests 1 s, hops on, waits, then attacks.
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == crab.m_StaticState, 100));
		Assert.True(crab.mac.anim.GetBool("Recover"));
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == crab.m_MonsterFlowerFightState, 150));
		Assert.True(At(crab, 5f, 3f));
		crab.GetComponentInChildren<MonsterCrabAnimationController>().AnimationBind_UseAttack();
		var egg = Object.FindObjectsOfType<MonsterSmalCrab>().Single();
		Assert.True(At(egg, 6f, 3f));
		EngineStandIn.RunFrames(5);
		Assert.True(egg.transform.position.x > 6.2f);
		Host.NoExceptions();
	}

	[Fact]
	public void SmallCrabHatchesFromALobbedEggWalksLaysPooledBombsAndAtHp2IsStunnedAndCarryable()
	{
		Build.CameraRig();
		var player = Build.Player(Vector2.zero);
		var hit = Weapon(player, 2f);
		var crab = Crab(new Vector2(7f, 0f), EggPrefab(BombPrefab(1.5f)));
		Assert.True(EngineStandIn.RunUntil(() => crab.m_StateMachine.m_CurrentState == crab.m_MonsterFlowerFightState, 100));
		crab.GetComponentInChildren<MonsterCrabAnimationController>().AnimationBind_UseAttack();
		var egg = Object.FindObjectsOfType<MonsterSmalCrab>().Single();
		var skin = egg.GetComponentInChildren<MonsterSmallCrabAnimationController>();
		var machine = egg.m_StateMachine;

		// The egg lands, and within EggDuration the hatch animation is set off; its clip shows the root and starts the walk.
		Assert.True(EngineStandIn.RunUntil(() => egg.GetComponent<Animator>().GetBool("HasFinishFly"), 30));
		Assert.True(egg.GetComponent<MonsterFlowerBulletModel_01>().hasFinishMove);
		Assert.True(EngineStandIn.RunUntil(() => egg.GetComponent<Animator>().GetBool("Birth"), 30));
		Assert.IsType<MonsterStaticState>(machine.m_CurrentState);
		Vector2 landed = egg.transform.position;
		egg.AnimationBindEvent_ShowRoot();
		egg.AnimationBindEvent_BeginMove();
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == egg.m_MonsterFlowerFightState, 100));
		Assert.True(Vector2.Distance(egg.transform.position, landed) > 1f);

		// Its attack lays a bomb from the pool, lobbed to about (3.4, 1.7) off; the countdown runs out and the blast reaches
		// the player standing there.
		player.transform.position = egg.transform.position + new Vector3(3f, 1f, 0f);
		skin.AnimationBind_UseAttackSmallCrab();
		var bomb = Object.FindObjectsOfType<Bomb>().Single();
		EngineStandIn.RunFrames(1);
		Assert.Equal("countdown", EngineStandIn.AnimatorState(bomb.anim));
		Assert.True(EngineStandIn.RunUntil(() => player.Hp < 3f, 60));
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.AnimatorState(bomb.anim) == "death", 2));

		// Once the attack is over, the player's first blow hurts it; at Hp 2 the next one stuns it and it can be carried.
		skin.AnimationBind_AttackEnd();
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == egg.m_MonsterFlowerMoveState, 30));
		player.transform.position = egg.transform.position + new Vector3(1f, 0f, 0f);
		hit.NoramalAttack();
		Assert.Equal(2f, egg.Hp);
		Assert.False(egg.GetComponent<SpecialAction>().enabled);
		hit.NoramalAttack();
		Assert.Equal(1f, egg.Hp);
		Assert.Same(egg.m_MonsterFlowerTumbleState, machine.m_CurrentState);
		Assert.True(egg.GetComponent<SpecialAction>().enabled);

		// After StunDuration it recovers whole, no longer carryable, and its clip sends it walking again.
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == egg.m_StaticState, 100));
		Assert.Equal(3f, egg.Hp);
		Assert.False(egg.GetComponent<SpecialAction>().enabled);
		skin.AnimationBind_SmallCrabAfterTumble2Move();
		Assert.Same(egg.m_MonsterFlowerMoveState, machine.m_CurrentState);

		// Once the spent bomb is back in the pool (a relive site hides Bullet-tagged objects), the next attack reuses it,
		// armed again.
		PrefabPool.Remove(bomb.gameObject);
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == egg.m_MonsterFlowerFightState, 100));
		skin.AnimationBind_UseAttackSmallCrab();
		Assert.Same(bomb, Object.FindObjectsOfType<Bomb>().Single());
		Assert.True(bomb.gameObject.activeSelf);
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.AnimatorState(bomb.anim) == "death", 40));
		Host.NoExceptions();
	}

	[Fact]
	public void FlowerHopsLobsAVolleyIsStunnedByABombRecoversAndDiesTakingItsBulletsAlong()
	{
		Build.CameraRig();
		Build.Player(new Vector2(0f, -20f));
		var flower = Flower(new Vector2(7f, 0f));
		var skin = flower.GetComponentInChildren<MonsterFlowerAnimationController>();
		var machine = flower.m_StateMachine;
		int deathMovies = 0;
		flower.DeathCameraEvent.AddListener(() => deathMovies++);

		// It hops to the point second nearest the player, waits, attacks: one cannon lobs the special seed, the other a burst.
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == flower.m_MonsterFlowerFightState, 100));
		Assert.True(At(flower, 5f, 0f));
		Assert.True(flower.mac.anim.GetBool("Attack"));
		skin.AnimationBind_UseAttack();
		var seed = Object.FindObjectsOfType<MonsterFlowerBulletModel_01>().Single();
		var burst = Object.FindObjectsOfType<MonsterFlowerBulletModel_02>().Single();
		Assert.Equal(0, flower.hasShootSpecialBullet);
		// With the seed as the only kind, a second cannon lobs another seed rather than looking forever for another kind.
		var kinds = flower.currentFlowerShootSkillSetting.BulletKinds;
		flower.currentFlowerShootSkillSetting.BulletKinds = new[] { kinds[0] };
		GameObject again = null;
		Assert.True(System.Threading.Tasks.Task.Run(() => again = flower.m_MonsterFlowerFightState.cannons[1].ShootBullet(1)).Wait(5000));
		Assert.NotNull(again.GetComponent<MonsterFlowerBulletModel_01>());
		Object.Destroy(again);
		flower.currentFlowerShootSkillSetting.BulletKinds = kinds;

		// The burst lands and, ShootDelay later, its Canon fires a pooled pellet that flies along the Canon's right (up).
		Assert.True(EngineStandIn.RunUntil(() => Object.FindObjectOfType<Bullet>() != null, 40));
		Assert.True(seed.hasFinishMove);
		var pellet = Object.FindObjectOfType<Bullet>();
		float y = pellet.transform.position.y;
		EngineStandIn.RunFrames(5);
		Assert.Equal(y + 0.5f, pellet.transform.position.y, 3);

		// The attack clip ends: after the second stay it hops on to the next point, where a bomb goes off beside it.
		skin.AnimationBind_AttackEnd();
		Assert.True(EngineStandIn.RunUntil(() => At(flower, 5f, 3f), 60));
		Assert.Equal(-1, flower.hasShootSpecialBullet);
		var bomb = Object.Instantiate(BombPrefab(2f), new Vector3(5f, 2f, 0f), Quaternion.identity).GetComponent<Bomb>();
		bomb.Boom();
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == flower.m_MonsterFlowerTumbleState, 40));
		Assert.Equal(1f, flower.Hp);
		Assert.True(flower.mac.anim.GetBool("BeHurt"));

		// StunDuration + 0.5 s later it recovers, rests 1 s and hops on; the next blast takes its last hp.
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == flower.m_StaticState, 100));
		Assert.True(flower.mac.anim.GetBool("Recover"));
		Assert.True(EngineStandIn.RunUntil(() => machine.m_CurrentState == flower.m_MonsterFlowerFightState, 150));
		bomb.transform.position = flower.transform.position;
		bomb.Boom();
		Assert.True(EngineStandIn.RunUntil(() => flower.Hp == 0f, 40));
		Assert.Equal(1, deathMovies);
		Assert.True(flower.mac.anim.GetBool("hasShowDeathMovie"));

		// The death clip removes it, and the seed and burst it lobbed go with it.
		skin.AnimationBind_UseDeath();
		EngineStandIn.RunFrames(2);
		Assert.True(flower == null && seed == null && burst == null);
		Host.NoExceptions();
	}

	[Fact]
	public void BombBesideAnIdleSmallCrabStunsItWithoutHurtAndStillHitsThePlayer()
	{
		Build.CameraRig();
		var player = Build.Player(new Vector2(1f, 1f));
		var bomb = Object.Instantiate(BombPrefab(2f), new Vector3(0f, 1f, 0f), Quaternion.identity).GetComponent<Bomb>();
		var crab = Object.Instantiate(EggPrefab(bomb.gameObject), Vector3.zero, Quaternion.identity).GetComponent<MonsterSmalCrab>();
		EngineStandIn.RunFrames(1);
		bomb.Boom();
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.AnimatorState(bomb.anim) == "death", 40));
		Assert.Same(crab.m_MonsterFlowerTumbleState, crab.m_StateMachine.m_CurrentState);
		Assert.Equal(3f, crab.Hp);
		Assert.True(crab.GetComponent<SpecialAction>().enabled);
		Assert.Equal(2f, player.Hp);
		Host.NoExceptions();
	}

	[Fact]
	public void BurstWithACannonChildSpreadsSubBulletsAndGoesWhileOneWithCanonsFiresPooledPelletsAndStays()
	{
		var seed = EngineStandIn.NewPrefab("Seed");
		seed.AddComponent<MonsterFlowerBulletModel_01>();
		var spread = EngineStandIn.NewPrefab("Spread");
		spread.AddComponent<MonsterFlowerBulletModel_02>().ShootDelay = 0.1f;
		var cannon = Build.Child(spread, "Cannon");
		var left = Build.Child(cannon, "Left");
		left.transform.localPosition = new Vector3(-1f, 0.5f, 0f);
		var right = Build.Child(cannon, "Right");
		right.transform.localPosition = new Vector3(1f, 0.5f, 0f);
		cannon.AddComponent<MonsterFlowerBulletCannonController>().ShootSetting = new[]
		{
			new MonsterFlowerBulletCannonController.ShootBulletSetting { MoveCurve = Arc(), ShootPosition = left.transform, ShootInstance = seed },
			new MonsterFlowerBulletCannonController.ShootBulletSetting { MoveCurve = Arc(), ShootPosition = right.transform, ShootInstance = seed }
		};
		var pellets = EngineStandIn.NewPrefab("Pellets");
		pellets.AddComponent<MonsterFlowerBulletModel_02>().ShootDelay = 0.1f;
		Build.Child(pellets, "Canon").AddComponent<Canon>().bullet = PelletPrefab();

		// Each is lobbed as a flower cannon does it.
		var a = Object.Instantiate(spread, new Vector3(0f, 5f, 0f), Quaternion.identity).GetComponent<MonsterFlowerBulletModel_02>();
		a.InitBullet(Arc(), Vector3.right);
		var b = Object.Instantiate(pellets, new Vector3(0f, -5f, 0f), Quaternion.identity).GetComponent<MonsterFlowerBulletModel_02>();
		b.InitBullet(Arc(), Vector3.right);
		Assert.True(EngineStandIn.RunUntil(() => Object.FindObjectsOfType<MonsterFlowerBulletModel_01>().Length == 2, 40));
		var seeds = Object.FindObjectsOfType<MonsterFlowerBulletModel_01>();
		Assert.Single(seeds, s => s.transform.position.x < a.transform.position.x);
		Assert.NotNull(Object.FindObjectOfType<Bullet>());
		EngineStandIn.RunFrames(16);
		Assert.True(a == null);
		Assert.True(b != null);
		Assert.True(seeds.All(s => s.hasFinishMove));
		Host.NoExceptions();
	}
}
