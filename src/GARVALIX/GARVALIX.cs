/*
 * Runs one AI-controlled character from a scheme asset. Start turns the scheme into per-object
 * states, variables and per-state enter and leave action lists, then clones and starts the sensor,
 * movement and brain. Each frame, Update waits for a player to exist, freezes the animator during
 * the pause-menu, inventory, glyph and puzzle game states, and otherwise ticks the brain and then
 * the sensor, while FixedUpdate ticks movement. Trigger, animator IK and animator-event callbacks
 * are forwarded to the sensor or brain, and actions read and write the runtime variables through
 * index-based accessors. OnDestroy stops and then destroys the cloned parts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
using GARVALIX.Scheme;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.Variable;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Conditions;
using GARVALIX.Scheme.Actions;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.SceneShots;
 
namespace GARVALIX
{
    /// <summary>
    /// Per-enemy runtime for a GARVALIX_Scheme: builds states, variables and enter/leave actions from
    /// it, makes its own copies of the scheme's sensor, movement and brain, and drives them.
    /// </summary>
    public class GARVALIX : MonoBehaviour
    {
        /// <summary>
        /// Read in Start; when it is null, Start builds nothing and Update returns early, so the
        /// object stays idle.
        /// </summary>
        public GARVALIX_Scheme AIScheme;
        /// <summary>
        /// Clearing it stops Update from ticking the brain and sensor; FixedUpdate does not check
        /// it, so movement keeps running.
        /// </summary>
        [NonSerialized] [HideInInspector] public bool Active = true;
        /// <summary>
        /// Filled lazily in Update from the player singleton; until one exists, Update does nothing
        /// else.
        /// </summary>
        [HideInInspector] public Welmerio_PlayerControl Player;
        /// <summary>
        /// One entry per scheme state, in scheme order, so the same index refers to the same state
        /// here, in OnEnter and OnLeave, and in Brain.CurrentState.
        /// </summary>
        [NonSerialized] [HideInInspector] public List<GARVALIX_State> States;
        /// <summary>
        /// Sensor, brain and movement are per-object clones of the scheme's assets made in Start;
        /// each stays null when the scheme has none.
        /// </summary>
        [NonSerialized] [HideInInspector] public GARVALIX_Sensor Sensor;
        [NonSerialized] [HideInInspector] public GARVALIX_Brain Brain;
        [NonSerialized] [HideInInspector] public GARVALIX_Move Movement;
        [HideInInspector] public GARVALIX_PatrolManager PatrolManager;
        [HideInInspector] public Transform RespawnPoint;
        [HideInInspector] public Welmerio_SceneShot Shot;
 
        /// <summary>
        /// Per-state action containers aligned with States: OnEnter[i] holds the cloned actions
        /// subscribed to state i's enter delegate, OnLeave[i] those for leaving it.
        /// </summary>
        [NonSerialized] [HideInInspector] public List<GARVALIX_SchemeStateActions> OnEnter;
        [NonSerialized] [HideInInspector] public List<GARVALIX_SchemeStateActions> OnLeave;
        /// <summary>
        /// Counts recorded during setup; the enter and leave totals include null action slots.
        /// </summary>
        [SerializeField] private int _totalStates;
        [SerializeField] private int _totalVariables;
        [SerializeField] private int _totalEnterActions;
        [SerializeField] private int _totalLeaveActions;
        /// <summary>
        /// Per-object copies of the scheme's variables, indexed in the scheme's order; every
        /// variable accessor below takes that index.
        /// </summary>
        [SerializeField] private GARVALIX_Variable[] runtimeVariables;
 
        /// <summary>
        /// Cached in Awake and exposed read-only below; Update sets the animator's speed, so an
        /// Animator must be on this object.
        /// </summary>
        protected Animator _aiAnimator;
        protected Transform _aiTransform;
        protected Rigidbody _aiRigidBody;
        protected GameObject _aiGameObject;
 
        public GameObject AIGameObject
        {
            get { return _aiGameObject; }
        }
 
        public Animator AIAnimator
        {
            get { return _aiAnimator; }
        }
 
        public Transform AiTransform
        {
            get { return _aiTransform; }
        }
 
        public Rigidbody AiRigidBody
        {
            get { return _aiRigidBody; }
        }
 
        void Awake()
        {
            _aiGameObject = gameObject;
            _aiAnimator = _aiGameObject.GetComponent<Animator>();
            _aiTransform = _aiGameObject.GetComponent<Transform>();
            _aiRigidBody = _aiGameObject.GetComponent<Rigidbody>();
        }
		
        // Use this for initialization
        void Start()
        {
            // Without a scheme nothing is built, so Brain, Sensor, Movement, States and the
            // variable array all stay null.
            if (AIScheme == null)
                return;
            // _totalStates must be set before setupStates and setupActions, which both loop over
            // it.
            _totalStates = AIScheme.States.Count;
            // States come before actions because setupActions subscribes each action to States[i].
            setupStates();
            setupVariables();
            setupActions();
            // The three parts are cloned and started in sensor, movement, brain order.
            setupBaseSensor();
            setupBaseMovement();
            setupBaseBrain();
        }
 
        void OnEnable()
        {
            // On the first enable Start has not run yet, so Brain is null and this is skipped;
            // only later re-enables reach the brain.
            if (Brain != null)
                Brain.OnEnableGO();
        }
		
        // Update is called once per frame
        void Update()
        {
            // Once a player is found it is kept, and the singleton is not checked again.
            if (Player == null)
            {
                if (Welmerio_PlayerControl.Instance != null)
                {
                    Player = Welmerio_PlayerControl.Instance;
                }
 
                if (Player == null)
                    return;
            }
            if (AIScheme == null || !Active)
                return;
			
            // These four game states pause the AI: the animator is frozen and neither brain nor
            // sensor ticks.
            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Inventory || Welmerio_SystemStates.Instance.CurrentState
                == Welmerio_SystemStates.GameState.Glyphs
                || Welmerio_SystemStates.Instance.CurrentState
                == Welmerio_SystemStates.GameState.Puzzle)
            {
                _aiAnimator.speed = 0;
                return;
            }
            // Undoes the freeze once play resumes; any animator speed below 1 that was set
            // elsewhere is also raised back to 1 here, every frame.
            if (_aiAnimator.speed < 1.0f)
            {
                _aiAnimator.speed = 1.0f;
            }
            // The brain ticks before the sensor each frame, and each is skipped while its own
            // Active flag is off.
            if (Brain != null && Brain.Active)
                Brain.Update();
            if (Sensor != null && Sensor.Active)
                Sensor.Update();
        }
 
        void OnAnimatorIK(int layerIndex)
        {
            if (Brain != null && Brain.Active)
                Brain.OnAnimatorIK(layerIndex);
        }
 
        public void StopVoiceOver()
        {
            if (Brain != null)
                Brain.StopVoiceOver();
        }
		
        /// <summary>
        /// Enter is forwarded even while the sensor is inactive, unlike Stay and Exit, which need
        /// Sensor.Active.
        /// </summary>
        public void CustomOnTriggerEnter(Collider other)
        {
            if (Sensor != null)
                Sensor.OnTriggerEnter(other);
        }
 
        public void CustomOnTriggerStay(Collider other)
        {
            if (Sensor != null && Sensor.Active)
                Sensor.OnTriggerStay(other);
        }
 
        public void CustomOnTriggerExit(Collider other)
        {
            if (Sensor != null && Sensor.Active)
                Sensor.OnTriggerExit(other);
        }
		
        /// <summary>
        /// Returns an array aligned with names: slot n holds a transform named names[n], or null
        /// when none matches. The search covers inactive objects and this transform itself, and
        /// when several share a name the last one found wins. Example: names ("Head", "Hand") over
        /// children Head and two objects named Hand gives [Head, the second Hand].
        /// </summary>
        public Transform[] FindChildTransforms(params string[] names)
        {
            Transform[] chTrans = new Transform[names.Length];
 
            Transform[] ts = AiTransform.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in ts)
            {
                // Up to four names are checked with fixed comparisons; longer lists go to the loop
                // below, which compares every name against each transform.
                if (names.Length <= 4)
                {
                    if (names.Length > 0 && t.name == names[0])
                    {
                        chTrans [0] = t;
                    }
					
                    if (names.Length > 1 && t.name == names[1])
                    {
                        chTrans [1] = t;
                    }
					
                    if (names.Length > 2 && t.name == names[2])
                    {
                        chTrans [2] = t;
                    }
					
                    if (names.Length > 3 && t.name == names[3])
                    {
                        chTrans [3] = t;
                    }
                }
                else
                {
                    int _labelCheckedC = 0;
                    for (int n = 0; n < names.Length; n++)
                    {
                        if (_labelCheckedC < names.Length)
                        {
                            if (t.name == names[n])
                            {
                                chTrans [n] = t;
                                _labelCheckedC++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            return chTrans;
        }
		
        /// <summary>
        /// Only renderers on active objects are returned, since includeInactive is left false.
        /// </summary>
        public Renderer[] FindChildRenderer()
        {
            Renderer[] chRenderer = AiTransform.GetComponentsInChildren<Renderer>();
            return chRenderer;
        }
		
        void FixedUpdate()
        {
            // Only PauseMenu stops movement; the inventory, glyph and puzzle states, which freeze
            // Update, still let movement run.
            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
            {
                return;
            }
            if (Movement != null)
                Movement.Update();
        }
		
        /// <summary>
        /// Forwards an event id string to the brain; does nothing before the brain exists.
        /// </summary>
        void brainAnimatorEvent(string eventId)
        {
            if (Brain != null)
                Brain.OnAnimatorEventReceived(eventId);
        }
		
        void OnDestroy()
        {
            // Every part is stopped before any is destroyed; the parts are clones made with
            // Instantiate in Start, so Destroy removes these copies and not the scheme's assets.
            if (Brain != null)
                Brain.Stop();
            if (Sensor != null)
                Sensor.Stop();
            if (Movement != null)
                Movement.Stop();
            if (Movement != null)
                Destroy(Movement);
            if (Sensor != null)
                Destroy(Sensor);
            if (Brain != null)
                Destroy(Brain);
        }
		
        void setupStates()
        {
            // Builds one runtime state per scheme state, carrying over only its name and its
            // position in the list.
            States = new List<GARVALIX_State>();
            if (AIScheme.States != null && _totalStates > 0)
            {
                for (int i = 0; i < _totalStates; i++)
                {
                    States.Add(new GARVALIX_State(AIScheme.States[i].Name));
                }
            }
        }
 
        void setupBaseBrain()
        {
            if (AIScheme.Brain != null)
            {
				
                // Cloned so that whatever the brain changes at runtime stays on this object and
                // not on the scheme asset.
                Brain = Instantiate(AIScheme.Brain);
				
                // Init gives the brain this component before Start runs it; the sensor and
                // movement below follow the same order.
                Brain.Init(this);
                Brain.Start();
            }
        }
		
        void setupBaseSensor()
        {
            if (AIScheme.Sensor != null)
            {
                Sensor = Instantiate(AIScheme.Sensor);
 
                Sensor.Init(this);
                Sensor.Start();
            }
        }
		
        void setupBaseMovement()
        {
            if (AIScheme.Movement != null)
            {
                Movement = Instantiate(AIScheme.Movement);
                Movement.Init(this);
                Movement.Start();
            }
        }
		
        void setupVariables()
        {
			
            // Each scheme variable is rebuilt as a fresh GARVALIX_Variable with its type, name and
            // int, float and bool values, so runtime updates change these copies only.
            _totalVariables = AIScheme.Variables.Count;
            runtimeVariables = new GARVALIX_Variable[_totalVariables];
			
            for (int i = 0; i < _totalVariables; i++)
            {
                GARVALIX_Variable v = new GARVALIX_Variable(AIScheme.Variables[i].Type);
                v.ValueInteger = AIScheme.Variables[i].ValueInteger;
                v.ValueFloat = AIScheme.Variables[i].ValueFloat;
                v.ValueBool = AIScheme.Variables[i].ValueBool;
                v.Name = AIScheme.Variables[i].Name;
                runtimeVariables [i] = v;
                v = null;
            }
        }
		
        void setupActions()
        {
            if (AIScheme == null)
                return;
            // A scheme may hold fewer enter or leave lists than states; state i gets scheme
            // actions only when i is below these counts and its list is not null.
            int _hasEnterActions = AIScheme.OnEnter.Count;
            int _hasLeaveActions = AIScheme.OnLeave.Count;
			
            OnEnter = new List<GARVALIX_SchemeStateActions>();
            OnLeave = new List<GARVALIX_SchemeStateActions>();
			
            if (_totalStates > 0)
            {
                int _e = 0;
                for (int i = 0; i < _totalStates; i++)
                {
                    _e = 0;
                    // A container is added for every state, even one without scheme actions, so
                    // OnEnter and OnLeave stay index-aligned with States.
                    OnEnter.Add(ScriptableObject.CreateInstance("GARVALIX_SchemeStateActions") as GARVALIX_SchemeStateActions);
                    if (_hasEnterActions > i && AIScheme.OnEnter[i] != null)
                    {
                        // Example: 3 states with 2 enter lists of 1 and 2 actions fill OnEnter[0]
                        // and OnEnter[1], give state 2 a container with no scheme actions, and
                        // make _totalEnterActions 3.
                        _e = AIScheme.OnEnter[i].Actions.Count;
                        _totalEnterActions = _totalEnterActions + _e;
                        OnEnter [i].Actions = new List<GARVALIX_Action>(_e);
                        for (int a = 0; a < _e; a++)
                        {
                            // Each action is cloned; a null slot stays null so action indices
                            // match the scheme's, but it gets no Init and no subscription.
                            OnEnter [i].Actions.Add(AIScheme.OnEnter [i].Actions [a] != null ? Instantiate(AIScheme.OnEnter [i].Actions [a]) : null);
                            if (AIScheme.OnEnter [i].Actions [a] != null)
                            {
                                // The clone gets its own condition list holding the same condition
                                // objects, so adding or removing conditions at runtime leaves the
                                // scheme's list unchanged.
                                if (AIScheme.OnEnter [i].Actions [a].Conditions != null)
                                    OnEnter [i].Actions [a].Conditions = new List<GARVALIX_Condition>(AIScheme.OnEnter [i].Actions [a].Conditions);
                                else
                                    OnEnter [i].Actions [a].Conditions = new List<GARVALIX_Condition>();
                                OnEnter [i].Actions [a].Init(this);
                                // Execute of each action is added to the state's enter delegate in
                                // list order, so entering state i runs them in the order the
                                // scheme lists them.
                                States [i].OnEnterActions += new GARVALIX_State.EnterActionsDelegate(OnEnter [i].Actions [a].Execute);
                            }
                        }
                    }
					
                    _e = 0;
                    // Mirrors the enter block, building the actions run when state i is left.
                    OnLeave.Add(ScriptableObject.CreateInstance("GARVALIX_SchemeStateActions") as GARVALIX_SchemeStateActions);
                    if (_hasLeaveActions > i && AIScheme.OnLeave[i] != null)
                    {
                        _e = AIScheme.OnLeave[i].Actions.Count;
                        _totalLeaveActions = _totalLeaveActions + _e;
                        OnLeave [i].Actions = new List<GARVALIX_Action>(_e);
                        for (int a = 0; a < _e; a++)
                        {
                            OnLeave [i].Actions.Add(AIScheme.OnLeave [i].Actions [a] != null ? Instantiate(AIScheme.OnLeave [i].Actions [a]) : null);
                            if (AIScheme.OnLeave [i].Actions [a] != null)
                            {
                                if (AIScheme.OnLeave [i].Actions [a].Conditions != null)
                                    OnLeave [i].Actions [a].Conditions = new List<GARVALIX_Condition>(AIScheme.OnLeave [i].Actions [a].Conditions);
                                else
                                    OnLeave [i].Actions [a].Conditions = new List<GARVALIX_Condition>();
                                OnLeave [i].Actions [a].Init(this);
                                States [i].OnLeaveActions += new GARVALIX_State.LeaveActionsDelegate(OnLeave [i].Actions [a].Execute);
                            }
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// id is the variable's position in the scheme's variable list.
        /// </summary>
        public GARVALIX_Variable GetVariable(int id)
        {
            return runtimeVariables [id];
        }
		
        /// <summary>
        /// Sets Variable Value.
        /// </summary>
        public void SetVariableValue(int id, GARVALIX_Variable v)
        {
            // Copies only the int, float and bool values of v; the target keeps its own name and
            // type, and v itself is not stored.
            runtimeVariables [id].ValueInteger = v.ValueInteger;
            runtimeVariables [id].ValueFloat = v.ValueFloat;
            runtimeVariables [id].ValueBool = v.ValueBool;
        }
		
        /// <summary>
        /// Each overload passes the value to SetValue on the variable at index id.
        /// </summary>
        public void UpdateVariable(int id, bool v)
        {
            runtimeVariables [id].SetValue(v);
        }
		
        public void UpdateVariable(int id, int v)
        {
            runtimeVariables [id].SetValue(v);
        }
		
        public void UpdateVariable(int id, float v)
        {
            runtimeVariables [id].SetValue(v);
        }
		
        public void UpdateVariable(int id, Vector3 v)
        {
            runtimeVariables [id].SetValue(v);
        }
		
        public int GetIntegerVariable(int id)
        {
            // With no variables at all, these getters return the type's default instead of
            // indexing the empty array.
            if (runtimeVariables.Length < 1)
                return 0;
			
            return runtimeVariables [id].ValueInteger;
        }
		
        public float GetFloatVariable(int id)
        {
            if (runtimeVariables.Length < 1)
                return 0.0f;
			
            return runtimeVariables [id].ValueFloat;
        }
		
        public bool GetBoolVariable(int id)
        {
            if (runtimeVariables.Length < 1)
                return false;
			
            return runtimeVariables [id].ValueBool;
        }
		
        public Vector3 GetVector3Variable(int id)
        {
            if (runtimeVariables.Length < 1)
                return Vector3.zero;
			
            return runtimeVariables [id].ValueVector3;
        }
		
        public GARVALIX_State GetCurrentState()
        {
            // Brain.CurrentState is an index into States; a negative value means no state and
            // gives null. A brain must be present.
            if (Brain.CurrentState > -1)
                return States [Brain.CurrentState];
			
            return null;
        }
    }
}
