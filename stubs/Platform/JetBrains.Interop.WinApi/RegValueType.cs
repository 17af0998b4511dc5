// Stand-in for the Windows registry's kinds of values (REG_*), by their codes.
namespace JetBrains.Interop.WinApi
{
  public enum RegValueType : uint
  {
    RegSZ = 1,
    RegExpandSz = 2,
    RegBinary = 3,
    RegDword = 4,
    RegMultiSz = 7,
    RegQword = 11
  }
}
