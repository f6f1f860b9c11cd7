/*
 * Tests the level pieces that block or turn attacks: breakable walls, the gate, the secret
 * chamber's masks, the reflect bar, the redirector, the Reflect skill's shields and the laser
 * mirror. Each test builds its objects inactive, fills their fields by name through Set, and only
 * then activates them, so their start-up code sees the finished setup. Time moves only as frames
 * are run, and animator states are entered by hand so that their state behaviours fire in a chosen
 * order. Every test ends by checking, through Host.NoExceptions, that nothing threw along the way.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Walls and gates; reflectors, the redirector, the Reflect skill's shields and the laser mirror.</summary>
public class WallAndLaserTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so Host.Reset runs before every test; only the
	/// tests that need the manager build it themselves.
	/// </summary>
	public WallAndLaserTests() { Host.Reset(); }

	/// <summary>An InjureModule child whose one HP band [min, max) percent calls method on target, as set in the inspector.</summary>
	static void Injure(GameObject owner, int min, int max, UnityEngine.Object target, string method)
	{
		// HpEvtStruct is nested and not public, so the band is created by reflection and its
		// fields are filled by name.
		var type = typeof(InjureModule).GetNestedType("HpEvtStruct", System.Reflection.BindingFlags.NonPublic);
		object band = Activator.CreateInstance(type);
		var evt = new UnityEvent();
		EngineStandIn.AddPersistentListener(evt, target, method);
		band.Set("minPercent", min).Set("maxPercent", max).Set("evt", evt);
		// Array.CreateInstance gives an array of the nested element type itself, which the hpEvts
		// field needs; an object[] would not fit it.
		var bands = Array.CreateInstance(type, 1);
		bands.SetValue(band, 0);
		// The module sits on an inactive child and is activated only once hpEvts is set.
		var injure = Host.Inactive("Injure", owner.transform);
		injure.AddComponent<InjureModule>().Set("hpEvts", bands);
		injure.SetActive(true);
	}

	/// <summary>A bullet as its prefab is: tagged Bullet, a trigger box on a kinematic body, flying along its right.</summary>
	static Bullet Bullet(Vector2 position, float angle)
	{
		// A new prefab is made on each call and registered under the name Bullet; PrefabPool then
		// places an instance at the given angle.
		var prefab = EngineStandIn.NewPrefab("Bullet");
		prefab.tag = "Bullet";
		prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		prefab.GetComponent<BoxCollider2D>().isTrigger = true;
		// A kinematic body lets the trigger box report contacts while physics never pushes the
		// bullet.
		prefab.AddComponent<Rigidbody2D>().isKinematic = true;
		prefab.AddComponent<Bullet>().speed = 5f;
		EngineStandIn.RegisterResource("Bullet", prefab);
		return PrefabPool.Create(prefab, position, Quaternion.Euler(0f, 0f, angle)).GetComponent<Bullet>();
	}

	/// <summary>
	/// The box is returned inactive, so callers can add components before they call SetActive.
	/// </summary>
	static GameObject Box(string name, Vector2 position, bool trigger, Transform parent = null)
	{
		var go = Host.Inactive(name, parent);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().isTrigger = trigger;
		return go;
	}

	[Fact]
	public void ABombBreaksTheWallAndReliveRebuildsIt()
	{
		Build.Manager();
		Build.CameraRig();
		var go = Box("Wall", new Vector2(1.5f, 0f), false);
		var wall = go.AddComponent<Wall>();
		wall.anim = go.AddComponent<Animator>();
		wall.BoomEffect = EngineStandIn.NewPrefab("Boom");
		// With hp and fullHp both 1, the bomb's damage brings the wall to 0 percent, which falls
		// inside the [0, 1) band that calls Death.
		wall.Set("hp", 1f).Set("fullHp", 1f);
		Injure(go, 0, 1, wall, "Death");
		int broken = 0;
		wall.deathEvt.AddListener(() => broken++);
		go.SetActive(true);
		var bomb = Host.Inactive("Bomb").AddComponent<Bomb>();
		bomb.anim = bomb.gameObject.AddComponent<Animator>();
		bomb.gameObject.SetActive(true);
		// One frame lets the wall and the bomb finish starting before the blast.
		EngineStandIn.RunFrames(1);

		bomb.Explode();
		// The tuple checks three things at once: the death event fired exactly once, the collider
		// is off, and the state is Death.
		Assert.Equal((1, false, Base.ActiveState.Death), (broken, wall.m_Collider.enabled, wall.currentActiveState));
		Assert.True(wall.anim.GetBool(ConstValues.MechanismAnimationName.BREAK_TRIGGER));
		wall.UseEffect();
		// Instantiating the Boom prefab names the copy "Boom(Clone)", and the copy must sit where
		// the wall stands.
		Assert.Equal(go.transform.position, GameObject.Find("Boom(Clone)").transform.position);

		// Relive must restore hp to fullHp, turn the collider back on and return to Idle.
		wall.Relive();
		Assert.Equal((1f, true, Base.ActiveState.Idle), (wall.Hp, wall.m_Collider.enabled, wall.currentActiveState));
		Assert.True(wall.anim.GetBool(ConstValues.MechanismAnimationName.RETRIEVE_TRIGGER));
		Host.NoExceptions();
	}

	[Fact]
	public void WallControlLosesItsInjureNumberFromWhatRunsIntoItAndBreaksAtZero()
	{
		var go = Box("Partition", new Vector2(1f, 0f), false);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		var wall = go.AddComponent<WallControl>();
		// InjureNumber equals the wall's hp of 2, so a single impact brings it to zero.
		wall.InjureNumber = 2f;
		wall.Set("hp", 2f);
		go.SetActive(true);
		var boulder = Box("Boulder", Vector2.zero, false);
		boulder.AddComponent<Rigidbody2D>().velocity = new Vector2(3f, 0f);
		boulder.AddComponent<Mechanism>();
		boulder.SetActive(true);

		EngineStandIn.RunFrames(30);
		// Unity's == reports a destroyed object as null, so both parts of this check hold once the
		// wall has broken.
		Assert.True(wall.Hp == 0f && wall == null);
		Host.NoExceptions();
	}

	[Fact]
	public void GateOpensEachWayItsViewAnimatesAndItsLaserDoorStatesPlayItsSounds()
	{
		Build.Manager();
		var go = Box("Gate", Vector2.zero, false);
		var gate = go.AddComponent<Gate>();
		var door = Host.Inactive("Door", go.transform);
		gate.anim = door.AddComponent<Animator>();
		var leaf = Build.Child(go, "Leaf").AddComponent<Animator>();
		gate.anims = new[] { leaf };
		gate.keyAnim = Build.Child(go, "Lock").AddComponent<SkeletonAnimation>();
		var audio = Build.Child(go, "Audio").AddComponent<GateAudioUnit>();
		AudioClip idle = EngineStandIn.NewAudioClip("idle", 9f), open = EngineStandIn.NewAudioClip("open", 9f), close = EngineStandIn.NewAudioClip("close", 9f);
		audio.Set("clipIdle", idle).Set("clipOpen", open).Set("clipClose", close);
		// The door animator starts in idle, and each state carries its behaviour, so entering a
		// state switches the audio unit's clip.
		EngineStandIn.SetDefaultState(gate.anim, "idle");
		EngineStandIn.AttachStateBehaviour(gate.anim, "idle", new laserAnimIdle());
		EngineStandIn.AttachStateBehaviour(gate.anim, "doorOpen", new LaserAnimDoorOpen());
		EngineStandIn.AttachStateBehaviour(gate.anim, "doorClose", new LaserAnimDoorClose());
		var src = audio.GetComponent<AudioSource>();
		var byKey = new UnityEvent();
		// The persistent listener calls Open with the string "key", the same way an event wired in
		// the inspector would.
		EngineStandIn.AddPersistentListener(byKey, gate, "Open", "key");
		go.SetActive(true);
		EngineStandIn.RunFrames(1);
		Assert.True(door.activeSelf);
		Assert.NotEqual("doorOpen", EngineStandIn.AnimatorState(leaf));   // a closed gate's leaf is not shown open
		Assert.True(src.clip == idle && src.loop && src.isPlaying);

		gate.StartUp();
		Assert.True(gate.isOpen && gate.anim.GetBool("isOpen") && leaf.GetBool("isOpen"));
		// Entering doorOpen by hand runs LaserAnimDoorOpen, which replaces the looping idle clip
		// with the one-shot open clip.
		EngineStandIn.SetAnimatorState(gate.anim, "doorOpen");
		Assert.True(src.clip == open && !src.loop && src.isPlaying);
		gate.Retrieve();
		Assert.False(gate.isOpen || gate.anim.GetBool("isOpen") || leaf.GetBool("isOpen"));
		EngineStandIn.SetAnimatorState(gate.anim, "doorClose");
		Assert.True(src.clip == close && src.isPlaying);

		int ends = 0;
		gate.keyAnim.state.End += (state, track) => ends++;
		byKey.Invoke();
		Assert.Equal("insert", gate.keyAnim.AnimationName);
		Assert.True(gate.isOpen && gate.anim.GetBool("isOpen"));
		EngineStandIn.RunFrames(2);
		Assert.Equal(2, ends);
		// OpenKey on a gate that is already open adds no new end event: the name stays "insert"
		// and the count stays 2.
		gate.OpenKey();
		EngineStandIn.RunFrames(2);
		Assert.Equal(("insert", 2), (gate.keyAnim.AnimationName, ends));

		gate.Relive();
		Assert.False(gate.isOpen || leaf.GetBool("isOpen"));
		gate.Open("code");
		Assert.True(gate.anim.GetBool("isOpen") && leaf.GetBool("isOpen"));
		// The open state is saved under "init", and the live state is then forced closed, so
		// Relive has to bring back the saved open gate with its leaf in doorOpen.
		gate.CreateMem("init");
		gate.Close();
		EngineStandIn.SetAnimatorState(leaf, "doorClose");
		gate.anim.SetBool("isOpen", false);
		gate.Relive();
		EngineStandIn.RunFrames(1);
		Assert.True(gate.isOpen && leaf.GetBool("isOpen") && gate.anim.GetBool("isOpen"));
		Assert.Equal("doorOpen", EngineStandIn.AnimatorState(leaf));
		Host.NoExceptions();
	}

	[Fact]
	public void SecretChamberFadesItsMasksOutAndBackAndReliveCoversItAtOnce()
	{
		var go = Host.Inactive("Chamber");
		var masks = new[] { Build.Child(go, "M1").AddComponent<SpriteRenderer>(), Build.Child(go, "M2").AddComponent<SpriteRenderer>() };
		var chamber = go.AddComponent<SecretChamber>().Set("masks", masks).Set("time", 0.5f);
		go.SetActive(true);

		chamber.Emerge();
		// Thirteen frames are about half of the 0.5 s fade, so the first mask's alpha lies near
		// 0.5; after 26 frames the fade is complete.
		EngineStandIn.RunFrames(13);
		Assert.InRange(masks[0].color.a, 0.4f, 0.6f);
		EngineStandIn.RunFrames(13);
		Assert.Equal((0f, 0f), (masks[0].color.a, masks[1].color.a));
		chamber.Vanish();
		EngineStandIn.RunFrames(26);
		Assert.Equal(1f, masks[1].color.a);
		chamber.Emerge();
		EngineStandIn.RunFrames(26);
		// Relive sets both masks opaque at once, even though the Emerge fade ran before it.
		chamber.Relive();
		Assert.Equal((1f, 1f), (masks[0].color.a, masks[1].color.a));
		Host.NoExceptions();
	}

	[Fact]
	public void ReflectBarTurnsABulletBackWithItsDingAndHitAnimation()
	{
		var go = Box("ReflectBar", new Vector2(2f, 0f), true);
		go.AddComponent<ReflectBar>();
		var ding = EngineStandIn.NewAudioClip("ding", 9f);
		go.AddComponent<ReflectBarAudioUnit>().Set("clipDing", ding);
		var spine = go.AddComponent<SkeletonAnimation>();
		go.AddComponent<ReflectBarAnimUnitSpine>().Set("anim", spine);
		go.SetActive(true);
		// The bullet starts at the origin heading along +x at speed 5, toward the bar at x 2.
		var bullet = Bullet(Vector2.zero, 0f);

		Assert.True(EngineStandIn.RunUntil(() => go.GetComponent<AudioSource>().isPlaying, 50));
		Assert.True(go.GetComponent<AudioSource>().clip == ding);
		// After the reflection its heading is 180 degrees, so it flies back toward −x.
		Assert.Equal(180f, bullet.transform.eulerAngles.z, 3);
		Assert.Equal("start", spine.AnimationName);
		float x = bullet.transform.position.x;
		EngineStandIn.RunFrames(10);
		// At speed 5, ten frames carry it exactly one unit back, which means a frame here lasts
		// 0.02 s.
		Assert.Equal(x - 1f, bullet.transform.position.x, 2);
		Assert.Equal("idle", spine.AnimationName);
		Host.NoExceptions();
	}

	[Fact]
	public void RedirectorCatchesABulletFiresItAgainFromItsMuzzleAndRestoresWhatItHeld()
	{
		Build.Manager();
		var go = Box("Redirector", new Vector2(2f, 0f), true);
		var redirector = go.AddComponent<Redirector>();
		redirector.anim = Build.Child(go, "Body").AddComponent<Animator>();
		redirector.shootDir = Redirector.direction.Up;
		var dirType = typeof(Redirector).GetNestedType("DirPos", System.Reflection.BindingFlags.NonPublic);
		var dirpos = Array.CreateInstance(dirType, 2);
		var muzzles = new Transform[2];
		// Each muzzle pairs a direction with a placed, rotated transform: Up sits above the body
		// at 90 degrees, RightDown sits down and to the right at −45 degrees.
		foreach (var (i, dir, at, angle) in new[] { (0, Redirector.direction.Up, new Vector2(2f, 1f), 90f), (1, Redirector.direction.RightDown, new Vector2(3f, -1f), -45f) })
		{
			muzzles[i] = Build.Child(go, "Muzzle" + dir).transform;
			muzzles[i].position = at;
			muzzles[i].rotation = Quaternion.Euler(0f, 0f, angle);
			// DirPos is nested and not public, so each entry is built by reflection.
			dirpos.SetValue(Activator.CreateInstance(dirType).Set("dir", dir).Set("pos", muzzles[i]), i);
		}
		redirector.Set("dirpos", dirpos);
		var audio = Build.Child(go, "Audio").AddComponent<RedirectorAudioUnit>();
		AudioClip rolling = EngineStandIn.NewAudioClip("rolling", 9f), shoot = EngineStandIn.NewAudioClip("shoot", 9f);
		audio.Set("clipRolling", rolling).Set("clipShoot", shoot);
		EngineStandIn.AttachStateBehaviour(redirector.anim, "release", new ItemReflectAnimRelease());
		go.SetActive(true);
		var bullet = Bullet(Vector2.zero, 0f);

		// The bullet the redirector catches is switched off rather than destroyed; the same object
		// comes back when it is released.
		Assert.True(EngineStandIn.RunUntil(() => !bullet.gameObject.activeSelf, 60));
		Assert.True(redirector.anim.GetBool(ConstValues.MechanismAnimationName.ROLLING_TRIGGER));
		Assert.True(audio.GetComponent<AudioSource>().clip == rolling);
		// The save under "jit" is taken while the redirector holds a bullet and faces Up.
		redirector.CreateMem("jit");
		// The string "downright" selects RightDown, and its integer value goes into the DIRECTION
		// parameter.
		redirector.ChangeShootDir("downright");
		Assert.Equal((int)Redirector.direction.RightDown, redirector.anim.GetInteger(ConstValues.MechanismAnimationName.DIRECTION));

		// Passing through release and then on to idle runs ItemReflectAnimRelease, which fires the
		// held bullet from the RightDown muzzle.
		EngineStandIn.SetAnimatorState(redirector.anim, "release");
		EngineStandIn.SetAnimatorState(redirector.anim, "idle");
		Assert.True(bullet.gameObject.activeSelf);
		Assert.Equal(muzzles[1].position, bullet.transform.position);
		Assert.True(audio.GetComponent<AudioSource>().clip == shoot);
		EngineStandIn.RunFrames(5);
		// After five frames at −45 degrees the bullet has moved down and to the right of the
		// muzzle at (3, −1).
		Assert.True(bullet.transform.position.x > 3.3f && bullet.transform.position.y < -1.3f, bullet.transform.position.ToString());

		// Relive sets the direction back to Up and leaves nothing held, so the Release that
		// follows adds no bullet.
		redirector.Relive();
		Assert.Equal(Redirector.direction.Up, redirector.shootDir);
		redirector.Release();
		Assert.Single(GameObject.FindGameObjectsWithTag("Bullet"));
		// Restoring "jit" brings back a held bullet, so this Release fires a second one from the
		// Up muzzle.
		redirector.RestoreMem("jit");
		redirector.Release();
		var bullets = GameObject.FindGameObjectsWithTag("Bullet");
		Assert.Equal(2, bullets.Length);
		Assert.Contains(bullets, b => b.transform.position == muzzles[0].position);
		Host.NoExceptions();
	}

	[Fact]
	public void AReflectCastRaisesTheShieldTheCasterFacesAndAHitOnItPlaysTheHitSound()
	{
		Build.Manager();
		Build.Player(new Vector2(0f, -6f));
		var hero = Host.Inactive("Hero").AddComponent<ActiveObject>();
		hero.gameObject.SetActive(true);
		// Because the hero faces Right, the cast raises only the right-hand shield.
		hero.m_Direction = ActiveObject.MoveDirection.Right;
		var go = Host.Inactive("Reflect", hero.transform);
		var reflect = go.AddComponent<Reflect>();
		var shields = new System.Collections.Generic.Dictionary<string, Animator>();
		foreach (var (side, at) in new[] { ("Up", Vector2.up), ("Right", Vector2.right), ("Down", Vector2.down), ("Left", Vector2.left) })
		{
			shields[side] = Build.Child(go, side).AddComponent<Animator>();
			shields[side].transform.position = at;
			var guard = Build.Child(shields[side].gameObject, "Guard");
			guard.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
			guard.AddComponent<AntiBullet>();
			reflect.Set("shield" + side, shields[side]);
		}
		AudioClip cast = EngineStandIn.NewAudioClip("cast", 9f), hit = EngineStandIn.NewAudioClip("hit", 9f);
		reflect.Set("soundCast", cast).Set("soundHit", hit).Set("preTime", 0.1f).Set("duration", 0.5f);
		go.SetActive(true);
		EngineStandIn.RunFrames(1);
		Assert.DoesNotContain(shields.Values, a => a.gameObject.activeSelf);
		var src = go.GetComponent<AudioSource>();

		reflect.DoCast(hero);
		Assert.True(shields["Right"].gameObject.activeSelf && !shields["Down"].gameObject.activeSelf);
		Assert.True(src.clip == cast && src.isPlaying);
		// Fired from (3, 0) at 180 degrees, the bullet flies left into the right shield's guard at
		// (1, 0).
		Bullet(new Vector2(3f, 0f), 180f);
		Assert.True(EngineStandIn.RunUntil(() => src.clip == hit, 40));
		Assert.True(src.isPlaying);
		// While the shield is up, Cast returns false; once the 0.5 s duration has passed and the
		// shield drops, Cast succeeds again.
		Assert.False(reflect.Cast(hero));
		Assert.True(EngineStandIn.RunUntil(() => !shields["Right"].gameObject.activeSelf, 100));
		Assert.True(reflect.Cast(hero));
		Host.NoExceptions();
	}

	[Fact]
	public void TheLaserMirrorDrawsAReflectedBeamWhileABossLaserTouchesIt()
	{
		var mirror = Box("LaserReflect", new Vector2(0.5f, 0f), true);
		mirror.layer = LayerMask.NameToLayer(ConstValues.LayerName.LaserReflect);
		mirror.AddComponent<LaserReflect>();
		mirror.SetActive(true);
		// Placed at (−5, 5), the 10.5-wide laser lies clear of the mirror, so no reflected line is
		// drawn.
		var laser = Box("BossLaser", new Vector2(-5f, 5f), true);
		laser.tag = "BossLaser";
		laser.GetComponent<BoxCollider2D>().size = new Vector2(10.5f, 0.5f);
		laser.AddComponent<Rigidbody2D>().isKinematic = true;
		var material = EngineStandIn.NewMaterial("laser");
		laser.AddComponent<LineRenderer>().material = material;
		laser.SetActive(true);
		EngineStandIn.RunFrames(1);
		var line = mirror.GetComponent<LineRenderer>();
		Assert.False(line.enabled);

		// Centred at x −5, the laser now spans x −10.25 to 0.25 and overlaps the mirror's box,
		// which covers x 0 to 1.
		laser.transform.position = new Vector2(-5f, 0f);
		EngineStandIn.RunFrames(2);
		Assert.True(line.enabled);
		Assert.Same(material, line.material);
		Assert.Equal((new Vector3(0f, 0f, -5f), new Vector3(30f, 0f, -5f)), (line.GetPosition(0), line.GetPosition(1)));
		laser.transform.position = new Vector2(-5f, 5f);
		EngineStandIn.RunFrames(1);
		Assert.False(line.enabled);
		// When the contact ends, the line is disabled and its end point is reset to the
		// ConstVector value.
		Assert.Equal(ConstValues.ConstVectorValue.ConstVectorValue_Vector2, (Vector2)line.GetPosition(1));
		laser.transform.position = new Vector2(0.5f, -5f);    // turned to point up, it meets the mirror from below
		laser.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		EngineStandIn.RunFrames(2);
		// A beam coming from below gives a start point on the mirror's lower edge, at y −0.5.
		Assert.True(line.GetPosition(0) == new Vector3(0.5f, -0.5f, -5f));
		Host.NoExceptions();
	}

	[Fact]
	public void TheReflectItemsDeathStateKillsItsItemBox()
	{
		Build.Manager();
		Build.Player(new Vector2(0f, -6f));
		var go = Box("ReflectItem", Vector2.zero, false);
		go.AddComponent<Rigidbody2D>();
		var box = go.AddComponent<ItemBox>();
		box.Set("hp", 1f).Set("fullHp", 1f);
		box.anim = Build.Child(go, "Body").AddComponent<Animator>();
		box.anim.gameObject.AddComponent<SpriteRenderer>();
		// Entering the death state runs ItemReflectAnimDeath, which must kill the item box.
		EngineStandIn.AttachStateBehaviour(box.anim, "death", new ItemReflectAnimDeath());
		go.SetActive(true);
		// Two frames let the box and its animator finish starting before the death state is
		// forced.
		EngineStandIn.RunFrames(2);

		EngineStandIn.SetAnimatorState(box.anim, "death");
		Assert.Equal(Base.ActiveState.Death, box.currentActiveState);
		Assert.False(box.m_Collider.enabled);
		Assert.True(box.anim.GetBool(ConstValues.MechanismAnimationName.IS_DEATH));
		Host.NoExceptions();
	}
}
