// Stand-in for the platform's 128-bit value.
using System;

namespace JetBrains.Util.Maths
{
  /// <summary>The high and low 64 bits.</summary>
  public readonly struct OWORD : IEquatable<OWORD>
  {
    public readonly ulong hiqword;
    public readonly ulong loqword;

    public OWORD(ulong hiqword, ulong loqword)
    {
      this.hiqword = hiqword;
      this.loqword = loqword;
    }

    public bool Equals(OWORD other) => hiqword == other.hiqword && loqword == other.loqword;

    public override bool Equals(object obj) => obj is OWORD other && Equals(other);

    public override int GetHashCode() => (hiqword ^ loqword).GetHashCode();

    public override string ToString() => hiqword.ToString("x16") + loqword.ToString("x16");
  }
}
