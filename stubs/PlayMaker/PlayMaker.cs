// Stand-in for PlayMaker (Hutong Games' visual state machines): states, events and transitions, variables, and the
// state-entry and per-frame actions given as delegates by whoever builds the graph (the host, for its prefabs).
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public Fsm Fsm = new Fsm();

	public string FsmName { get { return Fsm.Name; } }
	public FsmVariables FsmVariables { get { return Fsm.Variables; } }
	public string ActiveStateName { get { return Fsm.ActiveState != null ? Fsm.ActiveState.Name : ""; } }

	void Awake() { Fsm.Owner = this; }
	void Start() { Fsm.Start(); }
	void Update() { Fsm.Update(); }
}

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class FsmState
	{
		public string Name;
		// Called with the machine on entering the state, and each frame in it.
		public Action<Fsm> OnEnter, OnUpdate;
		public Dictionary<string, string> Transitions = new Dictionary<string, string>();

		public FsmState(string name) { Name = name; }
		FsmState() { }
	}

	[Serializable]
	public class Fsm
	{
		public string Name = "FSM";
		public string StartState;
		public FsmState[] States = new FsmState[0];
		// Events that lead to a state from any state.
		public Dictionary<string, string> GlobalTransitions = new Dictionary<string, string>();
		public FsmVariables Variables = new FsmVariables();
		[NonSerialized] public PlayMakerFSM Owner;
		[NonSerialized] public FsmState ActiveState;
		[NonSerialized] public float StateTime;

		public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }

		public FsmState GetState(string name) { return Array.Find(States, s => s.Name == name); }

		internal void Start()
		{
			if (ActiveState == null && StartState != null) GoTo(GetState(StartState));
		}

		internal void Update()
		{
			StateTime += Time.deltaTime;
			if (ActiveState != null && ActiveState.OnUpdate != null) ActiveState.OnUpdate(this);
		}

		public void Event(string name)
		{
			string target;
			if (ActiveState != null && ActiveState.Transitions.TryGetValue(name, out target)) GoTo(GetState(target));
			else if (GlobalTransitions.TryGetValue(name, out target)) GoTo(GetState(target));
		}

		void GoTo(FsmState state)
		{
			if (state == null) return;
			// Only OnEnter runs on a state change. This stub has no exit step, unlike PlayMaker,
			// whose actions get OnExit when their state is left.
			ActiveState = state;
			StateTime = 0;
			if (state.OnEnter != null) state.OnEnter(this);
		}

		public FsmBool GetFsmBool(string name) { return Variables.GetFsmBool(name); }
		public FsmInt GetFsmInt(string name) { return Variables.GetFsmInt(name); }
		public FsmFloat GetFsmFloat(string name) { return Variables.GetFsmFloat(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Variables.GetFsmGameObject(name); }
		public FsmString GetFsmString(string name) { return Variables.GetFsmString(name); }
	}

	[Serializable]
	public class FsmVariables
	{
		public List<NamedVariable> Variables = new List<NamedVariable>();

		T Get<T>(string name) where T : NamedVariable, new()
		{
			T v = Variables.Find(x => x.Name == name) as T;
			if (v == null) { v = new T { Name = name }; Variables.Add(v); }
			return v;
		}
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
	}

	[Serializable] public class NamedVariable { public string Name; }
	[Serializable] public class FsmBool : NamedVariable { public bool Value; }
	[Serializable] public class FsmInt : NamedVariable { public int Value; }
	[Serializable] public class FsmFloat : NamedVariable { public float Value; }
	[Serializable] public class FsmGameObject : NamedVariable { public GameObject Value; }
	[Serializable] public class FsmString : NamedVariable { public string Value; }
}
