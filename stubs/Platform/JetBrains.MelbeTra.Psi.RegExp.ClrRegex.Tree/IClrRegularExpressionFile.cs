// Stand-in for the language engine's tree of a .NET regular expression injected in a string literal (an engine, not
// rebuilt).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.RegExp.ClrRegex.Tree
{
  public interface IClrRegularExpressionFile : IFile
  {
  }
}
