// Stand-in for WPF's value serializer of matrices (WindowsBase; test-only WPF under Mono, see the project): GraphML's
// serializers hold one; what it converts is the base's, as 029 calls nothing of its own.
using System.Windows.Markup;

namespace System.Windows.Media.Converters
{
  public class MatrixValueSerializer : ValueSerializer
  {
  }
}
