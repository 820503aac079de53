// Stand-in for the Unity engine: the Animator keeps its parameters and the state last played; no
// state machine runs, so a trigger stays set until ResetTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        sealed class Parameter { public string name; public float value; }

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
        public void SetTrigger(string name) => Set(name, 1);
        public void ResetTrigger(string name) => Set(name, 0);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { stateLastPlayed = stateName; }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);
    }
}
