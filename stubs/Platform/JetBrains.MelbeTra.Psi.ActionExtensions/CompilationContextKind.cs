// Stand-in for the language engine's kinds of the compilation context that an action runs in (an engine, not rebuilt):
// the component's, or that of the declared element and/or file at the caret.
namespace JetBrains.MelbeTra.Psi.ActionExtensions
{
  public enum CompilationContextKind
  {
    COMPONENT,
    DeclaredElementAndOrFile
  }
}
