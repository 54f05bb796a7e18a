// Stand-in for the Unity engine (not the engine itself): the seeded random numbers (xorshift128, as Unity uses).
namespace UnityEngine
{
	public static class Random
	{
		// The generator's whole state: saved and restored by the game
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State current = Seeded(0);

		public static State state
		{
			get { return current; }
			set { current = value; }
		}

		// Seeds as Unity does. Unity seeds from the clock at start; this stand-in starts from seed 0
		// so runs are repeatable.
		public static void InitState(int seed) { current = Seeded(seed); }

		internal static void Reset() { current = Seeded(0); }

		static State Seeded(int seed)
		{
			State s;
			s.s0 = (uint)seed;
			s.s1 = s.s0 * 1812433253u + 1u;
			s.s2 = s.s1 * 1812433253u + 1u;
			s.s3 = s.s2 * 1812433253u + 1u;
			return s;
		}

		static uint Next()
		{
			uint t = current.s0 ^ (current.s0 << 11);
			current.s0 = current.s1;
			current.s1 = current.s2;
			current.s2 = current.s3;
			current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
			return current.s3;
		}

		// In [0, 1], both ends included
		public static float value { get { return (Next() & 0x7FFFFFu) * (1f / 8388607f); } }

		// Both ends included
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded (when min > max, the range is (max, min])
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)(Next() % (uint)(max - min));
			if (min > max)
				return min - (int)(Next() % (uint)(min - max));
			return min;
		}
	}
}
