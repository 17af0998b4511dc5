/*
 * Fills in the solution-level IL viewer model by routing the base model's calls to the tool
 * window's IlViewerViewModel. CreateIlTextControl builds a read-only editor for an IL file and
 * publishes its WPF host, and SetIlTextControl publishes the control itself. UpdateCaret passes on
 * the IL node's line span, and Show opens the tool window. IlViewerToolWindowRegister assigns
 * ViewModel when the window content is built, so it must be set before any of these calls except
 * Show.
 */
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.ExternalSources.ILViewer;
using JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting;
using JetBrains.MelbeTra.ExternalSources.ILViewer.RangeTree;
using JetBrains.TextControl;
using JetBrains.Util;
using System.Windows.Controls;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer;

[SolutionComponent]
public class BaseIlViewerModel : IlViewerModel
{
  private readonly ISolution mySolution;
  private readonly DocumentManager myDocumentManager;
  private readonly ITextControlManager myTextControlManager;
  private readonly IShellLocks myShellLocks;

  private readonly ToolWindowClass myToolWindowClass;
  public IlViewerViewModel ViewModel { get; set; }

  public BaseIlViewerModel(ISolution solution, DocumentManager documentManager,
    ITextControlManager textControlManager, IShellLocks shellLocks,
    ToolWindowManager toolWindowManager, IlViewerToolWindowDescriptor toolWindowDescriptor,
    IlSynchronizationHighlightingManager highlightingManager) : base(highlightingManager)
  {
    mySolution = solution;
    myDocumentManager = documentManager;
    myTextControlManager = textControlManager;
    myShellLocks = shellLocks;
    // The tool window class is looked up once here, and Show uses it to open the window.
    myToolWindowClass = toolWindowManager.Classes[toolWindowDescriptor];
  }

  public override void SetUnavailabilityReason(string unavailabilityReason)
  {
    ViewModel.UnavailabilityReason.Value = unavailabilityReason;
  }

  public override void SetIlTextControl(Lifetime lifetime, ITextControl textControl)
  {
    base.SetIlTextControl(lifetime, textControl);
    // If the lifetime ended during the base call, the view model is left untouched; otherwise the
    // control is cleared again when the lifetime ends.
    if (!lifetime.IsAlive)
      return;

    ViewModel.TextControl.Value = textControl;
    lifetime.OnTermination(() => ViewModel.TextControl.Value = null);
  }

  protected override void UpdateCaret(ITextControl ilTextControl, IlRangeNode ilRangeNode, DocumentRange ilDocumentRange)
  {
    // Only the node's line span is kept, and the view model moves the caret and scrolls from it.
    ViewModel.Lines.Value = new LineRange(ilRangeNode.StartLine, ilRangeNode.EndLine);
  }

  public override ITextControl CreateIlTextControl(Lifetime lifetime, FileSystemPath location)
  {
    var projectFile = mySolution.FindProjectItemsByLocation(location).OfType<IProjectFile>().FirstOrDefault();
    // An IL file not yet in the solution is added to the miscellaneous files project inside a
    // transaction with no progress UI, and the transaction closes when the using scope ends.
    if (projectFile == null)
    {
      using var cookie = mySolution.CreateTransactionCookie(DefaultAction.None, "AddNewFile", NullProgressIndicator.Create());
      projectFile = cookie.AddFile(mySolution.MiscFilesProject, location);
    }

    var document = myDocumentManager.GetOrCreateDocument(projectFile);
    // The decorator hosts the editor's frame and is the element the tool window shows through
    // TextControlElement.
    var decorator = new Decorator();
    var createTextControlParams = new CreateInPlaceTextControlParams(lifetime, document,
      WindowFrameInteractiveEx.CreateAvalonFrame(myShellLocks, decorator))
    {
      ReadOnly = true,
      HighlightCurrentLine = false,
      ShowWhiteSpaces = false,
      ShowLineNumbers = false,
      ShowFileHealthIndicator = false
    };

    var textControl = myTextControlManager.CreateTextControl(createTextControlParams);
    ViewModel.TextControlElement.Value = decorator;
    lifetime.OnTermination(() => ViewModel.TextControlElement.Value = null);
    return textControl;
  }

  public override void Show()
  {
    myToolWindowClass.Show(true);
  }
}
