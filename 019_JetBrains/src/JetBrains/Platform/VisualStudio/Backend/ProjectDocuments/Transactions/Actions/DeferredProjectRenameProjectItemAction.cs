/*
 * Renames project items and also sends the change to the project host. Prepare saves the current
 * text of every file being renamed and opens one host update session per item, then runs the base
 * Prepare. Commit runs the base commit, commits every session, and then writes each saved text
 * back to the file's location. Prepare must run before Commit, because otherwise there are no
 * sessions or saved texts to apply.
 */
using System.Collections.Generic;
using JetBrains.Collections;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectRenameProjectItemAction : StandaloneRenameAction
  { 
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    private readonly DocumentManager myDocumentManager;
    private readonly ISolutionConfigurationAndPlatform myActiveConfigurationAndPlatform;

    private readonly List<IProjectHostEditItemSession> mySessions = new List<IProjectHostEditItemSession>();
    /// <summary>
    /// Text of each renamed file, taken in Prepare before any rename step runs and written back in
    /// Commit.
    /// </summary>
    private readonly Dictionary<IProjectFile, string> myOldTexts = new Dictionary<IProjectFile, string>();

    public DeferredProjectRenameProjectItemAction(IProjectItem projectItem, string newName, IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk, DocumentManager documentManager, ISolutionConfigurationAndPlatform activeConfigurationAndPlatform, bool renameDependant) : base(projectItem, newName, renameDependant)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myDocumentManager = documentManager;
      myActiveConfigurationAndPlatform = activeConfigurationAndPlatform;
    }

    public override void Prepare()
    {
      // Covers every key of ProjectItemData, which includes dependents when the base action
      // collected them.
      foreach (var projectItem in ProjectItemData.Keys)
      {
        var projectFile = projectItem as IProjectFile;
        if (projectFile != null)
        {
          var document = myDocumentManager.GetOrCreateDocument(projectFile);
          // Indexer assignment, so a file seen twice keeps its last text and raises no
          // duplicate-key error.
          myOldTexts[projectFile] = document.GetText();
        }

        // Runs for folders as well as files, so every item gets an update session even if it has
        // no saved text.
        myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(projectItem.GetProject()?.ToProjectSearchDescriptor(), myActiveConfigurationAndPlatform, (host, mark) => mySessions.Add(host.UpdateItem(mark, projectItem)));
      }
      // Texts and sessions are captured before the base Prepare runs.
      base.Prepare();
    }

    public override void Commit()
    {
      // Order matters: base rename, then host sessions, then text restore.
      base.Commit();
      foreach (var session in mySessions)
      {
        session.Commit();
      }

      foreach (var (file, text) in myOldTexts)
      {
        // A file whose document returned null text is skipped, so its content on disk is left as
        // is.
        if (text != null)
        {
          // Writes to file.Location as it reads after the base and session commits have run.
          file.Location.WriteAllText(text);
        }
      }
    }
  }
}
