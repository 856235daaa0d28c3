// Stand-in for the Unity engine (UnityEngine): Random (own xorshift128 generator, seeded from
// UNITY_RANDOM_SEED when set, else from the clock) and JsonUtility (on System.Text.Json).
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>The generator's whole state; JsonUtility turns it into text and back.</summary>
        [Serializable]
        public struct State { public uint s0, s1, s2, s3; }

        static State st = Seeded(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED") is string s && int.TryParse(s, out int seed)
            ? seed : (int)DateTime.Now.Ticks);

        public static State state { get => st; set => st = value; }

        public static void InitState(int seed) => st = Seeded(seed);

        static State Seeded(int seed)
        {
            // splitmix-style spreading of the seed over the four words; never all zero
            uint x = (uint)seed;
            uint Next() { x += 0x9E3779B9; uint z = x; z = (z ^ (z >> 16)) * 0x85EBCA6B; z = (z ^ (z >> 13)) * 0xC2B2AE35; return z ^ (z >> 16); }
            State r = new State { s0 = Next(), s1 = Next(), s2 = Next(), s3 = Next() };
            if ((r.s0 | r.s1 | r.s2 | r.s3) == 0) r.s0 = 1;
            return r;
        }

        static uint NextUInt()
        {
            uint t = st.s0 ^ (st.s0 << 11);
            st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
            st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
            return st.s3;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (NextUInt() >> 8) / (float)((1 << 24) - 1);

        /// <summary>Max included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>Max excluded (returns min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : min + (int)(NextUInt() % (uint)(max - min));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
