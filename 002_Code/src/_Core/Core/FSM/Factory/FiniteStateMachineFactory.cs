/*
 * Builds a finite state machine from a behaviour name and attaches it to an entity. Create turns
 * the key into an FsmBehaviour and fills a transition table with the states for that behaviour. It
 * also picks the event the machine starts on. The table and that start event go into a
 * FiniteStateMachineComponent added to the owner. The method returns true only when a component
 * was attached.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace _Core
{
    public class FiniteStateMachineFactory
    {
        public static bool Create(string key, Entity owner, EntityManager allies, EntityManager enemies)
        {
            // Enum.IsDefined matches the exact member name, so a key differing only in letter case
            // returns false here even though the parse below ignores case. An unknown key leaves
            // the owner untouched.
            if (Enum.IsDefined(typeof(FsmBehaviour), key))
            {
                var fsmStateTransitionTable = new FsmStateTransitionTable();

                FsmBehaviour fsmBehaviour = (FsmBehaviour)Enum.Parse(typeof(FsmBehaviour), key, true);
                // Max is the sentinel for no start event, and it stays Max when no case sets it.
                FsmEvent fsmEvent = FsmEvent.Max;
                switch (fsmBehaviour)
                {
                    case FsmBehaviour.MoveTowardsNearestEntity:
                        {
                            fsmEvent = FsmEvent.MoveTowardsNearestEntity;
                            // Each movement behaviour registers a single state under its own
                            // event, which is also the start event. The chasing states are given
                            // the enemies manager.
                            fsmStateTransitionTable.Add(fsmEvent, new MoveTowardsNearestEntityState(enemies));
                            break;
                        }
                    case FsmBehaviour.MoveAccelerateTowardsNearestEntity:
                        {
                            fsmEvent = FsmEvent.MoveAccelerateTowardsNearestEntity;
                            fsmStateTransitionTable.Add(fsmEvent, new MoveAccelerateTowardsNearestEntityState(enemies));
                            break;
                        }
                    case FsmBehaviour.MoveToRandomOnScreenLocation:
                        {
                            fsmEvent = FsmEvent.MoveToRandomOnScreenLocation;
                            fsmStateTransitionTable.Add(fsmEvent, new MoveToRandomOnScreenLocationState(100));
                            break;
                        }
                    case FsmBehaviour.MoveToInterpolateRandomOnScreenLocation:
                        {
                            fsmEvent = FsmEvent.MoveToInterpolateRandomOnScreenLocation;
                            fsmStateTransitionTable.Add(fsmEvent, new MoveToInterpolateRandomOnScreenLocationState(200));
                            break;
                        }
                    case FsmBehaviour.DeadWarEnemy:
                        {
                            // Four events go into the table, and EnemyIdle is the one passed below
                            // as the starting event.
                            fsmEvent = FsmEvent.EnemyIdle;
                            fsmStateTransitionTable.Add(FsmEvent.EnemyIdle, new EnemyIdleState());
                            fsmStateTransitionTable.Add(FsmEvent.EnemyMoveToAttackTarget, new EnemyMoveToAttackTargetState());
                            fsmStateTransitionTable.Add(FsmEvent.EnemyAttackRanged, new EnemyAttackRangedState());
                            fsmStateTransitionTable.Add(FsmEvent.EnemyAttackMelee, new EnemyAttackMeleeState());

                            break;
                        }
                    case FsmBehaviour.DeadWarAlly:
                        {
                            // The ally state receives whatever player reference the map manager
                            // holds when the machine is built.
                            var player = GameBase.ptr.MapManager.PlayerPointer;
                            fsmEvent = FsmEvent.AllyBehaviour;
                            fsmStateTransitionTable.Add(FsmEvent.AllyBehaviour, new AllyBehaviourState(player));
                            break;
                        }
                    default: break;
                }

                // Only a case that set fsmEvent attaches the component. Otherwise the filled table
                // is dropped and false is returned.
                if (fsmEvent != FsmEvent.Max)
                {
                    owner.Add(new FiniteStateMachineComponent(owner, fsmStateTransitionTable, fsmEvent));
                    return true;
                }
            }

            return false;
        }
    }
}
