/*
 * Wraps a finite state machine built from a transition table. It enters the given initial state
 * for the owner at construction and advances the machine with the owner on each update.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
    public class FiniteStateMachineComponent : Component, IUpdateable
    {
        private FiniteStateMachine finiteStateMachine;

        public override String name() { return ComponentCommonNames.fsm; }

        public FiniteStateMachineComponent(Entity _EntityOwner, FsmStateTransitionTable _fsmStateTransitionTable, FsmEvent initState) 
        :base(_EntityOwner)		
		{		
            finiteStateMachine = new FiniteStateMachine(_fsmStateTransitionTable);
			finiteStateMachine.Set(_EntityOwner, initState);
		}

        public void Update(GameTime gameTime)			{ finiteStateMachine.Update(EntityOwner, gameTime);}
		/// <summary>
		/// Every call hands the owner entity to the machine, so the states act on this component's
		/// owner.
		/// </summary>
		public void Set(Object newState)				{ finiteStateMachine.Set(EntityOwner, newState);   }
    }
}
