/*
 * Lets the user change how value-tracking results are grouped, using a combo box. A committed
 * selection becomes the browser descriptor's GroupPresenter, and NeedUpdate is fired so the tree
 * is rebuilt. The private helpers open the drop-down, attach or detach the selection handler, and
 * clear the items.
 */
using System;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.ValueTracking.Presentation;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.UI.Controls;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Features.Inspections.ValueTracking;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.ValueTracking
{
  internal class ValueTrackingDelegateDescriptor : DelegateDescriptorBase
  {
    private readonly Lifetime myLifetime;
    private readonly ValueTrackingTreeModelBrowserDescriptor myValueTrackingTreeModelBrowserDescriptor;
    private readonly IThreading myThreading;
    private JetBrains.Application.UI.ActionSystem.ActionBar.ActionComboBox myGroupsCombo;

    public ValueTrackingDelegateDescriptor(Lifetime lifetime, ValueTrackingTreeModelBrowserDescriptor valueTrackingTreeModelBrowserDescriptor, IThreading threading) : base(lifetime, valueTrackingTreeModelBrowserDescriptor)
    {
      myLifetime = lifetime;
      myValueTrackingTreeModelBrowserDescriptor = valueTrackingTreeModelBrowserDescriptor;
      myThreading = threading;
    }

    private void OnGroupChangeCommitted(object sender, EventArgs e)
    {
      // The work runs now or is queued, and it is scoped to myLifetime, so nothing runs after the
      // descriptor's lifetime has ended.
      myThreading.ExecuteOrQueueEx(myLifetime, "ValueTrackingDelegateDescriptor.OnGroupChangeCommitted", () =>
      {
        // A read lock is held while the presenter is swapped and NeedUpdate fires, so listeners
        // can read the code model during the update.
        using (ReadLockCookie.Create())
        {
          // The cast assumes every combo item implements IValueTrackingNodeGroupPresenter; any
          // other item type throws InvalidCastException.
          var selectedGroupItem = (IValueTrackingNodeGroupPresenter)myGroupsCombo.SelectedItem;
          myValueTrackingTreeModelBrowserDescriptor.GroupPresenter = selectedGroupItem;
          NeedUpdate.Fire();
        }
      });
    }

    private void OpenGroupsDropDown()
    {
      myGroupsCombo.IsDropDownOpen = true;
    }

    private void SubscribeGroupChange()
    {
      // This must be paired with UnsubscribeGroupChange. Subscribing twice makes each selection
      // change run the update twice.
      myGroupsCombo.SelectionChanged += OnGroupChangeCommitted;
    }

    private void UnsubscribeGroupChange()
    {
      myGroupsCombo.SelectionChanged -= OnGroupChangeCommitted;
    }

    private void ClearGroupsItems()
    {
      // Clearing ItemsSource may itself raise SelectionChanged.
      myGroupsCombo.ItemsSource = null;
    }
  }
}
