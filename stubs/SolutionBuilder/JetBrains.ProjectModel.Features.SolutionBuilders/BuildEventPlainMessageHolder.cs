// Stand-in for the platform's holder of a build event's message as plain text.
using System;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [Serializable]
  public class BuildEventPlainMessageHolder : IBuildEventMessageHolder
  {
    public BuildEventPlainMessageHolder(string message)
    {
      Message = message;
    }

    public string Message { get; }
  }
}
