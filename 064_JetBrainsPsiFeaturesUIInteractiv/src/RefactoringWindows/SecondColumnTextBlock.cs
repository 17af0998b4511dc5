/*
 * Text block for a tree grid's second column that shows the new name of a member being renamed.
 * Each data-context change schedules a rebuild through the action invocator. The rebuild reads
 * DataContext when it runs, so it shows the latest item.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Controls.TreeGrid;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Refactorings.Rename.Fixes;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  internal class SecondColumnTextBlock : TextBlock
  {
    private readonly IActionInvocator myActionInvocator;

    public SecondColumnTextBlock(IActionInvocator actionInvocator)
    {
      myActionInvocator = actionInvocator;
      DataContextChanged += OnDataContextChanged;
      Text = "";
    }
    
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      myActionInvocator.ExecuteOrQueue(OnRebuild);
    }
    
    /// <summary>
    /// A tree node holding a MemberInfo shows its NewName, and any other tree node clears the text.
    /// A context that is not a tree node leaves the previous text in place.
    /// </summary>
    private void OnRebuild()
    {
      var item = DataContext as TreeModelNode;
      if (item == null)
          return;

      var memberInfo = item.DataValue as MemberInfo;
      if (memberInfo != null)
      {
        Text = memberInfo.NewName;
        return;
      }
      
      Text = "";
    }
  }
}
