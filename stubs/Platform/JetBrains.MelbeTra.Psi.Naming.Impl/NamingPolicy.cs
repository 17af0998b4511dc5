// Stand-in for the language engine's naming policy of a kind of name (an engine, not rebuilt), handed on with a name's
// suggestions; none of its rules is read here.
namespace JetBrains.MelbeTra.Psi.Naming.Impl
{
  public class NamingPolicy
  {
  }
}
