// Stand-in for Windows' modes of combining two regions.
namespace JetBrains.Interop.WinApi
{
  public enum RegionCombineMode
  {
    RGN_AND = 1,
    RGN_OR = 2,
    RGN_XOR = 3,
    RGN_DIFF = 4,
    RGN_COPY = 5
  }
}
