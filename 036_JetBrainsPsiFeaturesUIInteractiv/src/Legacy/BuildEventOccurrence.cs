/*
 * Wraps one solution build event (output, status, warning, error or console message) as a
 * search-result occurrence that can be grouped and navigated to. The constructor runs under a read
 * lock and first tries to resolve the event's file path to a project file and turn its line and
 * column into a document text range. If that fails, it falls back to an occurrence tied only to
 * the owning project, with navigation turned off. Both paths end in InitCommon, which stores the
 * range and owner and, depending on the feature flags, records document coordinates and the
 * containing member, type and namespace. A DocumentForFileCache shared across constructions reuses
 * the last loaded document, and Navigate recomputes offsets from the event when neither flag was
 * set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Markup;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  public class BuildEventOccurrence : IOccurrence, INavigatable
  {
    /// <summary>
    /// Holds exactly one project file and its document, so occurrences built one after another for
    /// the same file share one document lookup; asking for a different file replaces the entry.
    /// </summary>
    public class DocumentForFileCache
    {
      private IDocument myDocument;

      private IProjectFile myProjectFile;


      [NotNull]
      public IDocument GetDocument([NotNull] IProjectFile profile)
      {
        if (profile == null) throw new ArgumentNullException("profile");

        // A hit with a null document raises instead of returning null, which keeps the NotNull
        // contract on the result.
        if (Equals(myProjectFile, profile))
          return myDocument ?? throw new InvalidOperationException(
            string.Format("There is a file cached, but no document for it."));

        // Clear cache to avoid two documents cache in different sessions
        myProjectFile = null;
        myDocument = DocumentManager.GetInstance(profile.GetSolution()).GetOrCreateDocument(profile);
        // The file is recorded only after the document lookup returns, so a throwing lookup leaves
        // the cache empty instead of pairing the new file with the old document.
        myProjectFile = profile;
        return myDocument;
      }
    }


    // --------------------
    // IBuildEventOccurrence

    [Flags]
    public enum FeatureFlags
    {
      /// <summary>
      /// Track the info from begin-sol-build-evt to support dynamic location changes.
      /// </summary>
      TrackLocationChanges = 1 << 0,
      /// <summary>
      /// Also makes InitCommon bind the range to its containing member, type and namespace; either
      /// flag makes InitWithLocation compute real document offsets instead of keeping the raw line
      /// number.
      /// </summary>
      GroupBuildResultsByMembers = 1 << 1
    }


    private SolBuildEvent myBuildEvent;

    /// <summary>
    /// Zero-based line and column of the range start, set only with TrackLocationChanges and a
    /// project-file owner; null otherwise, in which case the presenter falls back to the event's
    /// own numbers.
    /// </summary>
    private DocumentCoords? myDocumentCoords;

    private readonly FeatureFlags myFeatureFlags;

    private bool myIsValid;

    private IDeclaredElementEnvoy myNamespace;

    [CanBeNull]
    private ProjectModelElementEnvoy myProjectElementEnvoy;

    private string myTextInLine;

    /// <summary>
    /// Holds real document offsets when they were computed; otherwise an empty range at offset 0,
    /// an empty range whose offset is the raw line number, or a default range.
    /// </summary>
    private TextRange myTextRange;

    private IDeclaredElementEnvoy myTypeElement;

    private IDeclaredElementEnvoy myTypeMember;

    private ISolution mySolution;


    // --------------------
    // IOccurrence

    private OccurrenceMergeContext myMergeContext;

    /// <summary>
    /// Cleared only by InitWithoutLocation, for occurrences that point at a project rather than a
    /// file.
    /// </summary>
    private bool myCanNavigate = true;


    public BuildEventOccurrence(
      [NotNull] SolBuildEvent evt,
      [NotNull] IProjectModelElement project,
      [NotNull] DocumentForFileCache doccache,
      FeatureFlags featureflags)
    {
      if (evt == null) throw new ArgumentNullException("evt");
      if (project == null) throw new ArgumentNullException("project");
      if (doccache == null) throw new ArgumentNullException("doccache");

      myFeatureFlags = featureflags;

      // Both init paths read the project model and documents, so they run inside one read lock.
      using (ReadLockCookie.Create())
      {
        // InitWithLocation returns false when the event carries no file, or when the file matches
        // no project file in the solution.
        if (!InitWithLocation(evt, project, doccache))
          InitWithoutLocation(evt, project, doccache);
      }
    }


    [NotNull]
    public SolBuildEvent BuildEvent => myBuildEvent;

    public DocumentCoords? DocumentCoords => myDocumentCoords;


    [CanBeNull]
    public IProjectFile GetProjectFileFromEnvoy()
    {
      // Yields null when the element is no longer valid or is not a project file, for example when
      // the owner is a project.
      return myProjectElementEnvoy?.GetValidProjectElement() as IProjectFile;
    }


    /// <summary>
    /// The owner may be null, because InitWithoutLocation passes a non-project element through an
    /// "as" cast.
    /// </summary>
    private void InitCommon(
      [CanBeNull] IProjectModelElement owner,
      TextRange range,
      [NotNull] SolBuildEvent evt,
      [NotNull] DocumentForFileCache doccache)
    {
      if (evt == null) throw new ArgumentNullException("evt");
      if (doccache == null) throw new ArgumentNullException("doccache");
      if (owner != null && !owner.IsValid()) throw new ArgumentException("The project fiel is invalid.", "owner");
      if (!range.IsValid) throw new ArgumentException("The text range is invalid.", "range");

      myTextRange = range;
      myBuildEvent = evt.NotNull("evt");
      if (owner != null)
      {
        // An envoy is kept instead of the element so later calls can re-resolve it and see when it
        // has become invalid.
        myProjectElementEnvoy = new ProjectModelElementEnvoy(owner);
        mySolution = owner.GetSolution();
      }

      myIsValid = true;

      var projectFile = owner as IProjectFile;
      // With a line-number-only range, StartOffset is the line number itself, so coordinates are
      // taken at that offset.
      if ((myFeatureFlags & FeatureFlags.TrackLocationChanges) != 0 && projectFile != null)
      {
        var document = doccache.GetDocument(projectFile);
        var documentCoords = document.GetCoordsByOffset((DocOffset)range.StartOffset);
        myDocumentCoords = documentCoords;
        myTextInLine = document.GetLineText(documentCoords.Line);
      }

      var psiFile = projectFile?.ToSourceFile();
      if ((myFeatureFlags & FeatureFlags.GroupBuildResultsByMembers) != 0 && psiFile != null)
      {
        try
        {
          // Binding resolves code, so the file's resolve context is set up for the duration of the
          // call.
          using (CompilationContextCookie.GetOrCreate(psiFile.GetResolveContext()))
          {
            // Fills the three envoys; they stay null when the flag is off or the project file has
            // no PSI source file.
            ContainingMemberManager
              .GetInstance(psiFile)
              .BindToPsi(psiFile, KnownLanguage.ANY, range,
                out myTypeMember, out myTypeElement, out myNamespace);
          }
        }
        catch (OperationCanceledException)
        {
          // Ignore.
        }
      }
    }


    private bool InitWithLocation(
      [NotNull] SolBuildEvent evt,
      [NotNull] IProjectModelElement promelem,
      [NotNull] DocumentForFileCache doccache)
    {
      if (evt == null) throw new ArgumentNullException("evt");
      if (promelem == null) throw new ArgumentNullException("promelem");
      if (doccache == null) throw new ArgumentNullException("doccache");

      var evt2 = evt as SolBuildEventWithLocation;
      if (evt2 == null || evt2.File == null)
        return false;

      // An absolute path is looked up directly. A relative path is tried against the project
      // folder (only when the element is a project) and then the solution folder, and matches from
      // both are collected, so a project-relative match comes first.
      var file = FileSystemDefinition.TryParse(evt2.File);
      var project = promelem as IProject;
      var solution = promelem.GetSolution();

      var items = new FrugalLocalList<IProjectFile>();
      if (file.IsAbsolute)
        items.AddRange(solution.FindProjectItemsByLocation(IPathEx.AssertAbsolute(file).ToVirtualFileSystemPath())
          .OfType<IProjectFile>());
      else
      {
        // Assume the path is relative to the owner project location.
        if (project != null)
          items.AddRange(solution
            .FindProjectItemsByLocation(file.MakeAbsoluteBasedOn(project.Location)).OfType<IProjectFile>());

        // Assume the path is relative to that of the solution.
        items.AddRange(solution.FindProjectItemsByLocation(file.MakeAbsoluteBasedOn(solution.SolutionDirectory))
          .OfType<IProjectFile>());
      }

      if (items.IsEmpty)
        return false;

      var projectFile = items.First();
      // A line number of 0 means the event has no line, so the range is an empty one at the start
      // of the file.
      if (evt2.LineNumber == 0)
      {
        InitCommon(projectFile, new TextRange(0), evt, doccache);
        return true;
      }
      // This line-number-only range is kept unless a flag is set and the conversion below
      // succeeds.
      var textRange = new TextRange(evt2.LineNumber);

      if ((myFeatureFlags & (FeatureFlags.TrackLocationChanges | FeatureFlags.GroupBuildResultsByMembers)) != 0)
      {
        var document = doccache.GetDocument(projectFile);
        try
        {
          var lineNumber = evt2.LineNumber;
          var columnNumber = evt2.ColumnNumber;
          int startOffset;
          try
          {
            startOffset = GetOffsetByCoords(document, lineNumber, columnNumber, 1);
          }
          catch (ArgumentOutOfRangeException)
          {
            startOffset = GetOffsetByCoords(document, lineNumber, columnNumber, 0);
          }

          var evtEndLineNumber = evt2.EndLineNumber;
          var endColumnNumber = evt2.EndColumnNumber;
          int endOffset;
          // Without an end line the range is empty at the start offset.
          if (evt2.EndLineNumber == 0)
            endOffset = startOffset;
          else
          {
            try
            {
              endOffset = GetOffsetByCoords(document, evtEndLineNumber, endColumnNumber, 1);
            }
            catch (ArgumentOutOfRangeException ex)
            {
              Logger.DropException(ex);
              endOffset = GetOffsetByCoords(document, evtEndLineNumber, endColumnNumber, 0);
            }
          }

          textRange = new TextRange(startOffset, endOffset);
        }
        catch (ArgumentOutOfRangeException ex)
        {
          Logger.DropException(ex);
        }
      }

      InitCommon(projectFile, textRange, evt, doccache);
      return true;
    }

    private static int GetOffsetByCoords(IDocument document, int lineNumber, int columnNumber, int shift)
    {
      return document.GetOffsetByCoords(new DocumentCoords((Int32<DocLine>)(lineNumber - shift),
        (Int32<DocColumn>)((columnNumber > 0 ? columnNumber : 1) - shift)));
    }

    /// <summary>
    /// Only a project is kept as owner; any other element becomes a null owner.
    /// </summary>
    private void InitWithoutLocation(SolBuildEvent evt, IProjectModelElement promelem, DocumentForFileCache doccache)
    {
      // Treat it as a generic message that relates to the project file only.
      var proj = promelem as IProject;

      myCanNavigate = false;
      InitCommon(proj, new TextRange(), evt, doccache);
    }

    public string DumpToString()
    {
      // Serializes the build event to a XAML string.
      return XamlWriter.Save(BuildEvent);
    }


    // --------------------
    // IOccurrenceData


    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public IMenuItemDescriptor Describe()
    {
      return null;
    }

    public bool Navigate(
      ISolution solution,
      PopupWindowContextSource windowContext,
      bool transferFocus,
      TabOptions tabOptions
    )
    {
      // Occurrences built without a location report that navigation did not happen.
      if (!myCanNavigate)
        return false;

      var projectFile = GetProjectFileFromEnvoy();

      if (projectFile == null)
        return false;
      // Events attached to the project's own project file are not navigated to.
      if (projectFile == projectFile.GetProject().ProjectFile)
        return false;

      var textRange = TextRange;
      var buildEvent = BuildEvent as SolBuildEventWithLocation;
      if (buildEvent != null && (myFeatureFlags & (FeatureFlags.TrackLocationChanges | FeatureFlags.GroupBuildResultsByMembers)) == 0)
      {
        var document = new DocumentForFileCache().GetDocument(projectFile);
        var line = ((Int32<DocLine>)(buildEvent.LineNumber - 1)).Limited(Int32<DocLine>.O, document.GetLineCount() - 1);
        var column = Int32<DocColumn>.Min((Int32<DocColumn>)((buildEvent.ColumnNumber > 0 ? buildEvent.ColumnNumber : 1) - 1), document.GetLineLength(line));
        var startOffset = document.GetOffsetByCoords(new DocumentCoords(line, column));
        int endOffset;
        if (buildEvent.EndLineNumber == 0)
          endOffset = startOffset;
        else
        {
          // The end line is capped at the last line, and its column at that line's length.
          var endLine = Int32<DocLine>.Min((Int32<DocLine>)(buildEvent.EndLineNumber - 1), document.GetLineCount() - 1);
          var endColumn = Int32<DocColumn>.Min((Int32<DocColumn>)((buildEvent.EndColumnNumber > 0 ? buildEvent.EndColumnNumber : 1) - 1), document.GetLineLength(endLine));
          endOffset = document.GetOffsetByCoords(new DocumentCoords(endLine, endColumn));
        }

        textRange = new TextRange(startOffset, endOffset);
      }

      // An invalid range is swapped for a default one so the file still opens.
      if (!textRange.IsValid)
        textRange = new TextRange();

      // When the event names a target framework, the file is opened in that framework's context.
      var targetFramework = StringUtil.IsNullOrEmpty(myBuildEvent.TargetFramework) ? null : TargetFrameworkId.Create(myBuildEvent.TargetFramework);

      var projectFileTextRange = new ProjectFileTextRange(projectFile, textRange, targetFramework);
      return projectFileTextRange.Navigate(windowContext, transferFocus);
    }


    // --------------------
    // IOccurrence


    public bool IsValid => myIsValid;

    public IDeclaredElementEnvoy GetNamespace()
    {
      return myNamespace;
    }

    public OccurrenceType OccurrenceType => OccurrenceType.DefinitionOccurrence;

    public TextRange TextRange => myTextRange;

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public OccurrenceMergeContext MergeContext => myMergeContext ?? (myMergeContext = new OccurrenceMergeContext(this));


    [CanBeNull]
    public ProjectModelElementEnvoy GetProjectModelElementEnvoy()
    {
      return myProjectElementEnvoy;
    }

    public IDeclaredElementEnvoy GetTypeElement()
    {
      return myTypeElement;
    }

    public IDeclaredElementEnvoy GetTypeMember()
    {
      return myTypeMember;
    }


    public ISolution GetSolution()
    {
      return mySolution;
    }
  }
}
