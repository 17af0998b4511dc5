/*
 * Declares a contract for checking and starting peek sessions on a running text control; each
 * session is named by a PeekSessionId, and the same id type is later raised by
 * PeekSessionTerminated.
 */
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.PeekSessions
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IPeekSessionsBackToFrontInterop
  {
    bool IsAvailable();
    bool IsPeekSessionActive(RunningTextControlId textControl);
    /// <summary>
    /// Callers can match the sessionId passed here against the ids raised by PeekSessionTerminated.
    /// </summary>
    Task<bool> TriggerPeekSessionAsync(RunningTextControlId textControl, PeekSessionId sessionId);

    USignal<PeekSessionId> PeekSessionTerminated { get; }
  }
}
