/*
 * Describes one call-stack frame as a navigable occurrence and shows it in menus. Construction
 * asks the frame's code context for its function name and module path, then remembers the project
 * whose file path equals that module path. The constructor for frames with source also keeps a
 * project file pointer and a document range. Navigate opens that range when it is present.
 * Otherwise it parses the function name as a stack-trace line and resolves it, loading the module
 * as an assembly when needed. StackFrameOccurrencePresenter renders the function name with its
 * container and signature dimmed, plus the owning project or module name.
 */
using System;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentModel;
using JetBrains.Interop.WinApi;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.IDE;
using JetBrains.IDE.StackTrace;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.StackTraces;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Parsers;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Util.NetFX.Media.Colors;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.ProjectModel.Resources;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.UI.RichText;
// MelbeTra disable LocalizableElement
namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class StackFrameOccurrence : IOccurrence, INavigatable
  {
    readonly ISolution mySolution;
    readonly string myBstrFunction;
    /// <summary>
    /// Frame address range in the same shape as StackFrame.PsysicalRange, so occurrences and frames
    /// can be compared.
    /// </summary>
    readonly PsysicalStackRange myPsysicalStackRange;
    [NotNull]
    readonly FileSystemPath myModulePath;
    /// <summary>
    /// Set only by the constructor that takes a project file; null means the frame has no known
    /// source location.
    /// </summary>
    readonly DocumentRange? myDocumentRange;
    [CanBeNull]
    readonly IProjectModelElementPointer myProjectModelElementPointer;
    /// <summary>
    /// Points to the project whose project file path equals the frame's module path; stays null
    /// when none matches.
    /// </summary>
    [CanBeNull]
    readonly IProjectModelElementPointer myModulePointer;

    public StackFrameOccurrence(ISolution solution, FRAMEINFO frame, int index, LibrarySymbolScope librarySymbolScope = LibrarySymbolScope.BOTH)
      : this(solution, frame, index)
    {
    }

    public StackFrameOccurrence(ISolution solution, FRAMEINFO frame, int index, IProjectFile projectFile, DocumentRange documentRange) 
      : this(solution, frame, index)
    {
      myProjectModelElementPointer = projectFile.CreatePointer();
      myDocumentRange = documentRange;
    }
    
    private StackFrameOccurrence(ISolution solution, FRAMEINFO frame, int index)
    {
      mySolution = solution;
      OccurrenceType = OccurrenceType.Usage;
      Index = index;
      myPsysicalStackRange = new PsysicalStackRange(frame.m_addrMin, frame.m_addrMax);
      // Goes through the assert helper if the frame cannot return its code context; both this call
      // and GetInfo must succeed before the info array is read.
      HResultHelpers.Assert(frame.m_pFrame.GetCodeContext(out var dc2));
      // A one-element array, because GetInfo fills storage supplied by the caller.
      var contextInfo = new CONTEXT_INFO[1];
      HResultHelpers.Assert(
        dc2.GetInfo(enum_CONTEXT_INFO_FIELDS.CIF_ALLFIELDS,
          contextInfo));

      var context = contextInfo[0];
      myBstrFunction = context.bstrFunction;
      
      // The module URL is read as a file system path; it serves both the project lookup below and
      // the assembly load in Navigate.
      myModulePath = FileSystemPath.Parse(context.bstrModuleUrl);
      var module = solution.FindProjectByProjectFilePath(myModulePath.ToVirtualFileSystemPath());
      if (module != null)
        myModulePointer = module.CreatePointer();
    }

    #region helpers

    public DocumentRange? DocumentRange => myDocumentRange;

    public int Index { get; }

    public PsysicalStackRange PsysicalStackRange => myPsysicalStackRange;

    public string BstrFunction => myBstrFunction;

    public OccurrenceType OccurrenceType { get; }

    public bool IsValid { get; set; }

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public ISolution GetSolution()
    {
      return mySolution;
    }

    [NotNull]
    public FileSystemPath ModulePath => myModulePath;

    [CanBeNull]
    public IProjectFile TryGetValidProjectFile()
    {
      return myProjectModelElementPointer.GetValidProjectElement(mySolution) as IProjectFile;
    }

    [CanBeNull]
    public IModule TryGetValidProject()
    {
      // A known project file's project wins; the module pointer is the fallback for frames without
      // source.
      var projectFile = TryGetValidProjectFile();
      if (projectFile != null)
        return projectFile.GetProject();

      return myModulePointer.GetValidProjectElement(mySolution) as IModule;
    }

    #endregion

    public bool Navigate(ISolution solution, PopupWindowContextSource windowContext, bool transferFocus, TabOptions tabOptions = TabOptions.Default)
    {
      // Frames with source go straight to their stored range and skip symbol lookup.
      if (myDocumentRange != null)
        return myDocumentRange.Value.Navigate(solution, transferFocus, windowContext, tabOptions);

      // First try: parse the function name and resolve it against the full library scope.
      var identifierNode = TryResolveMainCandidate(solution, LibrarySymbolScope.FULL);
      var declaredElement = identifierNode?.ResolveState.MainCandidate;
      if (declaredElement == null)
      {
        IAssemblyFile assemblyFile;
        // The assembly file is created under a write lock, and then used outside it.
        using (WriteLockCookie.Create())
        {
          assemblyFile = solution.GetComponent<AssemblyFactory>().GetOrCreateAssemblyFile(myModulePath.ToAssemblyLocation());
        }

        var service = solution.GetPsiServices();
        var psiModule = service.Modules.GetPrimaryPsiModule(assemblyFile.Assembly, assemblyFile.Assembly.TargetFrameworkId);
        var symbolScope = service.Symbols.GetSymbolScope(psiModule);
        // The lookup is retried with the module's own symbol scope only when the caches are ready;
        // otherwise declaredElement stays null and nothing opens.
        if (service.Caches.WaitForCaches(Strings.ExternalStackFrameLibraryLoadRequest_Text))
        {
          identifierNode = TryResolveMainCandidate(solution, LibrarySymbolScope.BOTH, symbolScope);
          declaredElement = identifierNode?.ResolveState.MainCandidate;
        }
      }
      declaredElement?.Navigate(transferFocus, windowContext, PresentationOptions, tabOptions);
      return false;
    }

    public string DumpToString()
    {
      var buf = new StringBuilder();
      var options = "";
      buf.AppendFormat("StackFrameOccurrence: [O] {0}", options);
      return buf.ToString();
    }

    public bool CanNavigate()
    {
      // Only frames with source report navigable here, though Navigate can still reach symbols for
      // the others.
      return myDocumentRange!=null;
    }

    [CanBeNull]
    IdentifierNode TryResolveMainCandidate(ISolution solution, LibrarySymbolScope librarySymbolScope, ISymbolScope symbolScope = null)
    {
      var symbolCache = solution.GetPsiServices().Symbols;
      if (symbolScope == null)
        symbolScope = symbolCache.GetSymbolScope(librarySymbolScope, false);
      var options = solution.GetComponent<StackTraceOptions>();
      var node = new StackTraceParser(myBstrFunction, solution, solution.GetComponent<StackTracePathResolverCache>(), options.GetState())
        .Parse()
        .Nodes.FirstOrDefault();
      return node as IdentifierNode;
    }
  }
}

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [OccurrencePresenter]
  public class StackFrameOccurrencePresenter : IOccurrencePresenter
  {
    bool IOccurrencePresenter.Present(IMenuItemDescriptor descriptor, IOccurrence occurrence, OccurrencePresentationOptions occurrencePresentationOptions)
    {
      var frameOccurrence = occurrence as StackFrameOccurrence;
      descriptor.Style = MenuItemStyle.Enabled;
      // Frames without a source range get the generic method icon.
      if (!frameOccurrence.DocumentRange.HasValue)
        descriptor.Icon = PsiSymbolsThemedIcons.Method.Id;
      var presentText = PresentRichText(frameOccurrence);

      // Frames with a project show its name in gray with its icon; the others fall back to the
      // module file name without extension and the assembly icon.
      var project = frameOccurrence.TryGetValidProject();
      if (project != null)
      {
        descriptor.ShortcutText = new RichText(project.Presentation,
          TextStyle.FromForeColor(JetSystemColors.GrayText));
        var presentationService = Shell.Instance.GetComponent<ProjectModelElementPresentationService>();
        descriptor.TailGlyph = presentationService.GetIcon(project);
      }
      else
      {
        descriptor.ShortcutText = new RichText(frameOccurrence.ModulePath.NameWithoutExtension,
          TextStyle.FromForeColor(JetSystemColors.GrayText));
        descriptor.TailGlyph = ProjectModelThemedIcons.Assembly.Id;
      }
      descriptor.Style = MenuItemStyle.Enabled;

      descriptor.Text = presentText.NON_LOCALIZABLE();
      return true;
    }

    [NotNull]
    public static RichText PresentRichText(StackFrameOccurrence frameOccurrence)
    {
      var functionName = frameOccurrence.BstrFunction;
      var presentText = new RichText(functionName);
      var index = functionName.IndexOf('(');
      if (index != -1)
      {
        presentText.SetStyle(Application.Navigation.Goto.GotoAction.OccurrenceStyles.AdditionalInfoTextStyle,
          index, presentText.Length - index);

        // Add style for container name.
        // Pick the latest dot between opening parenthesis and the previous dot.
        // The latest is the one that separates container from signature.
        var separatorIndex = functionName.LastIndexOf(".", index,
          StringComparison.InvariantCultureIgnoreCase);

        // Avoid interface member's declaring type: `IDisposable.Dispose`.
        if (separatorIndex > 1)
        {
          // Steps back one more dot so that the type name and the member name stay together as the
          // plain part.
          separatorIndex = functionName.LastIndexOf(".",
            separatorIndex - 1,
            StringComparison.InvariantCultureIgnoreCase);
        }

        // Container name might be wrapped in generic inference: `Func<Foo.Bar::Baz>.Invoke`.
        // Let's look for `::` just before the current token.
        var qualifiedSeparatorIndex = functionName.LastIndexOf(
          "::",
          index,
          StringComparison.InvariantCultureIgnoreCase);

        // Avoid `::op_Inequality`.
        // Note, that we should account now separators found by both `::` and `.`.
        var lastSeparatorIndex = Math.Max(separatorIndex, qualifiedSeparatorIndex);

        // If nothing found, assume that the method is in global namespace.
        if (lastSeparatorIndex != -1)
        {
          // Dims from the start through the character before the chosen separator; the separator
          // itself stays plain.
          presentText.SetStyle(Application.Navigation.Goto.GotoAction.OccurrenceStyles.AdditionalInfoTextStyle, 0,
            lastSeparatorIndex);
        }
      }
      return presentText;
    }

    bool IOccurrencePresenter.IsApplicable(IOccurrence occurrence)
    {
      // Matches StackFrameOccurrence instances only.
      return occurrence is StackFrameOccurrence;
    }

    [NotNull]
    public static RichText PresentContainingTypeMember([NotNull] IDeclaredElement declaredElement)
    {
      DeclaredElementPresenterMarking marking;
      var formattedName = DeclaredElementPresenter.Format(PresentationUtil.GetPresentationLanguage(declaredElement),
        TreeModelBrowserPresenter.TypeMemberStyleWithFqContainer, declaredElement, EmptySubstitution.INSTANCE,
        out marking);
      var result = new RichText();
      result.Append(formattedName);

      var range = marking.ContainerRange;

      if (range.IsValid)
        result.SetStyle(Application.Navigation.Goto.GotoAction.OccurrenceStyles.AdditionalInfoTextStyle, range.StartOffset,
          range.Length);

      return result;
    }
  }
}
