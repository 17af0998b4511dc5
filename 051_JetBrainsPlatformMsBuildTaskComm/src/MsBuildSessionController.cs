/*
 * Runs the host side of the MSBuild model: it connects to the IDE, ties logging to the model's
 * settings, and serves each session the IDE sets, blocking the calling thread until the connection
 * ends. Start owns the connection lifetime. Each session gets a lifetime nested in it, which ends
 * when the next session arrives or when Start returns. Serve picks a host by session class, and
 * ServeProjectModel routes each project call to one ProjectsManager per session.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Platform.MsBuild.TaskCommon.Build;
using JetBrains.Platform.MsBuild.TaskCommon.ProjectModel;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.MsBuild.TaskCommon
{
  /// <summary>
  /// Serves the IDE's sessions: connects to the IDE's port on this machine, logs to the path given at the level
  /// and to the additional loggers that the IDE sets, and hosts the session that the IDE puts in the model, each
  /// until the next one, until the connection ends.
  /// </summary>
  public class MsBuildSessionController
  {
    private readonly ILogger myLogger = Logger.GetLogger("Controller");
    /// <summary>
    /// Lifetime of the session being served. It is replaced each time model.Session changes.
    /// </summary>
    private LifetimeDefinition mySessionLifetime;

    public void Start(string loggerPath, string port)
    {
      LoggerService.Initialize(loggerPath);
      // Root lifetime for the connection. The finally block ends it even when parsing the port or
      // connecting throws.
      var definition = JetBrains.DataFlow.Lifetimes.Define((string) null, null);
      try
      {
        var lifetime = definition.Lifetime;
        // port must parse as an int; otherwise int.Parse throws and the finally block still ends
        // the lifetime.
        var wire = SocketWire.Connect(lifetime, int.Parse(port));
        myLogger.Info("Connected to port {0}", port);
        var disconnected = new ManualResetEvent(false);
        // Releases the wait below once the connection terminates.
        wire.Connection.OnTermination(() => disconnected.Set());

        var model = new MsBuildModel.MsBuildModel(lifetime, new Protocol(new Serializers(), new Identities(false), wire));
        model.LoggingLevel.Advise(lifetime, LoggerService.ChangeVerbosity);
        model.AdditionalLoggers.View(lifetime, (loggerLifetime, id, logger) =>
        {
          LoggerService.AddAdditionalLogger(id, logger);
          loggerLifetime.AddAction(() => LoggerService.RemoveAdditionalLogger(id));
        });
        model.Session.Advise(lifetime, session =>
        {
          // Ends the previous session's lifetime first, so its handlers and project registrations
          // go before the new session is served.
          mySessionLifetime?.Terminate();
          mySessionLifetime = JetBrains.DataFlow.Lifetimes.Define(lifetime);
          Serve(mySessionLifetime.Lifetime, session);
        });
        // Set only after every handler above is subscribed, so the IDE sees the host ready once
        // logging and session handling are in place.
        model.Initialized.Value = true;

        disconnected.WaitOne();
        myLogger.Info("Disconnected");
      }
      finally
      {
        // Ending the root lifetime also ends the current session lifetime nested in it.
        definition.Terminate();
      }
    }

    private void Serve(Lifetime lifetime, Session session)
    {
      // session can be null; the log then shows no name and no case below matches.
      myLogger.Info("Session {0}", session?.GetType().Name);
      switch (session)
      {
        case BuildSession buildSession:
          new BuildSessionHost(buildSession);
          break;
        case ProjectModelSession projectModelSession:
          ServeProjectModel(lifetime, projectModelSession);
          break;
        case RdEditProjectPropertiesSession editPropertiesSession:
          new MsBuildEditProjectPropertiesHost(new ProjectCollectionFactory(editPropertiesSession.ToolsetContext))
            .HandleSession(lifetime, editPropertiesSession, editPropertiesSession.ToolsetContext);
          break;
      }
    }

    /// <summary>
    /// A project put in the session's map is registered with its calls; taken out, it is unloaded and unregistered.
    /// </summary>
    private static void ServeProjectModel(Lifetime lifetime, ProjectModelSession session)
    {
      // One manager per project model session, shared by every project put in its map.
      var manager = new ProjectsManager(new ProjectCollectionFactory(session.ToolsetContext));
      session.EvaluateProperties.Set(request => new ProjectPropertiesSet(manager.EvaluateProjectProperties(request.ProjectFilePath, ToDictionary(request.Properties)).ToList()));
      // Runs for each project put in the map. projectLifetime ends when the project is taken out
      // or the session lifetime ends.
      session.Projects.View(lifetime, (projectLifetime, id, project) =>
      {
        manager.RegisterProject(id, FileSystemPath.Parse(project.Path));
        projectLifetime.AddAction(() =>
        {
          // Unloads before unregistering, so the manager still knows the id while unloading.
          manager.Unload(id);
          manager.UnregisterProject(id);
        });
        project.Load.Set(context => manager.LoadOrReload(id, context));
        project.GetItems.Set(_ => new GetItemsResult(manager.GetItems(id).Bind()));
        // With no ImportProject the project's own file is returned; otherwise the named import of
        // that project.
        project.GetProjectFile.Set(context => new RdGetProjectFileResult(context.ImportProject == null ? manager.GetProjectFile(id) : manager.GetProjectFile(id, context.ImportProject)));
        project.AddItem.Set(context => manager.AddItem(id, context.ItemId, ToDictionary(context.Metadata)));
        project.UpdateItem.Set(context => manager.UpdateItem(id, context.ItemId, context.ItemType, context.UnevaluatedInclude));
        project.UpdateItemWithMetadata.Set(context => manager.UpdateItem(id, context.ItemId, context.ItemType, context.UnevaluatedInclude, ToDictionary(context.Metadata)));
        // Calls with no result answer with Unit.Instance.
        project.RemoveItem.Set(context =>
        {
          manager.RemoveItem(id, context.ItemId);
          return Unit.Instance;
        });
        project.AddImport.Set(context =>
        {
          manager.AddImport(id, context);
          return Unit.Instance;
        });
        project.RemoveImport.Set(importId =>
        {
          manager.RemoveImport(id, importId);
          return Unit.Instance;
        });
        project.SaveProperties.Set(context =>
        {
          manager.SaveProperties(id, context);
          return Unit.Instance;
        });
      });
    }

    /// <summary>
    /// Property names become keys; a name given twice makes Enumerable.ToDictionary throw
    /// ArgumentException.
    /// </summary>
    private static Dictionary<string, string> ToDictionary(IEnumerable<RdInputProperty> properties) => properties.ToDictionary(x => x.Name, x => x.Value);
  }
}
