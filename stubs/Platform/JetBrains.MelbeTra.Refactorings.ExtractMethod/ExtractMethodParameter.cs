// Stand-in for the refactoring engine's parameter of an extracted method: whether it is passed, its name, its type as
// shown and its kind.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactorings.ExtractMethod
{
  public class ExtractMethodParameter
  {
    public ExtractMethodParameter(string name, string typePresented, ParameterKind kind)
    {
      Name = name;
      TypePresented = typePresented;
      Kind = kind;
    }

    public bool Pass { get; set; } = true;

    public string Name { get; set; }

    public string TypePresented { get; }

    public ParameterKind Kind { get; }
  }
}
