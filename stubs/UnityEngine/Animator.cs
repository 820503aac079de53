// Stand-in for the Unity engine: the Animator keeps its parameters and the state last played; no
// state machine runs, so a trigger stays set until ResetTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        /// <summary>True for the state's name, alone or after its layer ("Base Layer.Idle").</summary>
        public bool IsName(string name) => state != null && name != null && (name == state || name.EndsWith("." + state) || state.EndsWith("." + name));
    }

    public class Animator : Behaviour
    {
        [Serializable]
        sealed class Parameter { public string name; public float value; }

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly List<Parameter> parameters = new List<Parameter>();
        string stateLastPlayed;

        Parameter Find(string name) => parameters.Find(p => p.name == name);
        void Set(string name, float value)
        {
            Parameter p = Find(name);
            if (p == null) parameters.Add(new Parameter { name = name, value = value });
            else p.value = value;
        }
        float Get(string name) => Find(name)?.value ?? 0f;

        public void SetBool(string name, bool value) => Set(name, value ? 1 : 0);
        public bool GetBool(string name) => Get(name) != 0;
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name);
        public void SetInteger(string name, int value) => Set(name, value);
        public int GetInteger(string name) => (int)Get(name);
        public void SetTrigger(string name) => Set(name, 1);
        public void ResetTrigger(string name) => Set(name, 0);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { stateLastPlayed = stateName; }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateLastPlayed);
    }
}
