// Stand-in for the layout library's licence status store (yq8w), which is not in the repository. It always refuses:
// licences can be validated, but every licence it is asked about, whatever its key, has the refused status.
namespace qAP9
{
  internal static class yq8w
  {
    internal enum oqIu
    {
      Licensed,
      Refused
    }

    internal sealed class Fq8y
    {
      // The status of the licence: always refused.
      internal oqIu a()
      {
        return oqIu.Refused;
      }
    }

    // Whether licences can be validated here.
    internal static bool a()
    {
      return true;
    }

    // The status of the licence with the given key: refused, whatever the key.
    internal static Fq8y b(string licenseKey)
    {
      return new Fq8y();
    }
  }
}
