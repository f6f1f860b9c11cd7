/*
 * Exercises skill casting end to end: the Dodge skill fired from a persistent UnityEvent call, the
 * base Skill's refusal rules, the priority-driven SkillCaster that Caster holds, and the R-key
 * weapon lunge whose clip event deals damage. Objects are built inactive, given their fields, then
 * activated so their start-up code sees the final values. Time moves only through RunFrames, one
 * frame being a 0.02 s step. Results are read from the log, animator parameters, rigidbody
 * velocity and positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Skills: the Skill framework with the Dodge skill, the auto-caster as Caster drives it, and the R-key weapon.
/// </summary>
public class PlayerSkillTests
{
	public PlayerSkillTests()
	{
		Host.Reset();
		Build.Manager();
	}

	/// <summary>A dash effect as the prefabs hold it: an "anim" child with an animator and a "smoke" particle child.</summary>
	static GameObject DashEffect(GameObject parent, string name)
	{
		var effect = Build.Child(parent, name);
		Build.Child(effect, "anim").AddComponent<Animator>();
		Build.Child(effect, "smoke").AddComponent<ParticleSystem>();
		return effect;
	}

	[Fact]
	public void TheDodgeSkillDashesItsRoleForItsDurationThenCanBeCastAgain()
	{
		var player = Build.Player(Vector2.zero);
		DashEffect(player.gameObject, "dodgeEffect");
		// The role starts inactive so its Awake and OnEnable run only at SetActive(true), after
		// position, colliders and facing are set.
		var roleGo = Host.Inactive("Role");
		roleGo.transform.position = new Vector3(0f, 5f, 0f);
		roleGo.AddComponent<BoxCollider2D>();
		roleGo.AddComponent<Rigidbody2D>();
		var role = roleGo.AddComponent<ActiveObject>();
		// The dash follows this facing: at speed 10 it gives the velocity (10, 0) checked below.
		role.m_Direction = ActiveObject.MoveDirection.Right;
		roleGo.SetActive(true);
		var skillGo = Host.Inactive("Dodge");
		var effect = DashEffect(skillGo, "effect");
		var dodge = skillGo.AddComponent<Dodge>().Set("speed", 10f).Set("preTime", 0.1f).Set("duration", 0.2f)
			.Set("effect", effect).Set("soundDodge", EngineStandIn.NewAudioClip("dodge", 1f));
		skillGo.SetActive(true);
		var button = new UnityEvent();
		// Wires DoCast with the role as a persistent argument, the way an inspector-wired button
		// calls the skill.
		EngineStandIn.AddPersistentListener(button, dodge, "DoCast", role);
		EngineStandIn.RunFrames(1);

		button.Invoke();
		// Read straight after the invoke, before preTime (0.1 s, five frames) has passed, and on
		// the player rather than the role.
		Assert.Equal(1, player.m_StateEffect.dodge);
		Assert.True(EngineStandIn.RunUntil(() => role.m_StateEffect.Dodge == 1, 10));
		Assert.Equal(new Vector2(10f, 0f), role.m_Rigidbody.velocity);
		Assert.True(effect.transform.Find("anim").gameObject.activeSelf);
		Assert.True(effect.transform.Find("smoke").GetComponent<ParticleSystem>().isPlaying);
		// "One shot audio" is the name of the temporary object that AudioSource.PlayClipAtPoint
		// creates for a sound.
		Assert.NotNull(GameObject.Find("One shot audio"));

		Assert.True(EngineStandIn.RunUntil(() => role.m_StateEffect.Dodge == 0, 15));
		Assert.Equal(Vector2.zero, role.m_Rigidbody.velocity);
		// Speed 10 for the 0.2 s duration covers 2 units from x = 0; the range allows about a
		// frame either side.
		Assert.InRange(role.transform.position.x, 1.8f, 2.2f);
		Assert.False(effect.transform.Find("anim").gameObject.activeSelf);

		// A second cast succeeding shows the skill left its casting state when the dash ended.
		button.Invoke();
		Assert.True(EngineStandIn.RunUntil(() => role.m_StateEffect.Dodge == 1, 10));
		Host.NoExceptions();
	}

	[Fact]
	public void ASkillIsRefusedForADeadRoleAndWhileItIsStillCasting()
	{
		var roleGo = new GameObject("Role");
		roleGo.AddComponent<Rigidbody2D>();
		var role = roleGo.AddComponent<ActiveObject>();
		var skill = new GameObject("Skill").AddComponent<Skill>().Set("preTime", 0.1f).Set("duration", 0.1f);
		EngineStandIn.RunFrames(1);

		role.currentActiveState = Base.ActiveState.Death;
		// A dead role is refused; the same skill is accepted once the role is Idle.
		Assert.False(skill.Cast(role));
		role.currentActiveState = Base.ActiveState.Idle;
		Assert.True(skill.Cast(role));
		// While still casting, a second call is refused; 12 frames are 0.24 s, past preTime plus
		// duration (0.2 s), so the next call succeeds.
		Assert.False(skill.Cast(role));
		EngineStandIn.RunFrames(12);
		Assert.True(skill.Cast(role));
		Host.NoExceptions();
	}

	static T Method<T>(object target, string name) where T : Delegate
	{
		// Binds an instance method by name; CreateDelegate throws if the target has no method
		// matching the delegate's signature.
		return (T)Delegate.CreateDelegate(typeof(T), target, name);
	}

	static string[] Casts()
	{
		// Keeps the first seven characters of each log line starting "Skill ", so "Skill C"
		// followed by any text compares as "Skill C".
		return EngineStandIn.Log.Where(l => l.StartsWith("Skill ")).Select(l => l.Substring(0, 7)).ToArray();
	}

	[Fact]
	public void AfterALeftClickCasterCastsTheReadySkillOfHighestPriorityAndARightClickForcesSkillD()
	{
		var caster = new GameObject("Caster").AddComponent<Caster>();
		EngineStandIn.RunFrames(1);
		var skills = caster.Get<SkillCaster>("skillCaster");
		bool ready = true;
		int polls = 0;
		// Three skills of rising priority: A (1) is ready while ready is true, C (3) only on the
		// first poll of its Fixed condition, B (9) never.
		skills.AddSkill(Method<SkillCaster.Skill>(caster, "SkillA"), 0.5f, 1, new ConditionStruct(() => ready, ConditionType.Normal));
		skills.AddSkill(Method<SkillCaster.Skill>(caster, "SkillC"), 0.5f, 3, new ConditionStruct(() => polls++ == 0, ConditionType.Fixed));
		skills.AddSkill(Method<SkillCaster.Skill>(caster, "SkillB"), 0.5f, 9, new ConditionStruct(() => false, ConditionType.Normal));

		EngineStandIn.PressMouse(0);
		EngineStandIn.RunFrames(1);
		EngineStandIn.ReleaseMouse(0);
		EngineStandIn.RunFrames(5);
		// B outranks C but is never ready, so the left click casts C, the highest ready skill.
		Assert.Equal(new[] { "Skill C" }, Casts());
		EngineStandIn.RunFrames(25);
		// C's condition has already returned true once and now returns false, leaving A as the
		// only ready skill.
		Assert.Equal(new[] { "Skill C", "Skill A" }, Casts());

		EngineStandIn.PressMouse(1);
		EngineStandIn.RunFrames(1);
		EngineStandIn.ReleaseMouse(1);
		// The right click casts D straight away; it stays the latest cast for 45 more frames
		// before A follows.
		Assert.Equal("Skill D", Casts().Last());
		EngineStandIn.RunFrames(45);
		Assert.Equal("Skill D", Casts().Last());
		EngineStandIn.RunFrames(10);
		Assert.Equal("Skill A", Casts().Last());
		ready = false;
		int casts = Casts().Length;
		EngineStandIn.RunFrames(100);
		// With A's condition now false, 100 frames (2 s) add exactly one more cast.
		Assert.Equal(casts + 1, Casts().Length);
		// Finish stops the condition polling; each Begin after it polls once a frame.
		skills.Finish();
		int p = polls;
		EngineStandIn.RunFrames(3);
		Assert.Equal(p, polls);
		skills.Begin();
		skills.Begin();
		EngineStandIn.RunFrames(3);
		// Begin called twice still adds one poll per frame: three frames take polls from p to p +
		// 3.
		Assert.Equal(p + 3, polls);
		Host.NoExceptions();
	}

	/// <summary>The weapon child of the player: hit points per facing and the animated blade whose clip event hits.</summary>
	static WeaponAniamtionBind Weapon(PlayerController player)
	{
		var weapon = Host.Inactive("Weapon", player.transform);
		// Offsets and names pair up by index, so HitPoint_Right sits one unit right of the player.
		var offsets = new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
		var names = new[] { "HitPoint_Up", "HitPoint_Down", "HitPoint_Left", "HitPoint_Right" };
		for (int i = 0; i < 4; i++) Build.Child(weapon, names[i]).transform.localPosition = offsets[i];
		var blade = Build.Child(weapon, "Blade");
		blade.AddComponent<Animator>();
		var bind = blade.AddComponent<WeaponAniamtionBind>();
		var use = weapon.AddComponent<UseWeapon>();
		use.AttackRadious = 0.6f;
		use.AttackPoint = 1f;
		use.attackCircleTime = 0.2f;
		use.attackTime = 0.1f;
		// The curve's keys hold at 0.05 and then fall to -0.1 over 0.2 s; the test below sees the
		// player pass x = 0.2 and end back at the origin.
		use.playerFight_01Curve = new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(0.1f, 0.05f), new Keyframe(0.2f, -0.1f));
		weapon.SetActive(true);
		return bind;
	}

	static Base Target(string tag, Vector2 at)
	{
		var go = Host.Inactive(tag);
		go.tag = tag;
		go.transform.position = at;
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		var target = go.AddComponent<Base>();
		go.SetActive(true);
		return target;
	}

	[Fact]
	public void RLungesTheWeaponAndItsClipEventHitsOnlyTheBossInReach()
	{
		var player = Build.Player(Vector2.zero);
		player.m_Direction = PlayerController.MoveDirection.Right;
		var blade = Weapon(player);
		var boss = Target("Boss", new Vector2(1.5f, 0f));
		// The monster stands 0.2 above the boss; with the hit point near x = 1.2 or beyond, both
		// lie within the 0.6 radius, so distance alone does not keep the monster out.
		var monster = Target("Monster", new Vector2(1.5f, 0.2f));
		EngineStandIn.RunFrames(1);

		EngineStandIn.PressKey(KeyCode.R);
		EngineStandIn.RunFrames(1);
		EngineStandIn.ReleaseKey(KeyCode.R);
		Assert.Equal(Base.ActiveState.Attack, player.currentActiveState);
		Assert.Equal(PlayerController.SpecialState.NormalAttack, player.currentSpecialState);
		EngineStandIn.RunFrames(5);
		Assert.True(player.transform.position.x > 0.2f);
		Assert.True(EngineStandIn.RunUntil(() => EngineStandIn.AnimatorState(blade.GetComponent<Animator>()) == "TestFigth_01", 10));

		// Calls the clip event directly once the blade reaches "TestFigth_01", as the animation
		// event would.
		blade.NoramalAttack();
		Assert.Equal(Base.ActiveState.BeAttack, boss.currentActiveState);
		Assert.Equal(Base.ActiveState.Idle, monster.currentActiveState);
		// Within 60 frames the attack ends in SpecialIdle, and by then the lunge has been undone.
		Assert.True(EngineStandIn.RunUntil(() => player.currentSpecialState == PlayerController.SpecialState.SpecialIdle, 60));
		Assert.Equal(Vector2.zero, (Vector2)player.transform.position);
		Host.NoExceptions();
	}
}
