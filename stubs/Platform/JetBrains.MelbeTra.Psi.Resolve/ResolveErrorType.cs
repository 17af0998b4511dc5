// Stand-in for the language engine's outcomes of resolving a reference (an engine, not rebuilt): resolved, an error that
// may be ignored, not resolved, and the others by name.
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public sealed class ResolveErrorType
  {
    public static readonly ResolveErrorType OK = new ResolveErrorType("OK");
    public static readonly ResolveErrorType IGNORABLE = new ResolveErrorType("IGNORABLE");
    public static readonly ResolveErrorType NOT_RESOLVED = new ResolveErrorType("NOT_RESOLVED");
    public static readonly ResolveErrorType MULTIPLE_CANDIDATES = new ResolveErrorType("MULTIPLE_CANDIDATES");

    private readonly string myName;

    private ResolveErrorType(string name)
    {
      myName = name;
    }

    public override string ToString() => myName;
  }
}
