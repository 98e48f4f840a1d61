// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour, plain: keeps its parameters, and a trigger or Play enters a state that ends after stateLength seconds, calling the attached StateMachineBehaviours; no animation is evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal int m_Path;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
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

        /// <summary>Stand-in only: the state machine behaviours the host attaches; each state entered and left calls them.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Stand-in only: how long, in seconds at speed 1, every state lasts before it ends.</summary>
        public float stateLength = 1f;

        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private List<Parameter> m_Parameters = new List<Parameter>();

        private string m_CurrentState;
        private float m_StateTime;
        private bool m_InState;

        /// <summary>Stand-in only: the name of the state being played (the trigger or state that entered it), null when idle.</summary>
        public string currentStateName => m_InState ? m_CurrentState : null;

        public static int StringToHash(string name) => name == null ? 0 : StableHash(name);

        private static int StableHash(string s)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in s) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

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
            EnterState(name, 0f);
        }

        private AnimatorStateInfo CurrentStateInfo()
        {
            if (!m_InState) return new AnimatorStateInfo { m_Speed = m_Speed };
            return new AnimatorStateInfo
            {
                m_Name = StringToHash(m_CurrentState),
                m_Path = StringToHash("Base Layer." + m_CurrentState),
                m_NormalizedTime = stateLength > 0f ? m_StateTime / stateLength : 1f,
                m_Length = stateLength,
                m_Speed = m_Speed
            };
        }

        private void EnterState(string stateName, float startTime)
        {
            if (m_InState) ExitState();
            m_CurrentState = stateName;
            m_StateTime = startTime;
            m_InState = true;
            var info = CurrentStateInfo();
            foreach (var b in behaviours.ToArray())
            {
                if (b != null) b.OnStateEnter(this, info, 0);
                if (!m_InState || m_CurrentState != stateName) return;
            }
        }

        private void ExitState()
        {
            var info = CurrentStateInfo();
            info.m_NormalizedTime = Mathf.Max(1f, info.m_NormalizedTime);
            m_InState = false;
            foreach (var b in behaviours.ToArray())
                if (b != null) b.OnStateExit(this, info, 0);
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
            m_StateTime += Time.deltaTime * m_Speed;
            if (m_StateTime >= stateLength)
            {
                ExitState();
                return;
            }
            var info = CurrentStateInfo();
            foreach (var b in behaviours.ToArray())
                if (b != null) b.OnStateUpdate(this, info, 0);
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
