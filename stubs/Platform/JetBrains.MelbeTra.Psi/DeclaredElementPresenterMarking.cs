// Stand-in for the product's marks on an element's presented text: where the name of its container stands (invalid when
// it shows none).
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementPresenterMarking
  {
    public TextRange ContainerRange { get; set; } = TextRange.InvalidRange;
  }
}
