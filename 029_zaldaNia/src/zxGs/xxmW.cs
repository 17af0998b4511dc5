#nullable enable

using zaldaNia.Controls.Input;

namespace zxGs
{
  /// <summary>
  /// Provides the bends of an edge.
  /// </summary>
  internal sealed class xxmW : fxDz
  {
    public zaldaNia.Utils.IListEnumerable<WxLX> w04j(txO9 context) {
      // Returns the edge's own bend collection, not a copy.
      return context.Bends;
    }

    internal static readonly fxDz LxmP = new xxmW();
  }
}
