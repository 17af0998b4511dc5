// Stand-in for the platform's task of loading a solution.
using System;

namespace JetBrains.ProjectModel.Tasks
{
  public class SolutionLoadTask
  {
    public SolutionLoadTask(string name, SolutionLoadTaskKinds kind, Action action)
    {
      Name = name;
      Kind = kind;
      Action = action;
    }

    /// <summary>The owner is for reading only.</summary>
    public SolutionLoadTask(Type owner, string name, SolutionLoadTaskKinds kind, Action action) : this(name, kind, action)
    {
    }

    public string Name { get; }

    public SolutionLoadTaskKinds Kind { get; }

    public Action Action { get; }

    /// <summary>The task's name, as the schedulers' watchers read it.</summary>
    public string TaskName => Name;
  }
}
