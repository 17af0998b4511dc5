// Stand-in for the predictive debugger's element of an indexed value (an array's item) as a declared element.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public class IndexDebuggerElement : IClrDeclaredElement
  {
    private IndexDebuggerElement(IClrDeclaredElement element, string[] index)
    {
      Element = element;
      Index = index;
    }

    /// <summary>The indexer or array element that gives the item.</summary>
    public IClrDeclaredElement Element { get; }

    public string[] Index { get; }

    public string ShortName => "[" + string.Join(", ", Index) + "]";

    /// <summary>The item at the number of what the element gives.</summary>
    public static IndexDebuggerElement CreateByInt32(IClrDeclaredElement element, int index) =>
      new IndexDebuggerElement(element, new[] {index.ToString()});
  }
}
