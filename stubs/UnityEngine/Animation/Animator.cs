// Stand-in for UnityEngine.Animator (Unity engine, not available here): a parameter store and a current state the host sets.
// Nothing is animated: no controller runs, so the host (or a test) says which state each layer is in, and this animator
// answers the state queries, calls the registered StateMachineBehaviours and sends OnAnimatorMove/OnAnimatorIK each frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class LayerState
		{
			public string Name;
			public string Tag;
			public float NormalizedTime;
			public float Length;
			public bool InTransition;
			public string NextName;
			public string NextTag;
		}

		class Registered
		{
			public StateMachineBehaviour Behaviour;
			public int Layer;
		}

		Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		Dictionary<int, bool> m_Triggers = new Dictionary<int, bool>();
		[NonSerialized]
		Dictionary<int, float> m_DampVelocities = new Dictionary<int, float>();
		Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
		List<Registered> m_Behaviours = new List<Registered>();
		Dictionary<HumanBodyBones, Transform> m_Bones = new Dictionary<HumanBodyBones, Transform>();

		public float speed { get; set; } = 1f;

		public bool applyRootMotion { get; set; }

		// ---------- parameters ----------

		// A CRC-32 of the UTF-8 bytes: deterministic, and the same for parameter, state, tag and path names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetFloat(int id, float value)
		{
			m_Floats[id] = value;
			m_DampVelocities.Remove(id);
		}

		// Moves the parameter toward value with a critically damped smoothing that takes about dampTime to settle, one call
		// being one deltaTime step, as Unity's damped SetFloat does.
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(StringToHash(name), value, dampTime, deltaTime);
		}

		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			if (dampTime <= 0f)
			{
				SetFloat(id, value);
				return;
			}
			float velocity;
			m_DampVelocities.TryGetValue(id, out velocity);
			m_Floats[id] = Mathf.SmoothDamp(GetFloat(id), value, ref velocity, dampTime, float.PositiveInfinity, deltaTime);
			m_DampVelocities[id] = velocity;
		}

		public float GetFloat(string name)
		{
			return GetFloat(StringToHash(name));
		}

		public float GetFloat(int id)
		{
			float value;
			return m_Floats.TryGetValue(id, out value) ? value : 0f;
		}

		public void SetInteger(string name, int value)
		{
			SetInteger(StringToHash(name), value);
		}

		public void SetInteger(int id, int value)
		{
			m_Ints[id] = value;
		}

		public int GetInteger(string name)
		{
			return GetInteger(StringToHash(name));
		}

		public int GetInteger(int id)
		{
			int value;
			return m_Ints.TryGetValue(id, out value) ? value : 0;
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			m_Bools[id] = value;
		}

		// For a trigger, whether it is set (as Unity answers GetBool on a trigger parameter).
		public bool GetBool(string name)
		{
			return GetBool(StringToHash(name));
		}

		public bool GetBool(int id)
		{
			bool value;
			if (m_Triggers.TryGetValue(id, out value))
				return value;
			return m_Bools.TryGetValue(id, out value) && value;
		}

		// A trigger stays set until ResetTrigger, or until the host's SetState names it as the trigger its transition
		// consumed (in Unity a transition whose condition it is consumes it).
		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		public void SetTrigger(int id)
		{
			m_Triggers[id] = true;
		}

		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		public void ResetTrigger(int id)
		{
			m_Triggers[id] = false;
		}

		// ---------- layers and states ----------

		// Nothing is blended here, so a layer's weight is not kept.
		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState s;
			if (!m_Layers.TryGetValue(layerIndex, out s) || s.Name == null)
				return new AnimatorStateInfo();
			return Info(layerIndex, s.Name, s.Tag, s.NormalizedTime, s.Length);
		}

		// The state a transition goes to; an empty info when the layer is not in a transition.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			LayerState s;
			if (!m_Layers.TryGetValue(layerIndex, out s) || !s.InTransition || s.NextName == null)
				return new AnimatorStateInfo();
			return Info(layerIndex, s.NextName, s.NextTag, 0f, 0f);
		}

		public bool IsInTransition(int layerIndex)
		{
			LayerState s;
			return m_Layers.TryGetValue(layerIndex, out s) && s.InTransition;
		}

		// stand-in's own: puts a layer in a state, as the controller would. name is the state's path inside the layer
		// ("Locomotion.Idle" for the state Idle of the sub-machine Locomotion); tag its tag (or null). The time then advances
		// by deltaTime * speed / length each frame when length > 0. It ends any transition and consumes consumedTrigger (the
		// trigger of the transition taken). The registered StateMachineBehaviours of the layer get OnStateExit for the old
		// state, OnStateMachineExit / OnStateMachineEnter for the sub-machines left and entered, then OnStateEnter.
		public void SetState(int layer, string name, string tag, float normalizedTime = 0f, float length = 0f, string consumedTrigger = null)
		{
			LayerState s = Layer(layer);
			if (consumedTrigger != null)
				ResetTrigger(consumedTrigger);
			string oldName = s.Name;
			if (oldName != null)
				Notify(layer, b => b.OnStateExit(this, Info(layer, s.Name, s.Tag, s.NormalizedTime, s.Length), layer));
			List<string> oldMachines = Machines(layer, oldName);
			List<string> newMachines = Machines(layer, name);
			s.Name = name;
			s.Tag = tag;
			s.NormalizedTime = normalizedTime;
			s.Length = length;
			s.InTransition = false;
			s.NextName = s.NextTag = null;
			for (int i = oldMachines.Count - 1; i >= 0; i--)
			{
				if (!newMachines.Contains(oldMachines[i]))
				{
					int hash = StringToHash(oldMachines[i]);
					Notify(layer, b => b.OnStateMachineExit(this, hash));
				}
			}
			foreach (string machine in newMachines)
			{
				if (!oldMachines.Contains(machine))
				{
					int hash = StringToHash(machine);
					Notify(layer, b => b.OnStateMachineEnter(this, hash));
				}
			}
			Notify(layer, b => b.OnStateEnter(this, Info(layer, s.Name, s.Tag, s.NormalizedTime, s.Length), layer));
		}

		// stand-in's own: starts (or ends) a transition on a layer, toward the state nextName with the tag nextTag; the
		// current state stays until SetState.
		public void SetTransition(int layer, bool inTransition, string nextName = null, string nextTag = null)
		{
			LayerState s = Layer(layer);
			s.InTransition = inTransition;
			s.NextName = inTransition ? nextName : null;
			s.NextTag = inTransition ? nextTag : null;
		}

		// stand-in's own: registers a StateMachineBehaviour of the controller, for the states of one layer.
		public void AddBehaviour(StateMachineBehaviour behaviour, int layer = 0)
		{
			m_Behaviours.Add(new Registered { Behaviour = behaviour, Layer = layer });
		}

		LayerState Layer(int layer)
		{
			LayerState s;
			if (!m_Layers.TryGetValue(layer, out s))
			{
				s = new LayerState();
				m_Layers[layer] = s;
			}
			return s;
		}

		// The first part of a state's full path ("Base.Locomotion.Idle"): layer 0 is "Base", as the game's controllers name
		// it, the others "Layer N".
		string LayerName(int layer)
		{
			return layer == 0 ? "Base" : "Layer " + layer;
		}

		AnimatorStateInfo Info(int layer, string name, string tag, float normalizedTime, float length)
		{
			int dot = name.LastIndexOf('.');
			string shortName = dot < 0 ? name : name.Substring(dot + 1);
			return new AnimatorStateInfo(StringToHash(LayerName(layer) + "." + name), StringToHash(shortName), StringToHash(tag ?? ""), normalizedTime, length);
		}

		// The full paths of the sub-machines holding a state, outermost first ("Base.Locomotion", "Base.Locomotion.Walk").
		List<string> Machines(int layer, string name)
		{
			List<string> machines = new List<string>();
			if (name == null)
				return machines;
			string[] parts = name.Split('.');
			string path = LayerName(layer);
			for (int i = 0; i < parts.Length - 1; i++)
			{
				path += "." + parts[i];
				machines.Add(path);
			}
			return machines;
		}

		void Notify(int layer, Action<StateMachineBehaviour> call)
		{
			foreach (Registered r in m_Behaviours.ToArray())
			{
				if (r.Layer != layer || r.Behaviour == null)
					continue;
				try
				{
					call(r.Behaviour);
				}
				catch (Exception e)
				{
					Debug.LogException(e, r.Behaviour);
				}
			}
		}

		// ---------- bones and IK ----------

		// The bone the host registered with SetBone, or null (as for an animator without a humanoid avatar).
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			Transform bone;
			return m_Bones.TryGetValue(humanBoneId, out bone) ? bone : null;
		}

		// stand-in's own: registers the transform of a bone, as the avatar maps it.
		public void SetBone(HumanBodyBones humanBoneId, Transform bone)
		{
			m_Bones[humanBoneId] = bone;
		}

		// Nothing is posed here, so the IK goals and the look-at target are not kept.
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
		{
		}

		public void SetIKPositionWeight(AvatarIKGoal goal, float value)
		{
		}

		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
		{
		}

		public void SetIKRotationWeight(AvatarIKGoal goal, float value)
		{
		}

		public void SetLookAtPosition(Vector3 lookAtPosition)
		{
		}

		public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f)
		{
		}

		// ---------- the frame ----------

		// The animation update, after the scripts' Update: state time advances, then OnAnimatorMove and OnAnimatorIK(0) go
		// to the enabled scripts on this GameObject, in Unity's order.
		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime * speed;
			foreach (LayerState s in m_Layers.Values)
			{
				if (s.Name != null && s.Length > 0f)
					s.NormalizedTime += dt / s.Length;
			}
			SendToScripts("OnAnimatorMove", null, false);
			SendToScripts("OnAnimatorIK", 0, true);
		}

		void SendToScripts(string message, object arg, bool withArg)
		{
			foreach (MonoBehaviour c in gameObject.GetComponents<MonoBehaviour>())
			{
				if (c.isActiveAndEnabled && Runtime.HasMethod(c, message))
					Runtime.Message(c, message, arg, withArg);
			}
		}
	}
}
