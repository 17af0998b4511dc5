/*
 * Hosts the target-file step of moving CSS rules: the user types or picks a file, the control
 * checks it and can create it, and on commit it writes the choice into the workflow. The
 * constructor first keeps only the move actions that accept all the selected declarations
 * (`myAcions`). That list then drives the picker's file filter, the default text, both validators,
 * the import checkbox and the final `Action`. All typed paths are project-relative. They resolve
 * against the project of the first declaration that has one. The picker's text is the only input,
 * and `TargetFileChanged` recomputes the Create button and checkbox on each new value.
 */
#nullable enable
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.UI;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle.RefactoringActions;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.PopupLayout;
using JetBrains.UI.Validation;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
    /// <summary>
    /// Implements `IValidatorProvider` so the host can read `Validators`, and
    /// `IView&lt;MoveStyleDataModel&gt;` so it can be built from the data model constructor.
    /// </summary>
    [ZoneMarker(typeof (ILanguageCssZone))]
    [ViewAttribute(ViewKind.MainView)]
    public class MoveStyleWindow :
        SafeUserControl, IValidatorProvider, IView<MoveStyleDataModel>
    {
        /// <summary>
        /// Built in code rather than by `InitializeComponent` and placed inside `myPickerPanel`.
        /// Its `Text` property holds the path that every check and the commit parse.
        /// </summary>
        private readonly CompletionPickerEdit myTargetFileEdit;
        private readonly MoveStyleDrivenWorkflow myWorkflow;
        private readonly IShellLocks myShellLocks;
        /// <summary>
        /// Filled once at construction with the actions whose `CanMove` accepts the declarations.
        /// Order matters because several places take the first action that accepts a target.
        /// </summary>
        private readonly IList<IMoveStyleRefactoringAction> myAcions;
        private IContainer? components;
        /// <summary>
        /// Assigned in `InitializeComponent`, so these fields cannot be readonly.
        /// </summary>
        private Panel myPickerPanel;
        private Button btnCreate;
        private CheckBox chkbInsertImportDirective;

        /// <summary>
        /// Adds the commit step on top of the workflow constructor. When the data model commits,
        /// the current text is parsed and turned into workflow settings.
        /// </summary>
        public MoveStyleWindow(MoveStyleDataModel data)
            : this(data.Workflow)
        {
            data.CommitAction += () =>
            {
                // Parsing fails for empty or absolute paths. A path outside any project item
                // yields a null file. In either case `TargetFile` keeps whatever value it already
                // had.
                if (TryParseTargetFile(myTargetFileEdit.Text.Value, out _, out var targetProjectFile)
                    && targetProjectFile != null)
                {
                    myWorkflow.TargetFile = targetProjectFile;
                }

                // A disabled checkbox counts as unchecked. For example, a box ticked for a
                // previous target that supported imports is ignored once a target without import
                // support disables it.
                myWorkflow.InsertImportDirective = chkbInsertImportDirective.Enabled && chkbInsertImportDirective.Checked;
                // Picks the first kept action that accepts the declarations and the target, or
                // null when none does. It reads `myWorkflow.TargetFile`, which may still hold the
                // earlier value if the parse above failed.
                myWorkflow.Action = myAcions.FirstOrDefault(action => action.CanMoveTo(myWorkflow.Declarations, myWorkflow.TargetFile));
            };
        }

        public MoveStyleWindow(MoveStyleDrivenWorkflow workflow)
            : base(workflow.GetComponent<IUIApplication>())
        {
            // Must run first: it creates `myPickerPanel`, `btnCreate` and the checkbox, which
            // later lines and `TargetFileChanged` use.
            InitializeComponent();
            myWorkflow = workflow;
            myShellLocks = Shell.Instance.GetComponent<IShellLocks>();
            var solution = myWorkflow.Solution;
            // Each registered move action is asked once whether it can move the declarations at
            // all. The filtered list is copied so later queries see a fixed set.
            myAcions = solution.GetComponents<IMoveStyleRefactoringAction>().Where(action => action.CanMove(myWorkflow.Declarations)).ToList();
            myTargetFileEdit = new CompletionPickerEdit(
                                                        new CompletionPickerEditComponents(
                                                                                           workflow.Environment, Shell.Instance.GetComponent<ITooltipManager>(),
                                                                                           Shell.Instance.GetComponent<IWindowsHookManager>(),
                                                                                           Shell.Instance.GetComponent<IMainWindowPopupWindowContext>(),
                                                                                           Shell.Instance.GetComponent<PopupWindowManager>()), solution) { Dock = DockStyle.Fill };

            myPickerPanel.Controls.Add(myTargetFileEdit);
            // Every subscription made with this lifetime, including the picker controller's, ends
            // when the control's lifetime ends.
            var lifetime = this.DefineWinFormsLifetime();
            InitTragetFileChooser(lifetime, workflow);
            // Subscribing before the default text is assigned means that assignment also runs
            // `TargetFileChanged`. That sets the initial Create button and checkbox state.
            myTargetFileEdit.Text.Change.Advise_HasNew(lifetime, TargetFileChanged);
            myTargetFileEdit.Text.Value = OfferDefaultStyleTargetFile();
        }

        /// <summary>
        /// Each enumeration builds new validator objects over the same edit. A caller that
        /// enumerates twice gets two separate sets.
        /// </summary>
        [NotNull]
        public IEnumerable<IValidator> Validators
        {
            get
            {
                // Reports an error unless the text resolves to a file that exists on disk and is
                // also an item of the project.
                yield return new TextValidatorReentrantSafe(myTargetFileEdit, ValidatorSeverity.Error,
                                                            "File doesn't exist", IsTargetFileExists, myShellLocks, Shell.Instance.GetComponent<IWindowsHookManager>(),
                                                            Environment
                                                           );
                // Stricter than the check above: the existing project file must also be accepted
                // by at least one kept action.
                yield return new TextValidatorReentrantSafe(myTargetFileEdit, ValidatorSeverity.Error,
                                                            "Invalid target file", IsValidTargetFile, myShellLocks, Shell.Instance.GetComponent<IWindowsHookManager>(),
                                                            Environment);
            }
        }

        /// <summary>
        /// Wires a completion picker to a goto-file model. Both the completion list and the tree
        /// browser show only folders and files a kept action can move into. Chosen items are turned
        /// back into project-relative text.
        /// </summary>
        private void InitTragetFileChooser([NotNull] Lifetime lifetime, [NotNull] MoveStyleDrivenWorkflow workflow)
        {
            var completionPickerSettings = new CompletionPickerSettings();

            var gotoFileController = GotoFileController.CreateGotoFileController(lifetime, workflow.Solution,
                                                                                 workflow.Solution.GetComponent<IMainWindowPopupWindowContext>());

            // Items that are not project files fail the filter through the `false` default of
            // `IfNotNull`. So only files some action accepts appear in completion.
            gotoFileController.RestrictItemsPassFilter(item => (item as IProjectFile).IfNotNull(file => myAcions.Any(action => action.CanMoveTo(workflow.Declarations, file)), false));

            completionPickerSettings.CompletionModel.Value = gotoFileController.Model;
            // Supplies the children of a tree node in the picker. A null input means the root,
            // which lists the first declaration's project. A folder lists its contents, and any
            // other node leaves `Out` unset.
            completionPickerSettings.ExpandPickerItem.Advise(lifetime, args =>
                                                             {
                                                                 void Action()
                                                                 {
                                                                     using (myShellLocks.UsingReadLock())
                                                                     {
                                                                         if (args.In == null)
                                                                         {
                                                                             args.Out = ExpandRoot(workflow.Declarations);
                                                                         }

                                                                         if (args.In is IProjectFolder folder)
                                                                         {
                                                                             args.Out = ExpandFolder(workflow.Declarations, folder);
                                                                         }
                                                                     }
                                                                 }

                                                                 // The work goes through the reentrancy guard, which
                                                                 // may run it now or queue it, and it takes the read
                                                                 // lock only inside `Action`.
                                                                 myShellLocks.ReentrancyGuard.ExecuteOrQueue("GotoFileController.ExpandPickerItem", Action);
                                                             });
            // When an item is picked from the tree, the text written into the edit is its path
            // relative to its project.
            completionPickerSettings.TranslatePickerItem.Advise(lifetime, args =>
                                                                {
                                                                    void Action()
                                                                    {
                                                                        using (myShellLocks.UsingReadLock())
                                                                        {
                                                                            if (args.In is IProjectItem item)
                                                                            {
                                                                                args.Out = ConvertToProjectRelativePath(item).FullPath;
                                                                            }
                                                                        }
                                                                    }

                                                                    myShellLocks.ReentrancyGuard.ExecuteOrQueue("GotoFileController.TranslatePickerItem", Action);
                                                                });
            completionPickerSettings.PickerItemPresenter.Value = new TreeModelBrowserPresenter();

            // Only completion entries that wrap a project file are translated to text. Other
            // occurrences leave `Out` unset.
            completionPickerSettings.TranslateCompletionItem.Advise(lifetime, args =>
                                                                    {
                                                                        void Action()
                                                                        {
                                                                            using (myShellLocks.UsingReadLock())
                                                                            {
                                                                                if (args.In.Key is ProjectItemOccurrence { ProjectItem: IProjectFile projectItem })
                                                                                {
                                                                                    args.Out = ConvertToProjectRelativePath(projectItem).FullPath;
                                                                                }
                                                                            }
                                                                        }

                                                                        myShellLocks.ReentrancyGuard.ExecuteOrQueue("GotoFileController.TranslateCompletionItem", Action);
                                                                    });
            // Assigned last, after every handler is attached, so the edit receives fully
            // configured settings.
            myTargetFileEdit.Settings.Value = completionPickerSettings;
        }

        /// <summary>
        /// Uses only the first declaration's file to find the root project, and `First` throws on
        /// an empty collection. It returns null when the source file, project file or project
        /// cannot be found.
        /// </summary>
        [CanBeNull]
        private List<object>? ExpandRoot(ICollection<ITreeNodePointer<ICssRule>> declaration)
        {
            var sourceFile = declaration.First().SourceFile;
            if (sourceFile == null)
            {
                return null;
            }

            var projectFile = sourceFile.ToProjectFile();
            if (projectFile == null)
            {
                return null;
            }

            var project = projectFile.GetProject();
            if (project == null)
            {
                return null;
            }

            // A project is itself a folder, so its top-level items are listed with the same filter
            // as any folder.
            return ExpandFolder(declaration, project);
        }

        /// <summary>
        /// Builds one level of the tree. Folders are kept when `FilterFolder` allows them, and
        /// files only when some kept action can move into them. Any other item is dropped.
        /// </summary>
        [NotNull]
        private List<object> ExpandFolder([NotNull] ICollection<ITreeNodePointer<ICssRule>> declaration, [NotNull] IProjectFolder project)
        {
            var projectItems = new List<object>();

            foreach (var item in project.GetSubItems())
            {
                if (item is IProjectFolder folder && ChooseProjectFolderController.FilterFolder(folder))
                {
                    projectItems.Add(folder);
                }
                else if (item is IProjectFile file && myAcions.Any(action => action.CanMoveTo(declaration, file)))
                {
                    projectItems.Add(file);
                }
            }

            return projectItems;
        }

        /// <summary>
        /// Example: for a project at C:\Proj and an item at C:\Proj\css\site.css, the result is
        /// css\site.css. An invalid item or one without a project gives `RelativePath.Empty`.
        /// </summary>
        public static RelativePath ConvertToProjectRelativePath([NotNull] IProjectItem projectItem)
        {
            if (projectItem.IsValid())
            {
                var project = projectItem.GetProject();
                if (project != null)
                {
                    return projectItem.Location.ConvertToRelativePath(project.Location);
                }
            }

            return RelativePath.Empty;
        }

        /// <summary>
        /// Asks each kept action in order for a proposed target and takes the first non-null
        /// answer. If that is null or empty, it asks each action for a default target the same way.
        /// It returns an empty string when nothing is offered.
        /// </summary>
        [NotNull]
        private string OfferDefaultStyleTargetFile()
        {
            var file = myAcions.SelectNotNull(action => action.OfferTargetFile(myWorkflow.Declarations)).FirstOrDefault();
            if (string.IsNullOrEmpty(file))
            {
                file = myAcions.SelectNotNull(action => action.OfferDefaultTargetFile(myWorkflow.Declarations)).FirstOrDefault();
            }

            return file ?? "";
        }

        /// <summary>
        /// Runs under the read lock, possibly queued, because parsing and `CanMoveTo` query the
        /// project model.
        /// </summary>
        private void TargetFileChanged(PropertyChangedEventArgs<string> args)
        {
            myShellLocks.ExecuteOrQueueReadLock("ExtractStyleWindow.TargetFileChanged", () =>
                                                                                        {
                                                                                            // The button state uses the value carried by the
                                                                                            // event, while the checkbox logic below reads the
                                                                                            // edit's current text.
                                                                                            btnCreate.Enabled = CanCreateNewTargetFile(args.New);
                                                                                            if (TryParseTargetFile(myTargetFileEdit.Text.Value, out _, out var targetProjectFile)
                                                                                                && targetProjectFile != null)
                                                                                            {
                                                                                                // The checkbox is enabled when any action accepting
                                                                                                // this target supports an import directive. If
                                                                                                // parsing fails or the path is not a project file,
                                                                                                // its enabled state stays as it was.
                                                                                                chkbInsertImportDirective.Enabled = myAcions.Where(action => action.CanMoveTo(myWorkflow.Declarations, targetProjectFile))
                                                                                                                                            .Any(action => action.SupportImportDerictive);
                                                                                            }
                                                                                        });
        }

        /// <summary>
        /// True when the text resolves inside the project to a location that is neither an existing
        /// directory nor a project item. For example, css/new.css gives C:\Proj\css\new.css. A file
        /// that exists on disk but is not part of the project also counts as creatable.
        /// </summary>
        private bool CanCreateNewTargetFile([NotNull] string text)
        {
            using (myShellLocks.UsingReadLock())
            {
                // Each check asserts that all documents are committed before it reads the project
                // and PSI state under the read lock.
                myWorkflow.PsiServices.Files.AssertAllDocumentAreCommitted();
                return TryParseTargetFile(text, out var path, out var projectFile) &&
                       !path.ExistsDirectory && projectFile == null;
            }
        }

        /// <summary>
        /// Requires both an existing file on disk and a matching project file. A file on disk that
        /// the project does not include fails.
        /// </summary>
        private bool IsTargetFileExists([NotNull] string text)
        {
            using (myShellLocks.UsingReadLock())
            {
                myWorkflow.PsiServices.Files.AssertAllDocumentAreCommitted();
                return TryParseTargetFile(text, out var path, out var projectFile) &&
                       path.ExistsFile && projectFile != null;
            }
        }

        /// <summary>
        /// Repeats the existence test and then requires an action that can move the declarations
        /// into that file.
        /// </summary>
        private bool IsValidTargetFile([NotNull] string text)
        {
            using (myShellLocks.UsingReadLock())
            {
                myWorkflow.PsiServices.Files.AssertAllDocumentAreCommitted();
                return TryParseTargetFile(text, out var path, out var projectFile) &&
                       path.ExistsFile && projectFile != null && myAcions.Any(action => action.CanMoveTo(myWorkflow.Declarations, projectFile));
            }
        }

        /// <summary>
        /// Succeeds only for a non-empty relative path and when some declaration belongs to a
        /// project. Example: "css/a.css" becomes C:\Proj\css\a.css. It returns true even when no
        /// project item is found there, and in that case `projectFile` stays null.
        /// </summary>
        private bool TryParseTargetFile(string text, out FileSystemPath path, out IProjectFile? projectFile)
        {
            projectFile = null;

            path = FileSystemPath.TryParse(text);
            if (!path.IsEmpty && !path.IsAbsolute)
            {
                // Walks the declarations and takes the first one whose source file maps to a
                // project file with a project. Declarations lacking any step are skipped.
                var project = myWorkflow.Declarations.SelectNotNull(pointer => pointer.SourceFile)
                                        .SelectNotNull(sourceFile => sourceFile.ToProjectFile())
                                        .SelectNotNull(@file => @file.GetProject())
                                        .FirstOrDefault();
                if (project != null)
                {
                    path = project.Location.Combine(path);
                    // Null when the location is not a project item or is a folder rather than a
                    // file.
                    projectFile = project.FindProjectItemByLocation(path) as IProjectFile;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the typed file inside the project when the Create button is clicked. Under the
        /// read lock it repeats the creatable test from `CanCreateNewTargetFile`, since the text
        /// may have changed while the work was queued.
        /// </summary>
        private void BtnCreateClick(object sender, System.EventArgs e)
        {
            myShellLocks.ExecuteOrQueueReadLock("ExtractStyleWindow.BtnCreateClick", () =>
                                                                                     {
                                                                                         if (TryParseTargetFile(myTargetFileEdit.Text.Value, out var path, out var projectFile) &&
                                                                                             !path.ExistsDirectory && projectFile == null)
                                                                                         {
                                                                                             var project = myWorkflow.Declarations.SelectNotNull(pointer => pointer.SourceFile)
                                                                                                                     .SelectNotNull(sourceFile => sourceFile.ToProjectFile())
                                                                                                                     .SelectNotNull(@file => @file.GetProject())
                                                                                                                     .FirstOrDefault();
                                                                                             if (project == null)
                                                                                             {
                                                                                                 return;
                                                                                             }

                                                                                             // The new file's parent directory must already be a
                                                                                             // project folder, otherwise nothing is created.
                                                                                             if (!(project.FindProjectItemByLocation(path.Directory) is IProjectFolder targetFolder))
                                                                                             {
                                                                                                 return;
                                                                                             }

                                                                                             // The cookie commits when disposed, so the file is
                                                                                             // added to the project in one named transaction when
                                                                                             // the using block ends.
                                                                                             using (var cookie = myWorkflow.Solution.CreateTransactionCookie(DefaultAction.Commit,
                                                                                                                                                             myWorkflow.Title.RemoveMnemonicMark(),
                                                                                                                                                             NullProgressIndicator.Instance))
                                                                                             {
                                                                                                 cookie.AddFile(targetFolder, path);
                                                                                             }

                                                                                             // Validators are refreshed in a separate queued step
                                                                                             // after the transaction, so they see the newly added
                                                                                             // file.
                                                                                             myShellLocks.ExecuteOrQueue("ExtractStyleWindow.BtnCreateClick",
                                                                                                                         () =>
                                                                                                                         {
                                                                                                                             foreach (var validator in Validators)
                                                                                                                             {
                                                                                                                                 validator.Update();
                                                                                                                             }
                                                                                                                         });

                                                                                             // update in case it was external file created
                                                                                             var targetFileChanged = myTargetFileEdit.Text.Value;
                                                                                             // Clearing first makes the following reassignment a
                                                                                             // change of value, so `TargetFileChanged` runs again
                                                                                             // and the button and checkbox reflect the new file.
                                                                                             myTargetFileEdit.Text.Value = string.Empty;
                                                                                             myTargetFileEdit.Text.Value = targetFileChanged;
                                                                                         }
                                                                                     });
        }

        /// <summary>
        /// Disposes `components` only when disposing from managed code and the container exists,
        /// then lets the base control dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the label, the picker placeholder panel, the Create button and the checkbox.
        /// The button starts disabled until `TargetFileChanged` enables it, and its click handler
        /// is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            myPickerPanel = new Panel();
            btnCreate = new Button();
            chkbInsertImportDirective = new CheckBox();
            var lblFile = new Label();
            SuspendLayout();

            lblFile.AutoSize = true;
            lblFile.Location = new System.Drawing.Point(3, 15);
            lblFile.Name = "lblFile";
            lblFile.Size = new System.Drawing.Size(57, 13);
            lblFile.TabIndex = 0;
            lblFile.Text = "Target &file:";

            myPickerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            myPickerPanel.Location = new System.Drawing.Point(22, 31);
            myPickerPanel.Name = "myPickerPanel";
            myPickerPanel.Size = new System.Drawing.Size(351, 20);
            myPickerPanel.TabIndex = 1;

            btnCreate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCreate.Enabled = false;
            btnCreate.Location = new System.Drawing.Point(377, 30);
            btnCreate.Name = "btnCreate";
            btnCreate.Size = new System.Drawing.Size(75, 23);
            btnCreate.TabIndex = 2;
            btnCreate.Text = "&Create";
            btnCreate.UseVisualStyleBackColor = true;
            btnCreate.Click += BtnCreateClick;

            chkbInsertImportDirective.AutoSize = true;
            chkbInsertImportDirective.Location = new System.Drawing.Point(7, 64);
            chkbInsertImportDirective.Name = "chkbInsertImportDirective";
            chkbInsertImportDirective.Size = new System.Drawing.Size(126, 17);
            chkbInsertImportDirective.TabIndex = 3;
            chkbInsertImportDirective.Text = "Insert import directive";
            chkbInsertImportDirective.UseVisualStyleBackColor = true;

            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chkbInsertImportDirective);
            Controls.Add(btnCreate);
            Controls.Add(myPickerPanel);
            Controls.Add(lblFile);
            Margin = new Padding(5);
            Name = "MoveStyleWindow";
            Size = new System.Drawing.Size(456, 94);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
