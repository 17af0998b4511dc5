/*
 * Keeps MSBuild projects keyed by id: the registered file path, plus the evaluated Project once
 * loaded. LoadOrReload unloads any earlier project and evaluates the file with the caller's global
 * properties. For multi-targeted projects it then re-evaluates once per target framework; each
 * evaluation gets a ProjectInstance, and any requested targets are built on a worker thread with a
 * five-minute limit. Bindings turns the results into an RdProjectLoadResult. The import, item and
 * property edits change only the loaded Project's in-memory XML and need a prior successful load.
 * ProjectsManagerLogger gathers the errors and warnings of each target build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuild.TaskCommon.ProjectModel.Editing;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Exceptions;
using Microsoft.Build.Framework;
using ILogger = Microsoft.Build.Framework.ILogger;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{  
  public class ProjectsManager
  {
    /// <summary>
    /// The plural property lists every framework a project targets; setting the singular one as a
    /// global property selects one of them.
    /// </summary>
    public const string TargetFrameworksProperty = "TargetFrameworks";
    public const string TargetFrameworkProperty = "TargetFramework";    
    
    protected readonly ProjectCollection ProjectCollection;
    /// <summary>
    /// Not readonly because BuildTargets replaces it after a timed-out build.
    /// </summary>
    protected BuildManager BuildManager;

    /// <summary>
    /// Both maps share the same keys: RegisterProject adds an id to each. A null Project means
    /// registered but not loaded, or cleared after a failure.
    /// </summary>
    private readonly Dictionary<RdProjectId, FileSystemPath> myProjectPaths = new Dictionary<RdProjectId, FileSystemPath>();
    private readonly Dictionary<RdProjectId, Project> myProjects = new Dictionary<RdProjectId, Project>();
   
    public ProjectsManager([NotNull] IProjectCollectionFactory projectCollectionFactory)
    {
      // A separate instance rather than BuildManager.DefaultBuildManager; ResetCaches and the
      // replacement in BuildTargets act on it alone.
      BuildManager = new BuildManager();
      
      ProjectCollection = projectCollectionFactory.Create();
      // Every project evaluated in this collection logs through the redirecting logger.
      ProjectCollection.RegisterLogger(LoggerService.RedirectingLogger);
    }

    public void RegisterProject(RdProjectId projectId, FileSystemPath projectPath)
    {
      // Dictionary.Add throws ArgumentException for an id that is already registered. The project
      // slot stays null until LoadOrReload fills it.
      myProjectPaths.Add(projectId, projectPath);
      myProjects.Add(projectId, null);
    }

    public void UnregisterProject(RdProjectId projectId)
    {
      // A loaded Project is dropped from the map but not unloaded from the collection here.
      myProjectPaths.Remove(projectId);
      myProjects.Remove(projectId);
    }

    [NotNull]
    public Project Load([NotNull] FileSystemPath location, [NotNull]Dictionary<string,string> properties)
    {
      // For .shproj files, missing imports are ignored instead of failing evaluation; every other
      // extension uses default settings.
      var settings = location.ExtensionNoDot == "shproj" ? ProjectLoadSettings.IgnoreMissingImports : ProjectLoadSettings.Default;

      // Every project already loaded from this path is unloaded first, whatever global properties
      // it was loaded with.
      var loadedProjects = ProjectCollection.GetLoadedProjects(location.FullPath).ToList();
      if (loadedProjects.Any())
      {
        ILoggerEx.Warn(LoggingHelper.Logger, "Project '{0}' has already been loaded yo ProjectCollection, unload it before...", location.FullPath);
        foreach (var loadedProject in loadedProjects)
        {
          ProjectCollection.UnloadProject(loadedProject);
        }
      }
      
      return new Project(location.FullPath, properties, null, ProjectCollection, settings);
    }

    private void Unload([NotNull] Project project)
    {
      ProjectCollection.TryUnloadProject(project.Xml); // if project-collection does not have this project - does nothing
      
      InternalUtil.ClearInternalStructures(project);
      // Build caches are reset so later instances and builds don't reuse state from the unloaded
      // evaluation.
      BuildManager.ResetCaches();
    }

    public void AddImport([NotNull] RdProjectId id, [NotNull] RdAddImportContext context)
    {
      // Requires a registered and loaded id. An unknown id throws KeyNotFoundException, and a
      // not-yet-loaded one leaves project null; the same holds for every editing and query method
      // below.
      var project = myProjects[id];
      var xml = project.Xml;
      // The import goes only into the in-memory XML; nothing here saves the file or re-evaluates
      // the project.
      var importElement = xml.CreateImportElement(context.Project);
      if (context.Condition != null)
        importElement.Condition = context.Condition;
      if (context.Label != null)
        importElement.Label = context.Label;

      // Top makes it the first child of the root element and Bottom the last; any other enum value
      // throws.
      switch (context.Location)
      {
        case RdAddImportLocation.Top:
          xml.PrependChild(importElement);
          break;
        case RdAddImportLocation.Bottom:
          xml.AppendChild(importElement);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public void RemoveImport([NotNull] RdProjectId id, RdProjectImportId importId)
    {
      var project = myProjects[id];
      var xml = project.Xml;
      var importsToRemove = new List<ProjectImportElement>();
      // Compares the unevaluated Project attribute exactly, and every match is removed. Matches
      // are collected first so the child list isn't changed while it is enumerated.
      foreach (var importElement in xml.Imports)
      {
        if (importElement.Project == importId.Project)
          importsToRemove.Add(importElement);
      }

      foreach (var import in importsToRemove)
      {
        xml.RemoveChild(import);
      }
    }

    public RdProjectItemId AddItem([NotNull] RdProjectId id, [NotNull] RdProjectItemId itemId, Dictionary<string, string> metadata)
    {
      var project = myProjects[id];
      var action = new AddProjectItemAction(project, itemId, metadata);
      return action.Execute();
    }

    public RdProjectItemId UpdateItem([NotNull] RdProjectId id, [NotNull] RdProjectItemId itemId, string itemType, string unevaluatedInclude,
      [CanBeNull] Dictionary<string, string> metadata = null)
    {
      var project = myProjects[id];
      var action = new UpdateProjectItemAction(project, itemId, itemType, unevaluatedInclude, metadata);
      return action.Execute();
    }

    public void RemoveItem([NotNull] RdProjectId id, [NotNull] RdProjectItemId itemId)
    {
      var project = myProjects[id];
      var action = new RemoveProjectItemAction(project, itemId);
      action.Execute();     
    }

    public void SaveProperties([NotNull] RdProjectId id, [NotNull] RdSavePropertiesContext context)
    {
      var project = myProjects[id];
      foreach (var item in context.Properties)
      {
        ILoggerEx.Verbose(LoggingHelper.Logger, "Set property value {0}={1}", item.Name, item.NewValue);
        // The property is set unconditionally on the project only when both configuration and
        // platform equal the empty string; a null value takes the conditional route.
        if (item.Configuration == "" && item.Platform == "")
        {
          project.SetProperty(item.Name, item.NewValue);
        }
        else
        {
          // Uses the first property group whose condition matches the platform and configuration.
          // If none matches, the property is skipped without an error or a log entry.
          var propertyGroup = project.Xml.PropertyGroups.FirstOrDefault(x => {
            return x.Condition != null && MsBuildEditProjectPropertiesHost.Matches(x.Condition, item.Platform, item.Configuration);});
          if (propertyGroup != null)
          {
            propertyGroup.SetProperty(item.Name, item.NewValue);
          }
        }
      }
    }

    public RdProjectLoadResult LoadOrReload([NotNull] RdProjectId id, [NotNull] RdProjectLoadContext projectContext)
    {
      // The incoming context and the outgoing result both pass through LoggingHelper.Log.
      return LoggingHelper.Log(LoadOrReloadInternal(id, LoggingHelper.Log(projectContext)));
    }

    [NotNull]
    private RdProjectLoadResult LoadOrReloadInternal([NotNull] RdProjectId id, [NotNull] RdProjectLoadContext projectContext)
    {
      // Declared outside the try so the catch blocks can hand a partly loaded project to Cleanup.
      Project project = null;
      try
      {
        // An unregistered id throws here and comes back as an error result through the generic
        // catch.
        var path = myProjectPaths[id];
        
        var projectForUnload = myProjects[id];
        if (projectForUnload != null)
        {
          ILoggerEx.Info(LoggingHelper.Logger, "Unload existing project...");
          Unload(projectForUnload);
          // Cleared before loading so a failed load leaves the slot null instead of pointing at
          // the unloaded project.
          myProjects[id] = null;
        }

        // This same dictionary is later overwritten with TargetFramework on each pass. Duplicate
        // names make ToDictionary throw, which also becomes an error result.
        var properties = projectContext.Properties.ToDictionary(x => x.Name, x => x.Value);

        ILoggerEx.Info(LoggingHelper.Logger, "Load project '{0}'...", path.NameWithoutExtension);
        project = Load(path, properties);
        // Stored as soon as it evaluates, so edits and GetItems work on this outer project, not on
        // the per-framework ones.
        myProjects[id] = project;

        var bindedProject = Bindings.Bind(project);

        var hosts = new List<RdProject>();

        var allFramework = GetMultipleTargetFrameworks(project);
        // Example: TargetFrameworks "net472;netstandard2.0" with no caller TargetFramework gives
        // two per-framework passes. "net472" alone gives one pass only if the project itself
        // leaves TargetFramework undefined. A caller-supplied TargetFramework always takes the
        // single-project branch.
        var isMultiframeworkBuildEvaluation = 
          !properties.ContainsKey(TargetFrameworkProperty) &&
          (allFramework.Length > 1 || allFramework.Length == 1 && project.GetProperty(TargetFrameworkProperty) == null);
        
        if (isMultiframeworkBuildEvaluation)
        {
          foreach (var framework in allFramework)
          {
            properties[TargetFrameworkProperty] = framework;

            ILoggerEx.Info(LoggingHelper.Logger, "Reload project '{0}' with framework {1}...", path.NameWithoutExtension, framework);
            // Because every pass shares the path, Load unloads the previous pass's project, and on
            // the first pass the outer project, from the collection.
            var frameworkProject = Load(path, properties);

            ILoggerEx.Info(LoggingHelper.Logger, "Load project instance '{0}' with framework {1}...", path.NameWithoutExtension, framework);
            var frameworkProjectInstance = LoadProjectInstance(frameworkProject, path, properties);

            // Fresh collections per pass, so each host carries only its own framework's build
            // output.
            var loadFrameworkProjectTargetErrors = new List<RdLoadError>();
            var loadFrameworkProjectTargetWarnings = new List<RdLoadError>();
            var resultsByTarget = new Dictionary<string, ITaskItem[]>();

            BuildTargets(projectContext.Targets, frameworkProject, frameworkProjectInstance, loadFrameworkProjectTargetErrors,
              loadFrameworkProjectTargetWarnings, resultsByTarget);

            var frameworkBindedProject = Bindings.Bind(frameworkProject, frameworkProjectInstance, loadFrameworkProjectTargetErrors,
              loadFrameworkProjectTargetWarnings, resultsByTarget);
            
            hosts.Add(frameworkBindedProject);
          }
        }
        else
        {
          ILoggerEx.Info(LoggingHelper.Logger, "Load project instance '{0}'...", path.NameWithoutExtension);
          var projectInstance = LoadProjectInstance(project, path, properties);
          
          var loadProjectTargetErrors = new List<RdLoadError>();
          var loadProjectTargetWarnings = new List<RdLoadError>();
          var resultsByTarget = new Dictionary<string, ITaskItem[]>();

          BuildTargets(projectContext.Targets, project ,projectInstance, loadProjectTargetErrors, 
            loadProjectTargetWarnings, resultsByTarget);

          var realBindedProject = Bindings.Bind(project, projectInstance, loadProjectTargetErrors,
            loadProjectTargetWarnings, resultsByTarget);
          
          hosts.Add(realBindedProject);
        }

        // A null error marks success even when target builds reported errors; those travel inside
        // each host.
        return new RdProjectLoadResult(hosts, bindedProject, null);
      }
      catch (InvalidProjectFileException ex)
      {
        Cleanup(id, project, ex);

        var errorMessage = $"{ex.Message} at ({ex.LineNumber}:{ex.ColumnNumber})";
        return CreateRdProjectLoadResultFromError(errorMessage);
      }
      catch (PathTooLongException ex)
      {
        Cleanup(id, project, ex);

        // Fixed text; the exception itself reaches only the log, through Cleanup.
        var errorMessage = "Path to project file or project components is too long";
        return CreateRdProjectLoadResultFromError(errorMessage);
      }
      catch (Exception ex)
      {
        Cleanup(id, project, ex);

        return CreateRdProjectLoadResultFromError(ex.Message);
      }
    }

    private void BuildTargets(List<string> contextTargets, Project project, 
      ProjectInstance projectInstance, List<RdLoadError> targetErrors,
      List<RdLoadError> targetWarnings, Dictionary<string, ITaskItem[]> resultsByTarget)
    {
      // Requested targets the project does not define are dropped without notice. If none remain,
      // no build runs and the output collections stay as passed in.
      var targets = contextTargets.Where(x => project.Targets.ContainsKey(x)).ToArray();
      if (targets.IsEmpty())
        return;

      ILoggerEx.Info(LoggingHelper.Logger, "Build targets [{0}]...", targets.AggregateString(","));
      Exception buildException = null;

      var logger = new ProjectsManagerLogger();

      // The build runs on its own thread so the caller can stop waiting at the timeout. The thread
      // writes resultsByTarget and buildException, which are read only after Join returns.
      var buildTargetsThread = new Thread(() =>
      {
        try
        {
          ILoggerEx.Info(LoggingHelper.Logger, "Run build targets...");
          var loggers = new ILogger[] {logger, LoggerService.RedirectingLogger};
          var buildParameters = new BuildParameters() {Loggers = loggers};
          var buildResult = BuildManager.Build(buildParameters, new BuildRequestData(projectInstance, targets));
          ILoggerEx.Info(LoggingHelper.Logger, "Build targets was finished");
          foreach (var result in buildResult.ResultsByTarget)
          {
            // Only each target's output items are kept, not its result code.
            resultsByTarget[result.Key] = result.Value.Items;
          }
        }
        catch (Exception ex)
        {
          // After an abort, the ThreadAbortException is recorded here too, which selects the
          // timeout message below.
          buildException = ex;
          ILoggerEx.Error(LoggingHelper.Logger, ex);
        }
      });

      buildTargetsThread.Start();

      // Five minutes, reported below as 300000 ms.
      var buildTimeout = TimeSpan.FromMinutes(5);
      var buildFinished = buildTargetsThread.Join(buildTimeout);
      if (!buildFinished)
      {
        // The aborted thread is joined until it ends. The BuildManager is then replaced, so later
        // builds don't use the one whose build was interrupted.
        buildTargetsThread.Abort();
        buildTargetsThread.Join();
        BuildManager = new BuildManager();
      }
      
      targetErrors.AddRange(logger.BuildErrors);
      targetWarnings.AddRange(logger.BuildWarnings);

      if (buildException != null)
      {
        // A timeout becomes one error carrying the stack trace; any other failure adds just its
        // message. Both have no task, target or file, and position 0,0.
        var errorMsg = buildException is ThreadAbortException
          ? $"Can't evaluate targets in {buildTimeout.TotalMilliseconds} ms: {buildException.StackTrace}"
          : buildException.Message;
        var rdLoadError = new RdLoadError(errorMsg, null, null, null, 0, 0);
        targetErrors.Add(rdLoadError);
      }
    }

    /// <summary>
    /// Returns an empty array when TargetFrameworks is unset or empty, which keeps the caller on
    /// the single-project branch.
    /// </summary>
    private string[] GetMultipleTargetFrameworks(Project project)
    {
      var targetFramework = project.GetPropertyValue(TargetFrameworksProperty);
      if (!targetFramework.IsNullOrEmpty())
      {
        // Either semicolons or commas separate entries; empty entries are dropped, so "a;;b" gives
        // two.
        return targetFramework.Split(new[] {';', ','}, StringSplitOptions.RemoveEmptyEntries);
      }
      
      return new string [0];
    }

    private RdProjectLoadResult CreateRdProjectLoadResultFromError(string error)
    {
      // Shared by every catch in LoadOrReloadInternal: no hosts, no bound project and one error
      // without a location.
      var loadError = new RdLoadError(error, null, null, null, 0, 0);
      return new RdProjectLoadResult(new List<RdProject>(), null, loadError);
    }

    private void Cleanup(RdProjectId id, Project project, Exception ex)
    {
      myProjects[id] = null;
      ILoggerEx.Error(LoggingHelper.Logger, ex);
      // The Contains check skips a project that a later Load already removed, such as the outer
      // project after a per-framework pass.
      if (project != null && ProjectCollection.LoadedProjects.Contains(project))
        ProjectCollection.UnloadProject(project);
    }

    public ProjectInstance LoadProjectInstance(Project project, FileSystemPath location, Dictionary<string, string> properties)
    {
      // Creates the build-ready instance through the current BuildManager, the same one
      // BuildTargets then builds with.
      return BuildManager.GetProjectInstanceForBuild(project);
    }

    [NotNull]
    public ICollection<RdProjectProperty> EvaluateProjectProperties(
      [NotNull] string projectFilePath,
      [NotNull] Dictionary<string, string> properties)
    {
      try
      {
        ILoggerEx.Info(LoggingHelper.Logger, "Evaluate project properties '{0}'...", projectFilePath);
        var path = FileSystemPath.TryParse(projectFilePath);
        // This project is registered under no id and stays in the collection until a later Load of
        // the same path unloads it.
        var project = Load(path, properties);
        var projectInstance = LoadProjectInstance(project, path, properties);
        
        return Bindings.BindProperties(project.Properties, projectInstance.Properties);
      }
      catch (Exception ex)
      {
        // Any exception is logged and yields an empty collection rather than propagating.
        ILoggerEx.Error(LoggingHelper.Logger, ex);
      }

      return EmptyList<RdProjectProperty>.InstanceList;
    }

    public ICollection<ProjectItem> GetItems(RdProjectId id)
    {
      var project = myProjects[id];
      // These are the evaluated items of the outer project, not of any per-framework evaluation.
      return project.Items;
    }
    
    public RdProjectFileContent GetProjectFile(RdProjectId id)
    {
      var project = myProjects[id];
      return new RdProjectFileContent(project.FullPath, GetProjectFile(project.Xml));
    }

    public RdProjectFileContent GetProjectFile(RdProjectId id, string importProject)
    {
      var project = myProjects[id];
      // Matches the import's unevaluated Project attribute or the imported file's full path.
      // Single throws when no import matches or more than one does, for example a file imported
      // twice.
      var resolvedImport = project.Imports.Single(x => x.ImportingElement.Project == importProject || x.ImportedProject.FullPath == importProject);
      return new RdProjectFileContent(resolvedImport.ImportedProject.FullPath, GetProjectFile(resolvedImport.ImportedProject));
    }

    public static string GetProjectFile(ProjectRootElement element)
    {
      var encoding = element.Encoding;

      using (var stream = new MemoryStream())
      using (var writer = new StreamWriter(stream, encoding))
      {
        element.Save(writer);
        var projectText = encoding.GetString(stream.ToArray());
        var preambleText = encoding.GetString(encoding.GetPreamble());

        // StreamWriter writes the encoding's preamble first, such as the UTF-8 byte-order mark,
        // and it is stripped here so callers get plain text. An encoding with no preamble leaves
        // the text unchanged.
        if (projectText.StartsWith(preambleText))
          projectText = projectText.Remove(0, preambleText.Length);

        return projectText;
      }
    }

    public void Unload(RdProjectId id)
    {
      // Throws KeyNotFoundException for an unregistered id; a registered but unloaded id only
      // logs.
      var path = myProjectPaths[id];
      var projectForUnload = myProjects[id];
      if (projectForUnload != null)
      {
        ILoggerEx.Info(LoggingHelper.Logger, "Unload existing project '{0}'...", path.NameWithoutExtension);
        // Same steps as a reload: unloads from the collection, clears internal structures and
        // resets build caches.
        Unload(projectForUnload);
        myProjects[id] = null;
      }
      else
      {
        ILoggerEx.Info(LoggingHelper.Logger, "Skip unload existing project, project not found...");
      }
    }
  }

  /// <summary>
  /// Attached to each target build in BuildTargets. It turns errors and warnings into RdLoadError
  /// entries tagged with the target and task running at that moment.
  /// </summary>
  public class ProjectsManagerLogger : ILogger
  {
    /// <summary>
    /// Filled on the build thread; BuildTargets reads them only after that thread has ended.
    /// </summary>
    public readonly List<RdLoadError> BuildErrors = new List<RdLoadError>();
    public readonly List<RdLoadError> BuildWarnings = new List<RdLoadError>();
    
    private IEventSource myEventSource;
    /// <summary>
    /// One slot each: a start event sets it and any finish event clears it. A message raised after
    /// a nested target ends therefore carries no target name.
    /// </summary>
    private string myCurrentTarget;
    private string myCurrentTask;

    public void Initialize(IEventSource eventSource)
    {
      myEventSource = eventSource;

      myEventSource.TargetStarted += EventSourceOnTargetStarted;
      myEventSource.TargetFinished += EventSourceOnTargetFinished;
      myEventSource.TaskStarted += EventSourceOnTaskStarted;
      myEventSource.TaskFinished += EventSourceOnTaskFinished;
      myEventSource.ErrorRaised += EventSourceOnErrorRaised;
      myEventSource.WarningRaised += EventSourceOnWarningRaised;
    }

    public void Shutdown()
    {
      // Detaches the handlers Initialize attached. Calling it before Initialize fails because the
      // event source is still null.
      myEventSource.TargetStarted -= EventSourceOnTargetStarted;
      myEventSource.TargetFinished -= EventSourceOnTargetFinished;
      myEventSource.TaskStarted -= EventSourceOnTaskStarted;
      myEventSource.TaskFinished -= EventSourceOnTaskFinished;
      myEventSource.ErrorRaised -= EventSourceOnErrorRaised;
      myEventSource.WarningRaised -= EventSourceOnWarningRaised;
    }

    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }

    private void EventSourceOnTaskFinished(object sender, TaskFinishedEventArgs args)
    {
      myCurrentTask = null;
    }

    private void EventSourceOnTaskStarted(object sender, TaskStartedEventArgs args)
    {
      myCurrentTask = args.TaskName;
    }

    private void EventSourceOnTargetFinished(object sender, TargetFinishedEventArgs args)
    {
      myCurrentTarget = null;
    }

    private void EventSourceOnTargetStarted(object sender, TargetStartedEventArgs args)
    {
      myCurrentTarget = args.TargetName;
    }

    private void EventSourceOnErrorRaised(object sender, BuildErrorEventArgs args)
    {
      // Message, file and position come from the event, while task and target come from the latest
      // start events.
      var rdLoadError = new RdLoadError(args.Message, myCurrentTask, myCurrentTarget, args.File, args.LineNumber, args.ColumnNumber);
      BuildErrors.Add(rdLoadError);
    }

    private void EventSourceOnWarningRaised(object sender, BuildWarningEventArgs args)
    {
      var rdLoadError = new RdLoadError(args.Message, myCurrentTask, myCurrentTarget, args.File, args.LineNumber, args.ColumnNumber);
      BuildWarnings.Add(rdLoadError);
    }
  }
}
