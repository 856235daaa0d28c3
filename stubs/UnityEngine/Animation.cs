// Stand-in for the Unity engine (UnityEngine): Animator (keeps the parameter values it is set, so
// the host and tests can read them) and AnimationClip. Nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds. A blank placeholder lasts 1 s; the host may set it.</summary>
        public float length { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        // Runtime state, not copied by Instantiate: a clone's parameters start afresh.
        [NonSerialized] Dictionary<string, object> values;
        Dictionary<string, object> Values => values ??= new Dictionary<string, object>();

        public void SetBool(string name, bool value) => Values[name] = value;
        public void SetFloat(string name, float value) => Values[name] = value;
        public void SetInteger(string name, int value) => Values[name] = value;
        public bool GetBool(string name) => Values.TryGetValue(name, out object v) && v is bool b && b;
    }
}
