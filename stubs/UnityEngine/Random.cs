// Plain stand-in for the Unity engine: Random, a seedable xorshift128 generator (the kind Unity
// uses). InitState(seed) makes the sequence repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s_x, s_y, s_z, s_w;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            // Spread the seed over the state as Unity does (a 32-bit multiplicative step).
            s_x = (uint)seed;
            s_y = s_x * 1812433253u + 1u;
            s_z = s_y * 1812433253u + 1u;
            s_w = s_z * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y; s_y = s_z; s_z = s_w;
            return s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
        }

        // A float in [0, 1], both ends included.
        public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }
        // An int in [min, max); min when the range is empty.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) { int t = min; min = max + 1; max = t + 1; }
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
    }
}
