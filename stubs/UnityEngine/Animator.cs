// Stand-in for the Unity engine: the Animator keeps its parameters; no state machine runs, so a
// trigger stays set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        sealed class Parameter { public string name; public float value; }

        readonly List<Parameter> parameters = new List<Parameter>();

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
        public void SetTrigger(string name) => Set(name, 1);
    }
}
