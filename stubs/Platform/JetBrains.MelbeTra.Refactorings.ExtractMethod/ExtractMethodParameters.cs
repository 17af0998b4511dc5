// Stand-in for the refactoring engine's parameters of an extracted method, in their order: one moved up or down
// changes places with its neighbour.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Refactorings.ExtractMethod
{
  public class ExtractMethodParameters
  {
    private readonly List<ExtractMethodParameter> myParameters;

    public ExtractMethodParameters(IEnumerable<ExtractMethodParameter> parameters) =>
      myParameters = new List<ExtractMethodParameter>(parameters);

    public IList<ExtractMethodParameter> OrderedContent => myParameters.AsReadOnly();

    public void MoveUp(ExtractMethodParameter parameter) => Swap(myParameters.IndexOf(parameter), -1);

    public void MoveDown(ExtractMethodParameter parameter) => Swap(myParameters.IndexOf(parameter), 1);

    private void Swap(int index, int by)
    {
      var other = index + by;
      if (index < 0 || other < 0 || other >= myParameters.Count)
        return;
      (myParameters[index], myParameters[other]) = (myParameters[other], myParameters[index]);
    }
  }
}
