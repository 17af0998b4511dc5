// Stand-in for the incremental builder's logs of the projects' builds, followed project by project.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public interface IViewableProjectMesssages
  {
    /// <summary>Gives the project's messages logged so far, then each new one, while the lifetime lasts.</summary>
    void SubscribeToMessages(Lifetime lifetime, IProject project, Action<IEnumerable<ProjectBuildLogMessage>> onMessages,
      Action<ProjectBuildLogMessage> onMessage);
  }
}
