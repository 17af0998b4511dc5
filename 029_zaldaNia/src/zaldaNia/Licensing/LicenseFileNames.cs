// Stand-in for the canvas library's hidden licence names (LicenseFileNames), which are not in the repository. It holds
// no name: the address is empty, and the file, resource and element names are a character that no file, resource or
// element name can hold, so no licence file or resource is ever found through them.
namespace zaldaNia
{
  internal static class LicenseFileNames
  {
    private const string NoName = "\0";

    internal static readonly string ax = string.Empty;
    internal static readonly string ay = NoName;
    internal static readonly string az = NoName;
    internal static readonly string a1 = NoName;
    internal static readonly string a2 = NoName;
    internal static readonly string a3 = NoName;
  }
}
