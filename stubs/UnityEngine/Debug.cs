// Stand-in for the Unity engine (UnityEngine): Debug. Log lines go to standard output; drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
