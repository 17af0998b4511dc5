/*
 * Hosts the bulk rename panel for a `BulkRenameViewModel`. Once the control has loaded, the panel
 * and its descriptor are built from the view model's `Infos` and `Solution`, and both are tied to
 * the load lifetime. Ticking or clearing a row writes the new state back into the matching
 * `MemberInfo.Included`. The nested `FileInfo` groups member infos under a source file's display
 * name and raises change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Automation;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.MelbeTra.Refactorings.Rename.Fixes;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    [View]
    public partial class BulkRenameWindow : UserControl, IView<BulkRenameViewModel>
    {
        public BulkRenameWindow()
        {
          InitializeComponent();

          // The work waits for `Loaded` because `DataContext` must hold the view model first. The
          // lifetime supplied here ends the panel, the descriptor and the theme setup.
          this.WhenLoaded(lifetime =>
          {
            // Precondition: `DataContext` is a `BulkRenameViewModel` by the time the control
            // loads.
            var vm = DataContext as BulkRenameViewModel;
            var fileInfos = vm.Infos;
            FileInfos = fileInfos;
            // creating panel
            var newPanel = new BulkRenameElementsPanel(lifetime, new BulkRenameChangeDescriptor(fileInfos, vm.Solution, lifetime)
              , JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.Application.UI.Components.IUIApplication>()) {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
               };
            // Subscribes so that check changes in the grid reach the rename items.
            newPanel.CheckedStateChanged += Check;
            
            ForceSystemThemeHack.Apply(lifetime, JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.Application.Threading.IThreading>(), this);
            AddChild(newPanel);
          });
        }

        private void Check(object sender, NodeCheckedStateChangedEventArgs args)
        {
          var node = args.Node;
          var ch = node.DataValue as MemberInfo;
          // Only nodes whose data is a `MemberInfo` equal to one of this window's items are
          // handled; other nodes are ignored.
          if (ch != null && FileInfos.Any(n => n.Equals(ch)))
          {
            var f = ch;
            // A null `Current` (an indeterminate check state) counts as excluded.
            f.Included = args.Current ?? false;
          }
        }

        /// <summary>
        /// Assigned when the control loads, and null before that.
        /// </summary>
        public IEnumerable<MemberInfo> FileInfos { get; set; }

        public class FileInfo : JetBrains.Application.UI.Controls.TreeListView.ObservableObject
        {
          private System.Collections.ObjectModel.ObservableCollection<MemberInfo> myMemberInfos;

          public FileInfo(JetBrains.MelbeTra.Psi.IPsiSourceFile sourceFile, System.Collections.Generic.List<MemberInfo> memberInfos)
          {
            // The list is copied into a new observable collection, so later changes to the
            // caller's list are not reflected here.
            MemberInfos = new System.Collections.ObjectModel.ObservableCollection<MemberInfo>(memberInfos);
            Name = sourceFile.DisplayName;
          }

          public string Name { get; private set; }

          public System.Collections.ObjectModel.ObservableCollection<MemberInfo> MemberInfos
          {
            get => myMemberInfos;

            private set {
                // Skips the change notification when the same collection is assigned again.
                if (Equals(value, myMemberInfos))
                  return;
                myMemberInfos = value;
                OnPropertyChanged("MemberInfos");
              }
          }
        }
    }
}
