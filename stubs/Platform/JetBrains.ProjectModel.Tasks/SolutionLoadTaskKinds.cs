// Stand-in for the platform's phases of loading a solution that a load task runs in.
namespace JetBrains.ProjectModel.Tasks
{
  public enum SolutionLoadTaskKinds
  {
    /// <summary>As the solution opens: its projects are read into the project model.</summary>
    Open,

    /// <summary>Once the projects are loaded: the code model is prepared.</summary>
    PreparePsi,

    /// <summary>Once the project model read from the caches is loaded.</summary>
    AfterProjectModelLoadedFromCache,

    /// <summary>Once the IDE tells that the project model is ready and open.</summary>
    AfterInteropIsProjectModelReadyAndOpen,

    /// <summary>The solution is loaded.</summary>
    Done,

    /// <summary>After the solution is loaded.</summary>
    AfterDone
  }
}
