/*
 * Shows an editable two-column grid of unresolved types from an UnresolvedTypeFactory, where the
 * user picks or types the type each one should resolve to. PopulateList adds a row for each
 * unresolved type whose candidate count isn't one, tags the row with that type and registers a
 * combo box of its candidates in myRepositoryItems. Display, editor choice and editing are all
 * driven by DevExpress events that read the row's Tag. An edit sets the type's Resolution; then
 * Changed subscribers are notified through the shell's reentrancy guard and the grid refreshes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.UI.Components;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Feature.Services.Psi;
using JetBrains.MelbeTra.Refactorings.ChangeSignature;
using JetBrains.MelbeTra.Refactorings.ChangeSignature.Impl;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Psi.Features.UI.DevExpressTreeView;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  internal class TypeSuggestionsList : SafeTreeList
  {
    /// <summary>
    /// Maps each listed UnresolvedDeclaredType to its combo box editor; filled by PopulateList and
    /// read when a Name cell needs an editor.
    /// </summary>
    private readonly Hashtable myRepositoryItems = new Hashtable();
    public event Action Changed;
    private readonly UnresolvedTypeFactory myUnresolvedTypeFactory;
    /// <summary>
    /// Editor for the read-only Type column; it is registered in RepositoryItems before the columns
    /// are built.
    /// </summary>
    private readonly RepositoryItemTextEdit myRepositoryItemTextEdit;

    public TypeSuggestionsList(UnresolvedTypeFactory unresolvedTypeFactory, IUIApplication environment) : base(environment)
    {
      myUnresolvedTypeFactory = unresolvedTypeFactory;
      myRepositoryItemTextEdit = new RepositoryItemTextEdit();
      myRepositoryItemTextEdit.BeginInit();
      myRepositoryItemTextEdit.AutoHeight = false;
      myRepositoryItemTextEdit.EndInit();

      OptionsView.ShowButtons = false;
      OptionsView.ShowRoot = false;
      OptionsView.AutoWidth = true;
      OptionsView.ShowColumns = true;
      OptionsView.ShowIndicator = false;
      OptionsView.ShowHorzLines = true;
      OptionsView.ShowVertLines = true;
      OptionsView.ShowFocusedFrame = false;
      OptionsBehavior.Editable = true;
      OptionsBehavior.AutoSelectAllInEditor = true;
      OptionsBehavior.CloseEditorOnLostFocus = true;
      OptionsSelection.MultiSelect = false;

      RepositoryItems.AddRange(new RepositoryItem[] {myRepositoryItemTextEdit});

      ShowButtonMode = ShowButtonModeEnum.Default;

      GetNodeDisplayValue += OnGetNodeDisplayValue;
      CellValueChanged += OnCellValueChanged;
      CustomNodeCellEdit += OnGetCustomNodeCellEdit;
      ShowingEditor += OnShowingEditor;

      // Column 0 shows the unresolved type itself and can't be focused; column 1 holds the
      // resolution and is the column the user edits.
      TreeListColumn typeColumn = new TreeListColumn();
      typeColumn.Caption = "Type";
      typeColumn.VisibleIndex = 0;
      typeColumn.OptionsColumn.ReadOnly = true;
      typeColumn.OptionsColumn.AllowFocus = false;
      typeColumn.OptionsColumn.AllowSize = true;
      typeColumn.ColumnEdit = myRepositoryItemTextEdit;

      TreeListColumn nameColumn = new TreeListColumn();
      nameColumn.Caption = "Name";
      nameColumn.VisibleIndex = 1;
      nameColumn.OptionsColumn.AllowFocus = true;
      nameColumn.OptionsColumn.AllowSize = true;

      Columns.AddRange(new[] {typeColumn, nameColumn});

      PopulateList();
    }

    /// <summary>
    /// Cancels editing on a row whose type has no candidates, so a row showing "&lt;Cannot be
    /// resolved&gt;" never opens an editor.
    /// </summary>
    private void OnShowingEditor(object sender, CancelEventArgs e)
    {
      if (FocusedColumn != null)
      {
        var column = FocusedColumn.AbsoluteIndex;
        if (FocusedNode != null)
        {
          UnresolvedDeclaredType item = (UnresolvedDeclaredType) FocusedNode.Tag;
          if (item.Candidates.Count == 0)
          {
            e.Cancel = true;
          }
        }
      }
    }

    private void OnGetCustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
    {
      // Only the Name column gets a per-row combo; for a row with no entry in myRepositoryItems
      // the Hashtable lookup yields null.
      if (e.Column.AbsoluteIndex == 1)
      {
        e.RepositoryItem = (RepositoryItem)myRepositoryItems[e.Node.Tag];
      }
    }

    /// <summary>
    /// A string value is treated as a short name: every symbol with that name in the full library
    /// scope is scanned and each type element found is assigned in turn, so with several matches
    /// the last one enumerated stays as the resolution. A value that is already a type element is
    /// assigned later on the reentrancy guard, under a read lock and a universal compilation
    /// context.
    /// </summary>
    private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      var item = (UnresolvedDeclaredType) e.Node.Tag;
      var s = e.Value as string;
      if (s != null)
      {
        ISymbolScope scope = PsiExtensions.GetPsiServices(myUnresolvedTypeFactory.Solution).Symbols.GetSymbolScope(LibrarySymbolScope.FULL, true);
        var declaredElements = scope.GetElementsByShortName(s);

        foreach (IDeclaredElement de in declaredElements)
        {
          ITypeElement typeElement = de as ITypeElement;
          if (typeElement != null)
          {
            item.Resolution = typeElement;
          }
        }
      }
      else
      {
        var typeElement = e.Value as ITypeElement;
        if (typeElement != null)
        {
          Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("TypeSuggestionsList.OnCellValueChanged", () =>
          {
            using (ReadLockCookie.Create())
              using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
                item.Resolution = typeElement;

            Refresh();
          }, default(TaskPriority));
        }
      }

      // Subscribers run later through the reentrancy guard under a read lock, followed by another
      // refresh; the Refresh below repaints right away.
      if (Changed != null)
        Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("TypeSuggestionsList.OnCellValueChanged", () =>
        {
          using (ReadLockCookie.Create())
            Changed();

          Refresh();
        }, default(TaskPriority));

      Refresh();
    }

    /// <summary>
    /// Column 0 displays the type object; column 1 shows the placeholder text for a type with no
    /// candidates, otherwise its current Resolution.
    /// </summary>
    private static void OnGetNodeDisplayValue(object sender, GetNodeDisplayValueEventArgs e)
    {
      var serializableDeclaredType = (UnresolvedDeclaredType) e.Node.Tag;
      switch (e.Column.AbsoluteIndex)
      {
          case 0:
            e.Value = serializableDeclaredType;
            break;
          case 1:
            e.Value = serializableDeclaredType.Candidates.Count == 0
                        ? "<Cannot be resolved>"
                        : serializableDeclaredType.Resolution;
            break;
      }
    }

    private void PopulateList()
    {
      BeginUpdate();
      foreach (UnresolvedDeclaredType item in myUnresolvedTypeFactory.UnresolvedTypes)
      {
        // Types with exactly one candidate get no row at all.
        if (item.Candidates.Count != 1)
        {
          TreeListNode node = AppendNode(EmptyList<object>.InstanceList, null);
          node.Tag = item;
          if (item.Candidates.Count >= 0)
          {
            RepositoryItemComboBox combo = new RepositoryItemComboBox();
            combo.BeginInit();
            combo.AutoHeight = true;
            combo.AutoHeight = false;
            combo.AllowFocused = false;
            combo.Buttons.AddRange(new []{new EditorButton(ButtonPredefines.Ellipsis)});
            combo.ImmediatePopup = true;
            combo.TextEditStyle = TextEditStyles.HideTextEditor;
            combo.Style.HAlignment = HorzAlignment.Center;
            combo.Style.Options |= StyleOptions.StyleEnabled | StyleOptions.UseHorzAlignment;
            combo.HotTrackItems = true;
            
            foreach (ITypeElement candidate in item.Candidates)
            {
              combo.Items.Add(candidate);
            }

            combo.EndInit();
            RepositoryItems.Add(combo);
            myRepositoryItems.Add(item, combo);
          }
        }
      }

      EndUpdate();
    }
  }
}
