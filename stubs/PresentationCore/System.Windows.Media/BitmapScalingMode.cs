// Stand-in for WPF's scaling of bitmaps (PresentationCore; test-only WPF under Mono): the ones the parts name, with the
// values that their compiled code holds.
namespace System.Windows.Media
{
  public enum BitmapScalingMode
  {
    Unspecified = 0,
    HighQuality = 2
  }
}
