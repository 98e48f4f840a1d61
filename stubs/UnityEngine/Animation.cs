// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour, plain: keeps its parameters, and a trigger enters a state that ends after stateLength seconds, calling the attached StateMachineBehaviours' OnStateExit; no animation is evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class Animator : Behaviour
    {
        [Serializable]
        private class Parameter
        {
            public string name;
            public AnimatorControllerParameterType type;
            public float value;
        }

        /// <summary>Stand-in only: the state machine behaviours the host attaches; each state left calls them.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Stand-in only: how long, in seconds, every state lasts before it ends.</summary>
        public float stateLength = 1f;

        [SerializeField] private List<Parameter> m_Parameters = new List<Parameter>();

        private string m_CurrentState;
        private float m_StateTime;
        private bool m_InState;

        /// <summary>Stand-in only: the name of the state being played (the trigger that entered it), null when idle.</summary>
        public string currentStateName => m_InState ? m_CurrentState : null;

        private Parameter Find(string name, AnimatorControllerParameterType type, bool create)
        {
            foreach (var p in m_Parameters)
                if (p.name == name) return p;
            if (!create) return null;
            var parameter = new Parameter { name = name, type = type };
            m_Parameters.Add(parameter);
            return parameter;
        }

        public void SetTrigger(string name)
        {
            Find(name, AnimatorControllerParameterType.Trigger, true).value = 1f;
            if (isActiveAndEnabled) ConsumeTrigger(name);
        }

        public void SetInteger(string name, int value) => Find(name, AnimatorControllerParameterType.Int, true).value = value;

        private void ConsumeTrigger(string name)
        {
            var p = Find(name, AnimatorControllerParameterType.Trigger, false);
            if (p == null || p.value == 0f) return;
            p.value = 0f;
            EnterState(name);
        }

        private void EnterState(string stateName)
        {
            if (m_InState) ExitState();
            m_CurrentState = stateName;
            m_StateTime = 0f;
            m_InState = true;
        }

        private void ExitState()
        {
            m_InState = false;
            foreach (var b in behaviours.ToArray())
                if (b != null) b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }

        private void Update()
        {
            foreach (var p in m_Parameters.ToArray())
            {
                if (p.type == AnimatorControllerParameterType.Trigger && p.value != 0f)
                {
                    ConsumeTrigger(p.name);
                    return;
                }
            }

            if (!m_InState) return;
            m_StateTime += Time.deltaTime;
            if (m_StateTime >= stateLength) ExitState();
        }

        private void OnDisable()
        {
            m_InState = false;
            m_StateTime = 0f;
            foreach (var p in m_Parameters)
                if (p.type == AnimatorControllerParameterType.Trigger) p.value = 0f;
        }
    }
}
