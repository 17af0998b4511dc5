/*
 * Delegate types for a state machine: actions on a transition or a state, and change callbacks
 * that receive the new state first and the previous state second.
 */
namespace zaldaNia.Support{using System;public delegate void TransitionAction(gqbilnobtkag machine,hqnhhqesdh transition);public delegate void StateAction(gqbilnobtkag machine,State state);public delegate void StateTransitionEventHandler(State newState,State lastState);
public delegate void StateChangedHandler(State newState,State lastState);}
