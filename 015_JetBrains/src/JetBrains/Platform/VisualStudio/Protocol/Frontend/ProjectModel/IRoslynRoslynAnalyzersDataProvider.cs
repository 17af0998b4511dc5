/*
 * Publishes data for each Roslyn project as an RdMap; every value maps a string key to a priority
 * plus code-style and enabled flags.
 */
using System.Collections.Generic;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IRoslynRoslynAnalyzersDataProvider
  {
    RdMap<RoslynProjectId, IDictionary<string, (int Priority, bool IsCodeStyle, bool IsEnabled)>> SupportedDiagnostics { get; }
  }
}
