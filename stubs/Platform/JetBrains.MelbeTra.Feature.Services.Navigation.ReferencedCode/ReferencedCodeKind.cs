// Stand-in for the product's kinds of a use of referenced code that a search finds beside plain uses (0): one that only a
// quick fix or a rewriting of code would make.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.ReferencedCode
{
  public enum ReferencedCodeKind
  {
    QUICKFIX = 1,
    REWRITING = 2
  }
}
