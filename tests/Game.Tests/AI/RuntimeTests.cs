/*
 * Builds enemies from schemes, runs them frame by frame, and checks what their brains, sensors and
 * movements leave in variables, states and animators. Machine gives a bare enemy whose state 0
 * enter actions run on its first frame, so the condition, math and state-change tests assert right
 * after building it. Idle and Value supply that enemy's brain and variables. The sensor, mover and
 * menu tests instead enter the forest scene, reuse HunterTests' hunter and state ids, wait before
 * Sees and then step frames so the brain can react.
 */
using System.Linq;
using GARVALIX.Scheme.Actions;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.Conditions;
using GARVALIX.Scheme.Variable;
using UnityEngine;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;
using Op = GARVALIX.Scheme.Conditions.GARVALIX_Operator.Type;
using Of = GARVALIX.Scheme.Variable.GARVALIX_VarType.Of;
using Math = GARVALIX.Scheme.Actions.GARVALIX_ActionMath;

// The rules of the scheme runtime: conditions, actions, states entered and left, sensors losing sight, movements, and
// the menus that freeze the enemies.
public class RuntimeTests : AiTest
{
	// A scheme's own script action: counts its runs.
	public class Probe : GARVALIX_ActionScript
	{
		/// <summary>
		/// Starts at 0 and rises by one per RunScript call, so a test reads 1 when the action ran
		/// once and 0 when its conditions held it back.
		/// </summary>
		public int Runs;

		public override void RunScript()
		{
			Runs++;
		}
	}

	// An enemy with no sensor and movement whose brain only enters its initial state (state 0), where the scheme's
	// actions run; the system states are all it reads of the game.
	static AI Machine(GARVALIX.Scheme.GARVALIX_Scheme scheme)
	{
		// Created before the enemy is built; as a disabled component it gets no Update calls from
		// Unity.
		Host.Add<Welmerio_SystemStates>(Host.Obj("SystemStates")).enabled = false;
		AI ai = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Machine");
			go.AddComponent<Animator>();
			AI a = Host.Add<AI>(go);
			a.AIScheme = scheme;
			return a;
		});
		// One frame lets the brain enter state 0 and run its enter actions, including any state
		// changes they make, before the caller asserts.
		StandIn.Step(1);
		return ai;
	}

	static GARVALIX_BrainHunter Idle()
	{
		// Final state 9 lies beyond the one to three states these schemes name, so none of them is
		// final; -1 is no variable's index.
		return Brain<GARVALIX_BrainHunter>(b => { b.FinalStateId = 9; b.AttackDistanceVariableId = -1; });
	}

	static GARVALIX_Variable Value(Of type, float value)
	{
		// One float fills all three fields, so one data row serves any type: 2.9 gives integer 2
		// by truncation, float 2.9 and bool true; only 0 gives false.
		return new GARVALIX_Variable(type) { ValueInteger = (int)value, ValueFloat = value, ValueBool = value != 0f };
	}

	[Theory]
	[InlineData(Of.Int, 5f, Op.Equal, 5f, false, true)]
	[InlineData(Of.Int, 5f, Op.NotEqual, 5f, false, false)]
	[InlineData(Of.Int, 5f, Op.LessThan, 5f, false, false)]
	[InlineData(Of.Int, 5f, Op.LessThanOrEqual, 5f, false, true)]
	[InlineData(Of.Int, 5f, Op.GreaterThan, 4f, true, true)]
	[InlineData(Of.Float, 2.5f, Op.GreaterThanOrEqual, 2.6f, false, false)]
	[InlineData(Of.Float, 2.5f, Op.LessThan, 2.6f, true, true)]
	[InlineData(Of.Bool, 1f, Op.Equal, 1f, false, true)]
	[InlineData(Of.Bool, 1f, Op.GreaterThan, 0f, false, false)]
	public void AConditionLetsItsActionRunOnlyWhenTheVariableComparesTrue(Of type, float value, Op op, float than, bool withVariable, bool runs)
	{
		// The variable passed here carries only the type; the left side of the comparison is the
		// scheme's variable 0, built from value below, since 5 Equal 5 must run.
		GARVALIX_Condition condition = new GARVALIX_Condition(new GARVALIX_Variable(type), op, 0);
		if (withVariable)
		{
			// In variable mode the right side is the scheme's variable 1, which the scheme below
			// fills with than; for example int 5 GreaterThan variable 4 runs.
			condition.ValueMode = GARVALIX_Operator.Value.Variable;
			condition.ValueVariableId = 1;
		}
		else
		{
			// In constant mode the right side is copied field by field, and scheme variable 1 is
			// set to 0; float 2.5 GreaterThanOrEqual 2.6 fails, and bool 1 passes Equal but is
			// expected not to pass GreaterThan 0.
			GARVALIX_Variable constant = Value(type, than);
			condition.ValueInteger = constant.ValueInteger;
			condition.ValueFloat = constant.ValueFloat;
			condition.ValueBool = constant.ValueBool;
		}
		var scheme = Scheme(Idle(), null, null, new[] { "Start" }, Value(type, value), Value(type, withVariable ? than : 0f));
		// The probe is state 0's only enter action, read back below as OnEnter[0].Actions[0].
		Actions(scheme, true, 0, Action<Probe>(a => a.Conditions = new System.Collections.Generic.List<GARVALIX_Condition> { condition }));
		AI ai = Machine(scheme);
		Assert.Equal(runs ? 1 : 0, ((Probe)ai.OnEnter[0].Actions[0]).Runs);
		NoErrors();
	}

	// A condition built in code compares the variable it is given, not the scheme's first one.
	[Fact]
	public void AConditionBuiltInCodeComparesTheVariableItIsGiven()
	{
		var scheme = Scheme(Idle(), null, null, new[] { "Start" }, Value(Of.Int, 0f), Value(Of.Int, 5f));
		// The Id is set before the condition is built from this variable; variable 0 holds 0, so
		// comparing it instead would leave Runs at 0.
		scheme.Variables[1].Id = 1;
		GARVALIX_Condition condition = new GARVALIX_Condition(scheme.Variables[1], Op.Equal, 5);
		Actions(scheme, true, 0, Action<Probe>(a => a.Conditions = new System.Collections.Generic.List<GARVALIX_Condition> { condition }));
		AI ai = Machine(scheme);
		Assert.Equal(1, ((Probe)ai.OnEnter[0].Actions[0]).Runs);
		NoErrors();
	}

	/// <summary>
	/// Division by a variable holding 0 is expected to leave 0; square of 7 gives 49, square root
	/// of 16 gives 4, exponential of 0 gives 1.
	/// </summary>
	[Theory]
	[InlineData(Math.Operation.Sum, Of.Float, 7f, Math.OperationTarget.Value, 2.5f, 9.5f)]
	[InlineData(Math.Operation.Sum, Of.Int, 7f, Math.OperationTarget.Value, 2.9f, 9f)]
	[InlineData(Math.Operation.Subtraction, Of.Int, 7f, Math.OperationTarget.Variable, 3f, 4f)]
	[InlineData(Math.Operation.Multiplication, Of.Float, 1.5f, Math.OperationTarget.Value, 4f, 6f)]
	[InlineData(Math.Operation.Division, Of.Int, 7f, Math.OperationTarget.Value, 2f, 3f)]
	[InlineData(Math.Operation.Division, Of.Float, 7f, Math.OperationTarget.Value, -2f, 0f)]
	[InlineData(Math.Operation.Division, Of.Int, 7f, Math.OperationTarget.Variable, 0f, 0f)]
	[InlineData(Math.Operation.Square, Of.Int, 7f, Math.OperationTarget.Value, 0f, 49f)]
	[InlineData(Math.Operation.SquareRoot, Of.Float, 16f, Math.OperationTarget.Value, 0f, 4f)]
	[InlineData(Math.Operation.Exponential, Of.Float, 0f, Math.OperationTarget.Value, 0f, 1f)]
	public void AMathActionWorksOnItsVariable(Math.Operation operation, Of type, float a, Math.OperationTarget target, float b, float result)
	{
		// Variable 0 holds a and receives the result; variable 1 holds b, which is also passed as
		// Input, so Value and Variable targets see the same operand: 7 minus variable 3 gives 4.
		var scheme = Scheme(Idle(), null, null, new[] { "Start" }, Value(type, a), Value(type, b));
		Actions(scheme, true, 0, Action<Math>(m =>
		{
			m.Operate = operation;
			m.Target = target;
			// For the int sum, 7 + 2.9 is expected as 9, with the fractional part dropped.
			m.Input = b;
			m.VariableAId = 0;
			m.VariableBId = 1;
			// These give the action the types only; the numbers come from the scheme variables at
			// VariableAId and VariableBId, since 7 + 2.5 must give 9.5.
			m.VariableA = new GARVALIX_Variable(type);
			m.VariableB = new GARVALIX_Variable(type);
		}));
		AI ai = Machine(scheme);
		// Float schemes are read as floats, int ones as integers; four decimal places absorb
		// rounding in results such as the square root.
		Assert.Equal(result, type == Of.Float ? ai.GetFloatVariable(0) : ai.GetIntegerVariable(0), 4);
		NoErrors();
	}

	// Entering A changes to B, entering B changes to C: each state left runs its own leave actions, the state never left
	// does not; C's enter actions set the animator.
	[Fact]
	public void ChangingStateRunsTheLeftStatesLeaveActionsAndTheNewStatesEnterActions()
	{
		// LeftB is an int so it counts leaves: 1 shows B was left exactly once, a second leave
		// would make it 2.
		var scheme = Scheme(Idle(), null, null, new[] { "A", "B", "C" }, Var("LeftA", false), Var("LeftB", 0), Var("LeftC", false));
		Actions(scheme, true, 0, Action<GARVALIX_ActionChangeState>(a => a.StateId = 1));
		Actions(scheme, true, 1, Action<GARVALIX_ActionChangeState>(a => a.StateId = 2));
		Actions(scheme, true, 2, Action<GARVALIX_ActionTriggerAnimator>(a => { a.ParamId = "AttackId"; a.ParamValue = 2; a.Trigger = "Attack"; }));
		// False marks leave actions: A's sets LeftA, B's adds 1 to LeftB, and C's would set LeftC
		// if C were ever left.
		Actions(scheme, false, 0, Action<GARVALIX_ActionSetValue>(a => { a.VariableId = 0; a.ValueBool = true; a.Variable = new GARVALIX_Variable(GARVALIX_VarType.Of.Bool); }));
		Actions(scheme, false, 1, Action<Math>(m => { m.Operate = Math.Operation.Sum; m.Input = 1f; m.VariableAId = 1; m.VariableA = new GARVALIX_Variable(GARVALIX_VarType.Of.Int); }));
		Actions(scheme, false, 2, Action<GARVALIX_ActionSetValue>(a => { a.VariableId = 2; a.ValueBool = true; a.Variable = new GARVALIX_Variable(GARVALIX_VarType.Of.Bool); }));
		AI ai = Machine(scheme);
		Assert.Equal("C", ai.GetCurrentState().Name);
		Assert.True(ai.GetBoolVariable(0));
		Assert.Equal(1, ai.GetIntegerVariable(1));
		Assert.False(ai.GetBoolVariable(2));
		Assert.Equal(2, ai.AIAnimator.GetInteger("AttackId"));
		Assert.True(ai.AIAnimator.GetBool("Attack"));
		NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APresenceSensorLosesThePlayerBehindAWallOrOutOfItsRange(bool wall)
	{
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 10f));
		AI hunter = HunterTests.Hunter(new Vector3(0f, 0f, 20f));
		StandIn.Wait(3.5f);
		Sees(hunter);
		Assert.Equal(HunterTests.Chasing, hunter.Brain.CurrentState);
		if (wall)
		{
			// The wall at z 15 stands midway between the hunter at z 20 and the player at z 10, 6
			// wide and high, so it blocks the line between them; two frames let the sensor check
			// again.
			Wall(new Vector3(0f, 0f, 15f), new Vector3(6f, 6f, 0.5f));
			StandIn.Step(2);
		}
		else
			Leaves(hunter);
		Assert.False(hunter.Sensor.IsTargetInSight());
		// Once lost, behind the wall or out of range alike, the distance reads 100 and the last
		// position stays where the player stood, z 10.
		Assert.Equal(100f, hunter.Sensor.GetTargetDistance());
		Assert.Equal(new Vector3(0f, 0f, 10f), hunter.Sensor.GetLastTargetPosition());
		Assert.Equal(HunterTests.Searching, hunter.Brain.CurrentState);
		NoErrors();
	}

	// The vision sensor's fan of rays, from the "_Sensor" child, writes the sight and the player's place in variables.
	[Fact]
	public void AVisionSensorSeesThePlayerInItsFieldOfViewAndLosesHimOutOfRange()
	{
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 16f));
		GARVALIX_SensorVision vision = ScriptableObject.CreateInstance<GARVALIX_SensorVision>();
		vision.EnemyTag = "Player";
		// ValidLayers is a layer mask: 1 selects only layer 0, Unity's Default layer.
		vision.ValidLayers = 1;
		// Variables 4 and 5 receive the sight flag and the player's position, read back through
		// GetBoolVariable and GetVector3Variable.
		vision.InSightVariableId = 4;
		vision.TargetPosVariableId = 5;
		AI hunter = HunterTests.Hunter(new Vector3(0f, 0f, 10f), vision);
		hunter.transform.Find("_Sensor").localPosition = new Vector3(0f, 0.5f, 0f);
		StandIn.Step(2);
		Assert.True(hunter.GetBoolVariable(4));
		Assert.Equal(Player.transform.position, hunter.GetVector3Variable(5));
		Assert.Equal(HunterTests.Chasing, hunter.Brain.CurrentState);
		// From z 16 to 40 the player ends 30 units from the hunter at z 10, which is expected to
		// be out of the vision's range.
		MovePlayer(new Vector3(0f, 0f, 40f));
		Assert.False(hunter.Sensor.IsTargetInSight());
		Assert.Equal(HunterTests.Searching, hunter.Brain.CurrentState);
		NoErrors();
	}

	// A free mover sets the body's velocity toward the destination, speeding up and slowing down by its variables.
	[Fact]
	public void AFreeMoverCarriesTheHunterToThePlayerUntilHeIsInReach()
	{
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 10f));
		GARVALIX_MoveFree move = ScriptableObject.CreateInstance<GARVALIX_MoveFree>();
		// Ids 6 to 9 name the hunter's variables for maximum and minimum speed, close threshold
		// and deceleration.
		move.MaxSpeedVariableId = 6;
		move.MinSpeedVariableId = 7;
		move.CloseThresholdVariableId = 8;
		move.DecelerationVariableId = 9;
		AI hunter = HunterTests.Hunter(new Vector3(0f, 0f, 20f), null, move);
		StandIn.Wait(3.5f);
		Sees(hunter);
		// At most 500 single frames, stopping as soon as the brain reaches Attacking, so a mover
		// that never arrives fails the assertion rather than looping on.
		for (int i = 0; i < 500 && hunter.Brain.CurrentState != HunterTests.Attacking; i++)
			StandIn.Step(1);
		Assert.Equal(HunterTests.Attacking, hunter.Brain.CurrentState);
		// Starting at z 20 toward the player at z 10, the hunter is expected to stop between 10
		// and 13, in reach but not past him, with the destination still InProgress.
		Assert.InRange(hunter.transform.position.z, 10f, 13f);
		Assert.Equal(GARVALIX_Move.DestinationStatus.InProgress, hunter.Movement.GetDestinationStatus());
		NoErrors();
	}

	// In the pause menu, the inventory, the glyph wheel or a puzzle the enemies' brains and sensors wait, their
	// animators stopped; back in play they go on.
	[Theory]
	[InlineData(Welmerio_SystemStates.GameState.PauseMenu)]
	[InlineData(Welmerio_SystemStates.GameState.Inventory)]
	[InlineData(Welmerio_SystemStates.GameState.Glyphs)]
	[InlineData(Welmerio_SystemStates.GameState.Puzzle)]
	public void MenusFreezeTheEnemies(Welmerio_SystemStates.GameState menu)
	{
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 10f));
		AI hunter = HunterTests.Hunter(new Vector3(0f, 0f, 20f));
		StandIn.Wait(3.5f);
		// The menu state is set before Sees, so the sighting arrives while frozen: the brain stays
		// Patrolling and the animator speed is 0.
		Welmerio_SystemStates.Instance.CurrentState = menu;
		Sees(hunter);
		Assert.Equal(HunterTests.Patrolling, hunter.Brain.CurrentState);
		Assert.Equal(0f, hunter.AIAnimator.speed);
		// After SetPlayingState, two frames are enough for the brain to reach Chasing and for the
		// animator speed to return to 1.
		Welmerio_SystemStates.Instance.SetPlayingState();
		StandIn.Step(2);
		Assert.Equal(HunterTests.Chasing, hunter.Brain.CurrentState);
		Assert.Equal(1f, hunter.AIAnimator.speed);
		NoErrors();
	}
}
