// Stand-in for WPF's value serializer of a collection of numbers (PresentationCore; test-only WPF under Mono): GraphML's
// serializers hold one; what it converts is the base's, as 029 calls nothing of its own.
using System.Windows.Markup;

namespace System.Windows.Media.Converters
{
  public class DoubleCollectionValueSerializer : ValueSerializer
  {
  }
}
