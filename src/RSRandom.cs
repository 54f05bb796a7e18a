/*
 * Static Lehmer generator (multiplier 16807, modulus 2147483647) with one shared seed behind every
 * helper, so a given seed and call order always repeat the same sequence.
 */
using UnityEngine;

public class RSRandom
{
	static uint seed = 1;


	public static int Random(int n)
	{	
		// Returns 0..n inclusive, because NextFloat stays below 1.
		return Mathf.FloorToInt (NextFloat () * (n + 1));
	}

	public static float Value(float n = 1f)
	{	
		return NextFloat () * n;
	}

	public static int Range(int min, int max, bool include = false)
	{
		// Without include the result is min..max-1, with it min..max; e.g. Range(2,5) floors f*3
		// plus 2, giving 2..4.
		return Mathf.FloorToInt (NextFloat () * (max - min + (include?1:0))) + min;
	}

	public static void SetSeed(int newSeed)
	{
		SetSeed ((uint)newSeed);
	}

	public static void SetSeed(uint newSeed)
	{
		// A zero seed would make every later product zero.
		if (newSeed == 0) newSeed = 1;
		seed = newSeed;
		Generate ();
	}

	public static uint GetSeed()
	{
		return seed;
	}

	// 产生0~2147483646之间的整数
	static uint NextInt()
	{	
		return Generate ();
	}
	// 产生0~1之间的小数
	static float NextFloat()
	{
		// The top 24 bits fit a float exactly, so the largest value stays below 1.
		return (Generate () >> 7) / 16777216.0f;
	}

	// biaozhun lmond fangfa
	// 产生的随机数在0~2147483646之间
	static uint Generate()
	{
		return seed = (uint)((ulong)seed * 16807 % 2147483647);
	}

    public static int WeightedRandom (int min, int max, float gamma) {
        int n = max - min + 1;
        // Gamma above 1 skews toward min: a Value of 0.5 with gamma 2 becomes 0.25.
        return Mathf.FloorToInt(min + Mathf.Pow(Value(), gamma) * n);
    }
}
