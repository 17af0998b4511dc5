/*
 * Fetches Roslyn suggested actions for a text control as an immutable array, within a
 * caller-supplied Lifetime. A second call invokes an action identified by a
 * RoslynActionInvokeCookie, and a third dumps suppressed actions. RoslynActionPriority ranks
 * actions from None up to High.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.LightBulbs
{
    [RdRpc]
    [FrontendSolutionComponentInterface]
    public interface IVsLightBulbFrontendInterop
    {
      Task<ImmutableArray<RoslynActionDescriptor>> GetRoslynSuggestedActions(Lifetime lifetime, RunningTextControlId textControlId);
      Task InvokeRoslynAction(RunningTextControlId textControlId, RoslynActionInvokeCookie actionCookie);

      Task DumpSuppressedRoslynActions();
    }

    public enum RoslynActionPriority
    {
        None,
        Low,
        Medium,
        High
    }
}
