/*
 * Keyed collection of states with one current state. The owner calls Run with a depth, and the
 * machine calls Init on the current state first if it has not initialised. GoToState resets the
 * outgoing state so it initialises again on its next entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateMachine : Dictionary<string, StateMachine.State> {

	private State m_currentState;
	private string m_currentStateKey;
	
	public StateMachine ()
	{
		// Seeds a no-op "none" state so a new machine has a valid target for GoToState.
		this.Add("none", new DefaultState());
	}

	public void Run(int p_depth)
	{
		if(this.Count < 1)
		{
			return;
		}

		// No state is current until GoToState is called, so Run does nothing before then.
		if(m_currentState == null)
		{
			return;
		}

		if(m_currentState.HasInit() == false)
		{
			m_currentState.Init(this);
		}
		
		m_currentState.Run(p_depth);
	}

	public void GoToState(string p_state)
	{
		if(!this.ContainsKey(p_state))
		{
			throw new System.Exception("StateMachine does not contain state " + p_state);
		}
		
		// Reset only clears the init flag, which makes the next Run call Init again.
		if(m_currentState != null)
		{
			m_currentState.Reset();
		}
		
		m_currentState = this[p_state];
		m_currentStateKey = p_state;
	}

	public string GetCurrentState()
	{
		return m_currentStateKey;
	}
	
	public abstract class State
	{

		private StateMachine m_parent;

		protected bool m_hasInit;

		public State()
		{
			m_hasInit = false;
		}

		public bool HasInit()
		{
			return m_hasInit;
		}

		public void Reset()
		{
			m_hasInit = false;
		}

		public StateMachine stateController 
		{
			get 
			{
				return m_parent;
			}
		}

		public virtual void Init(StateMachine p_machine)
		{
			m_parent = p_machine;
			m_hasInit = true;
		}

		public abstract void Run(int p_depth);

		protected virtual void Awake()
		{
			m_hasInit = true;
		}
		
		protected virtual void Start()
		{
			Init(null);
		}

		protected virtual void OnGUI()
		{
			if(m_hasInit)
			{
				Run(1);
			}
		}

		protected virtual void Update()
		{
			if(m_hasInit)
			{
				Run(0);
			}
		}

		protected virtual void OnEnable()
		{
			if(!m_hasInit)
			{
				Init(null);
			}
		}

		protected virtual void OnDisable()
		{
			Reset();
		}

	}

	public sealed class DefaultState : State
	{
		public override void Run (int p_depth){}
	}
}
