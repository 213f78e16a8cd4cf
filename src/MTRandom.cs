/*
 * A Mersenne Twister (MT19937) random source: the same seed always gives the same numbers.
 */
public class MTRandom
{
	private uint[] mt = new uint[624];
	private int index = 624;

	public MTRandom(int seed)
	{
		mt[0] = (uint)seed;
		for (int i = 1; i < 624; i++)
		{
			mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
		}
	}

	/// <summary>
	/// A number from 0 to n - 1.
	/// </summary>
	public int next(int n)
	{
		if (index >= 624)
		{
			for (int i = 0; i < 624; i++)
			{
				uint x = (mt[i] & 0x80000000u) | (mt[(i + 1) % 624] & 0x7fffffffu);
				mt[i] = mt[(i + 397) % 624] ^ (x >> 1) ^ ((x & 1u) * 0x9908b0dfu);
			}
			index = 0;
		}
		uint y = mt[index++];
		y ^= y >> 11;
		y ^= (y << 7) & 0x9d2c5680u;
		y ^= (y << 15) & 0xefc60000u;
		y ^= y >> 18;
		return (int)(y % (uint)n);
	}
}
