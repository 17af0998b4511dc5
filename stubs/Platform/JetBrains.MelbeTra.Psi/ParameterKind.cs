// Stand-in for the language engine's kinds of a parameter: passed by value, by reference or as an output.
namespace JetBrains.MelbeTra.Psi
{
  public enum ParameterKind
  {
    VALUE,
    REFERENCE,
    OUTPUT
  }
}
