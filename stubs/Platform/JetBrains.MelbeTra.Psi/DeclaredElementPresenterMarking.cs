// Stand-in for the product's marks on an element's presented text: where the name of its container stands (invalid when
// it shows none).
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementPresenterMarking
  {
    public TextRange ContainerRange { get; set; } = TextRange.InvalidRange;

    /// <summary>Where the element's name stands.</summary>
    public TextRange NameRange { get; set; } = TextRange.InvalidRange;

    /// <summary>Where the element's type stands: empty at the start, as the stand-in shows no types.</summary>
    public TextRange TypeRange { get; set; } = new TextRange(0);
  }
}
