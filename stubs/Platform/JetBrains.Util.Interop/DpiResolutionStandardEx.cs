// Stand-in for the platform's standard resolution of device-independent units: 96 dots per inch.
namespace JetBrains.Util.Interop
{
  public static class DpiResolutionStandardEx
  {
    extension(DpiResolution)
    {
      public static DpiResolution DeviceIndependent96Dpi => new DpiResolution(96, 96);
    }
  }
}
