// Stand-in for the platform's hash functions.

namespace JetBrains.Util.Maths
{
  public static class Hashes
  {
    /// <summary>MurmurHash3 (x86, 128 bits) of the bytes with the seed: the four 32-bit words h1..h4 as
    /// loqword = h2:h1 and hiqword = h4:h3.</summary>
    public static unsafe OWORD MurmurHash3_128_x86(byte* data, uint length, uint seed)
    {
      const uint c1 = 0x239b961b, c2 = 0xab0e9789, c3 = 0x38b34ae5, c4 = 0xa1e38b93;
      uint h1 = seed, h2 = seed, h3 = seed, h4 = seed;
      var blocks = (uint*) data;
      for (var i = 0; i < length / 16; i++)
      {
        uint k1 = blocks[i * 4], k2 = blocks[i * 4 + 1], k3 = blocks[i * 4 + 2], k4 = blocks[i * 4 + 3];
        h1 ^= Rotl(k1 * c1, 15) * c2;
        h1 = (Rotl(h1, 19) + h2) * 5 + 0x561ccd1b;
        h2 ^= Rotl(k2 * c2, 16) * c3;
        h2 = (Rotl(h2, 17) + h3) * 5 + 0x0bcaa747;
        h3 ^= Rotl(k3 * c3, 17) * c4;
        h3 = (Rotl(h3, 15) + h4) * 5 + 0x96cd1c35;
        h4 ^= Rotl(k4 * c4, 18) * c1;
        h4 = (Rotl(h4, 13) + h1) * 5 + 0x32ac3b17;
      }
      var tail = data + length / 16 * 16;
      var rest = length & 15;
      uint t1 = 0, t2 = 0, t3 = 0, t4 = 0;
      for (var i = (int) rest - 1; i >= 0; i--)
      {
        var shifted = (uint) tail[i] << (8 * (i & 3));
        if (i >= 12) t4 ^= shifted;
        else if (i >= 8) t3 ^= shifted;
        else if (i >= 4) t2 ^= shifted;
        else t1 ^= shifted;
      }
      if (rest > 12) h4 ^= Rotl(t4 * c4, 18) * c1;
      if (rest > 8) h3 ^= Rotl(t3 * c3, 17) * c4;
      if (rest > 4) h2 ^= Rotl(t2 * c2, 16) * c3;
      if (rest > 0) h1 ^= Rotl(t1 * c1, 15) * c2;
      h1 ^= length; h2 ^= length; h3 ^= length; h4 ^= length;
      h1 += h2 + h3 + h4; h2 += h1; h3 += h1; h4 += h1;
      h1 = Mix(h1); h2 = Mix(h2); h3 = Mix(h3); h4 = Mix(h4);
      h1 += h2 + h3 + h4; h2 += h1; h3 += h1; h4 += h1;
      return new OWORD((ulong) h4 << 32 | h3, (ulong) h2 << 32 | h1);
    }

    private static uint Rotl(uint value, int bits) => value << bits | value >> (32 - bits);

    private static uint Mix(uint h)
    {
      h ^= h >> 16;
      h *= 0x85ebca6b;
      h ^= h >> 13;
      h *= 0xc2b2ae35;
      return h ^ h >> 16;
    }
  }
}
