// Stand-in for the platform's Windows macros: the high word of a 32-bit value.
namespace JetBrains.Interop.WinApi
{
  public static class Macros
  {
    public static ushort HIWORD(uint value) => (ushort) (value >> 16);
  }
}
