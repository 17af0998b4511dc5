// Stand-in for the predictive debugger's (an engine, not rebuilt) judge of whether a declared element may be evaluated
// ahead without side effects; each kind of code says so in its own subclass.
using JetBrains.Metadata.Reader.API;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeAnnotations;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public abstract class PredictiveImpureValidator
  {
    public enum Pureness
    {
      Unknown,
      Pure,
      Impure
    }

    protected PredictiveImpureValidator(CodeAnnotationsCache annotationsCache, IModuleReferenceResolveContext resolveContext)
    {
      AnnotationsCache = annotationsCache;
      ResolveContext = resolveContext;
    }

    protected CodeAnnotationsCache AnnotationsCache { get; }

    protected IModuleReferenceResolveContext ResolveContext { get; }

    /// <summary>The element's pureness; Unknown for none.</summary>
    public Pureness ValidatePureness(IDeclaredElement element) => element == null ? Pureness.Unknown : ValidatePurenessImpl(element);

    protected abstract Pureness ValidatePurenessImpl(IDeclaredElement element);
  }
}
