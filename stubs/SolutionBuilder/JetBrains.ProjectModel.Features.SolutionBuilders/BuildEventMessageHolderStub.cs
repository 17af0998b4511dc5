// Stand-in for the platform's holder of no message, for events that carry only where they point.
using System;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [Serializable]
  public sealed class BuildEventMessageHolderStub : IBuildEventMessageHolder
  {
    public static readonly BuildEventMessageHolderStub Instance = new BuildEventMessageHolderStub();

    public string Message => string.Empty;
  }
}
