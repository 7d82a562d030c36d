/*
 * Tracks a game session's lifecycle state and its result type, raising a change event with the old
 * and new value when either changes. Awake resets them to Invalid and None; setting the current
 * value again is ignored and raises nothing.
 */
using System;
using DG.Tweening;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Play.UI;
using SolneDex.Bubble.Service;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GaSDK = SolneDex.Analytics.FAUFacade;

namespace SolneDex.Bubble.Play
{
	public class GameState : MonoBehaviour 
    {
        public enum State
        {
            Invalid = 0,
            Initialize,
            Running,
            Paused,
            Leaving,
        }

        public  State           m_state     { get; protected set; }
        /// <summary>
        /// True in both Running and Paused, so a paused game still counts as in play.
        /// </summary>
        public  bool            m_isPlayingState { get { return m_state == State.Paused || m_state == State.Running; } }

        public  Action<State, State>            m_stateChangedEvent;
        public  GameResultType  m_resultType        { get; private set; } 
        public  Action<GameResultType, GameResultType>            m_resultTypeChangedEvent;

		void Awake() 
        {
            m_state = State.Invalid;
            m_resultType = GameResultType.None;
		}

        public bool    m_gameIsLoadedSuccessful         { get; set; }

        public void ChangeState(State s) 
        {
            // Repeated requests for the current state are dropped, so listeners only see real
            // transitions.
            if(m_state == s) return;

            State lastState = m_state;
            // Updated before the event fires, so a listener reading m_state sees the new value.
            m_state = s;

            if(m_stateChangedEvent != null) {
                m_stateChangedEvent(lastState, m_state);
            }
        }

        public void ChangeResultType(GameResultType t)
        {
            if(m_resultType == t) 
                return;

            GameResultType lastResultType = m_resultType;
            m_resultType = t;

            if(m_resultTypeChangedEvent != null)
            {
                m_resultTypeChangedEvent(lastResultType, m_resultType);
            }
        }
	}
}
