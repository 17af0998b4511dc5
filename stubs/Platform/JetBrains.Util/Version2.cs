// Stand-in for the platform's two-part version number (major and minor); the parts only name it.
namespace JetBrains.Util
{
  public sealed class Version2
  {
    public Version2()
    {
    }

    public Version2(uint major, uint minor)
    {
      Major = major;
      Minor = minor;
    }

    public uint Major { get; }

    public uint Minor { get; }

    /// <summary>"Major.Minor", e.g. "4.0".</summary>
    public override string ToString() => Major + "." + Minor;

    public override bool Equals(object obj) => obj is Version2 other && other.Major == Major && other.Minor == Minor;

    public override int GetHashCode() => (int) (Major * 397 ^ Minor);
  }
}
