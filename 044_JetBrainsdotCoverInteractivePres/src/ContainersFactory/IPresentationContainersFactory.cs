using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.ContainersFactory
{
  /// <summary>
  /// Makes the containers of a workspace's presentation and of its snapshot's presentation, each
  /// chained to the container of the workspace or snapshot it shows, with the given components in it.
  /// </summary>
  public interface IPresentationContainersFactory
  {
    ILightContainer CreateWorkspacePresentationContainer(Lifetime lifetime, ILightContainer parentContainer, IEnumerable<object> componentsToInject, IProgressIndicator progress);
    ILightContainer CreateSnapshotPresentationContainer(Lifetime lifetime, ILightContainer parentContainer, IEnumerable<object> componentsToInject, IProgressIndicator progress);
  }
}
