/*
 * Hands out workspace lifetimes that end when the remote server access settings change. Each call
 * defines a new lifetime under the eternal lifetime and subscribes a handler that terminates it
 * when the settings-changed signal fires. The subscription is bound to that same lifetime.
 */
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
    [ShellComponent]
    internal class RemoteWorkspaceLifetimeDefinitionProvider : IRemoteWorkspaceLifetimeDefinitionProvider
    {
        private readonly IRemoteCoverageSettingsProvider myRemoteCoverageSettingsProvider;

        public RemoteWorkspaceLifetimeDefinitionProvider(IRemoteCoverageSettingsProvider remoteCoverageSettingsProvider)
        {
            myRemoteCoverageSettingsProvider = remoteCoverageSettingsProvider;
        }

        public LifetimeDefinition GetWorkspaceLifetimeDefinition()
        {
            var result = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
            // Because the subscription is bound to result.Lifetime, it is dropped once the
            // definition terminates, whether this handler or another caller ends it.
            myRemoteCoverageSettingsProvider.RemoteServerAccessSettingsChanged.Advise(result.Lifetime, _ => result.Terminate());
            return result;
        }
    }
}
