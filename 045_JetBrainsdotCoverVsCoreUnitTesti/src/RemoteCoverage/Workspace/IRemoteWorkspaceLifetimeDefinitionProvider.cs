/*
 * Hands out the lifetime definition that governs a remote workspace.
 */
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
  internal interface IRemoteWorkspaceLifetimeDefinitionProvider
  {
    LifetimeDefinition GetWorkspaceLifetimeDefinition();
  }
}
