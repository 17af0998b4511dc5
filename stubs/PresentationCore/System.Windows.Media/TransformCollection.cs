// Stand-in for WPF's collection of transforms (PresentationCore; test-only WPF under Mono).
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
  public sealed class TransformCollection : Collection<Transform>
  {
  }
}
