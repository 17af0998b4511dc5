using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Transaction;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.FileTypes
{
  /// <summary>
  /// Maps the editor used to open a file onto a project file type when the file's extension has no
  /// known type, then re-types every matching file in the solution.
  /// </summary>
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  [RdExt]
  public class ProjectTypeMapperFromEditor : RdExtReflectionBindableBase, IProjectTypeMapperFromEditor
  {
    /// <summary>
    /// Keyed by editor GUID; an entry holds a null extension when the editor implies one type for
    /// any extension.
    /// </summary>
    private readonly OneToListMap<Guid, (string, ProjectFileType)> myEditorsToExtensions = new OneToListMap<Guid, (string, ProjectFileType)>();

    private readonly ISolution mySolution;
    private readonly VsProjectFileExtensionMapping myVSExtensionMapping;
    private readonly IProjectFileExtensions myProjectFileExtensions;

    public ProjectTypeMapperFromEditor(
      Lifetime lifetime,
      RdShell rd,
      ISolution solution,
      StandardEditorsToFileTypeConverter converter,
      VsProjectFileExtensionMapping vsExtensionMapping,
      IProjectFileExtensions projectFileExtensions)
    {
      rd.InitBind(this, lifetime);
      mySolution = solution;
      myVSExtensionMapping = vsExtensionMapping;
      myProjectFileExtensions = projectFileExtensions;

      // Build up the GUID to extensions/type map
      foreach (var (editorId, fileType, extension) in converter.EditorsMap)
        myEditorsToExtensions.Add(editorId, (extension, fileType));
    }

    public void TryDefineProjectTypeMapping(IProjectFileSearchDescriptor projectFile, Guid editorGuid)
    {
      var extensionWithDot = projectFile.Location.ExtensionWithDot;
      if (!myProjectFileExtensions.GetFileType(extensionWithDot).IsNullOrUnknown())
      {
        return;
      }

      // Editors absent from the converter's table give an empty list and no mapping.
      var typesForFile = myEditorsToExtensions[editorGuid];
      if (typesForFile.Count == 0)
      {
        return;
      }
     
      // An entry whose extension matches wins; otherwise an editor with exactly one entry supplies
      // its type whatever the extension. With several entries and no match, no type is defined.
      var definedType = typesForFile.SingleItem(v =>
        string.Equals(v.Item1, extensionWithDot, StringComparison.OrdinalIgnoreCase)).Item2 ??
      typesForFile.SingleItem().Item2; //Specuial case - if mapping is single, we use it.


      // Rules that map an extension to Unknown stop here, so such files keep no type.
      if (definedType.IsNullOrUnknown())
      {
        return;
      }
      
      // This had dependency on ideShell, but is huge pain to get working currently as the lifeitme leaks to the file view tracker
      myVSExtensionMapping.OverrideMapping(extensionWithDot, definedType);
      // Runs under a read lock that may break a pending transaction; the write lock is taken
      // inside it.
      mySolution.Locks.ExecuteReadLockMaybeBreakingTransactionIfUnlucky("Project file type changed for *" + extensionWithDot,
        () =>
        {
          myVSExtensionMapping.Changed.Fire();

          // Find associated files
          var filesCollector = new FilesCollector(extensionWithDot);
          mySolution.Accept(filesCollector);

          // We have changed the layout, so open files might have to move between ExternalFiles and Solution. Send out a
          // file change event to make this happen
          using (mySolution.Locks.UsingWriteLock())
          {
            // Don't bother sending events to listeners - nobody listens to IProjectFile events, they listen for 
            // IProjectItem events, and we're pretending that we're only changing the file type, not replacing the file
            using (new ProjectModelBatchChangeCookie(mySolution, SimpleTaskExecutor.Instance))
            {
              foreach (var file in filesCollector.Files)
              {
                // Reporting each file as REPLACED at its own location and persistent ID makes
                // listeners reread its type, and open files can move between external files and
                // the solution.
                var itemChange = new ProjectItemChange(ProjectModelChange.EMPTY_DELTAS, file, file.ParentFolder,
                  ProjectModelChangeType.REPLACED, file.Location, file.GetPersistentID());
                ProjectModelChangeUtil.OnChange(mySolution.BatchChangeManager, itemChange);
              }
            }
          }
        });
    }

    /// <summary>
    /// Gathers every project file whose extension equals the given one under the file system's path
    /// comparison, which may be case-sensitive, unlike the editor lookup.
    /// </summary>
    protected class FilesCollector : RecursiveProjectVisitor
    {
      private readonly string myExtensionWithDot;
      public IList<IProjectFile> Files => myFiles;
      private readonly List<IProjectFile> myFiles = new List<IProjectFile>();

      public FilesCollector(string extensionWithDot)
      {
        myExtensionWithDot = extensionWithDot;
      }

      public override void VisitProjectFile(IProjectFile projectFile)
      {
        if (string.Equals(projectFile.Location.ExtensionWithDot, myExtensionWithDot,
          FileSystemDefinition.PathStringComparison))
        {
          myFiles.Add(projectFile);
        }
      }
    }
  }
}
