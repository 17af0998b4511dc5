/*
 * Maps a runner type to its set of processors: one each for target output, project instances and
 * build events. The private constructor creates one processor of each kind per runner type, and
 * the static Instance holds that single set. Callers that go through Instance therefore get the
 * same processor objects for a given type, and any state those objects keep is shared between
 * them. Each of the three getters switches on the type and throws ArgumentOutOfRangeException for
 * any value other than SolutionBuilder or ProjectModel.
 */
using System;
using JetBrains.MsBuildRunner.Runner.ProjectModel;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class MessageProcessorsFactory
  {
    private MessageProcessorsFactory()
    {
      mySolutionBuilderTargetOutputProcessor = new EmptyTargetOutputProcessor();
      mySolutionBuilderProjectInstanceProcessor = new BuilderProjectInstanceProcessor();
      mySolutionBuilderBuildEventProcessor = new DummyBuildEventProcessor();

      myProjectModelTargetOutputProcessor = new TargetOutputProcessor();
      myProjectModelProjectInstanceProcessor = new ProjectInstanceProcessor();
      myProjectModelBuildEventProcessor = new EmptyBuildEventProcessor();
    }
    
    /// <summary>
    /// SolutionBuilder gets the empty target output processor. ProjectModel gets the
    /// TargetOutputProcessor created in the constructor, the same object on every call.
    /// </summary>
    public ITargetOutputProcessor GetTargetOutputProcessor(Starter.MsBuilderRunnerType msBuilderRunnerType)
    {
      switch (msBuilderRunnerType)
      {
        case Starter.MsBuilderRunnerType.SolutionBuilder:
          return mySolutionBuilderTargetOutputProcessor;
        case Starter.MsBuilderRunnerType.ProjectModel:
          return myProjectModelTargetOutputProcessor;
        default:
          throw new ArgumentOutOfRangeException(nameof(msBuilderRunnerType), msBuilderRunnerType, null);
      }
    }
    
    public IProjectInstanceProcessor GetProjectInstanceProcessor(Starter.MsBuilderRunnerType msBuilderRunnerType) 
    {
      switch (msBuilderRunnerType)
      {
        case Starter.MsBuilderRunnerType.SolutionBuilder:
          return mySolutionBuilderProjectInstanceProcessor;
        case Starter.MsBuilderRunnerType.ProjectModel:
          return myProjectModelProjectInstanceProcessor;
        default:
          throw new ArgumentOutOfRangeException(nameof(msBuilderRunnerType), msBuilderRunnerType, null);
      }
    }

    /// <summary>
    /// Build events go to the dummy processor for SolutionBuilder and to the empty processor for
    /// ProjectModel.
    /// </summary>
    public IBuildEventProcessor GetBuildEventProcessor(Starter.MsBuilderRunnerType msBuilderRunnerType)
    {
      switch (msBuilderRunnerType)
      {
        case Starter.MsBuilderRunnerType.SolutionBuilder:
          return mySolutionBuilderBuildEventProcessor;
        case Starter.MsBuilderRunnerType.ProjectModel:
          return myProjectModelBuildEventProcessor;
        default:
          throw new ArgumentOutOfRangeException(nameof(msBuilderRunnerType), msBuilderRunnerType, null);
      }
    }

    /// <summary>
    /// This is built when the class is first initialized. The constructor assigns the readonly
    /// fields itself, so it does not matter that they are declared after this field.
    /// </summary>
    public static MessageProcessorsFactory Instance = new MessageProcessorsFactory();
    
    private readonly EmptyTargetOutputProcessor mySolutionBuilderTargetOutputProcessor;
    private readonly BuilderProjectInstanceProcessor mySolutionBuilderProjectInstanceProcessor;
    private readonly DummyBuildEventProcessor mySolutionBuilderBuildEventProcessor;

    private readonly TargetOutputProcessor myProjectModelTargetOutputProcessor;
    private readonly ProjectInstanceProcessor myProjectModelProjectInstanceProcessor;
    private readonly EmptyBuildEventProcessor myProjectModelBuildEventProcessor;
  }
}
