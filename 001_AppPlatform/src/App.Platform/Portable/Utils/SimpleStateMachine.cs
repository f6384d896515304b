/*
 * A state machine keyed by state name. Each state may have a transition function that returns the
 * next state, and an enter handler. NextState keeps following transitions until one returns the
 * current state.
 */
using System;
using System.Collections.Concurrent;

namespace App.Platform.Utils
{
	public class SimpleStateMachine
	{
		protected string currentState;
		public string State { get { return currentState; } }

		protected ConcurrentDictionary<string, Func<string>> transitions = new ConcurrentDictionary<string, Func<string>>();
		protected ConcurrentDictionary<string, Action> enterHandlers = new ConcurrentDictionary<string, Action>();

		public SimpleStateMachine(string initialState)
		{
			currentState = initialState;
		}

		public bool NextState()
		{
			Func<string> transition = null;
			if (!transitions.TryGetValue(currentState, out transition))
			{
				return false;
			}

			string newState = null;
			// Example: with A→B and B→B, starting in A moves to B, runs B's enter handler, then
			// stops because B's transition returns B. Transitions that keep changing state keep
			// this loop running.
			while((newState = transition()) != currentState)
			{
				currentState = newState;
				Action handler = null;
				if(enterHandlers.TryGetValue(currentState, out handler))
				{
					handler();
				}
				if(!transitions.TryGetValue(currentState, out transition))
				{
					// Returns false when it reaches a state that has no transition, after that
					// state's enter handler has run.
					return false;
				}
			}
			return true;
		}

		public void AddTransition(string state, Func<string> transition)
		{
			// A second call for the same state replaces its transition.
			transitions[state] = transition;
		}

		public void OnEnter(string state, Action handler)
		{
			enterHandlers[state] = handler;
		}
	}
}
