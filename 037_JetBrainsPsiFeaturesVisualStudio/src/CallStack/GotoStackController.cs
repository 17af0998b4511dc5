/*
 * Drives the Go to Call Stack popup. It asks GotoStackItemsProvider for items matching the typed
 * filter and turns each self-presentable item into a popup menu item. Choosing an item navigates
 * to that stack frame.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Misc;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class GotoStackController : GotoByNameController
  {
    private readonly GotoStackItemsProvider myProvider;
    /// <summary>
    /// A single context instance is passed to every items request.
    /// </summary>
    private GotoContext myContext = new GotoContext();

    public GotoStackController([NotNull] Lifetime lifetime, [NotNull] GotoByNameModel model, [NotNull] IShellLocks locks, GotoCallStackManager callStackManager, GotoStackItemsProvider provider)
      : base(lifetime, model, locks)

    {
      myProvider = provider;
    }

    protected override bool ExecuteItem(JetPopupMenuItem item, ISignal<bool> closeBeforeExecute)
    {
      var source = item.Key as StackFrame;
      // Items that are not frames, and frames without a source occurrence, do nothing but still
      // report handled.
      if (source?.Occurrence == null)
        return true;
      var solution = source.Occurrence.GetSolution().NotNull("solution");
      source.Navigate(solution);
      return true;
    }

    protected override bool UpdateItems(string filterString, System.Func<IEnumerable<JetPopupMenuItem>, AddItemsBehavior, bool> itemsConsumer)
    {
      myProvider.ConsumePresentableItems(
        GotoItemsProviderModel.Create(filterString, myContext, false, false),
        MenuItemsCountLimit,
        (items, behavior) =>
          itemsConsumer(
            items.Cast<SelfPresentableGotoItem>().Select<SelfPresentableGotoItem, JetPopupMenuItem>(s => s.Present()), AddItemsBehavior.Add));

      return true;
    }
  }
}
