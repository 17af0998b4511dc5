// Stand-in for the platform's controller of a go-to popup: the model it fills, for the lifetime of the popup; its items
// are made again each time the text typed changes (or when asked), at most the limit of them; an item chosen is run.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.GotoByName
{
  public class GotoByNameController
  {
    public GotoByNameController(Lifetime lifetime, GotoByNameModel model, IShellLocks locks)
    {
      Lifetime = lifetime;
      Model = model;
      Locks = locks;
      model.FilterText.Change.Advise(lifetime, _ => Refresh());
    }

    /// <summary>The most items the popup shows.</summary>
    protected int MenuItemsCountLimit => 100;

    /// <summary>Makes the model's items again for the text typed.</summary>
    public void Refresh() =>
      UpdateItems(Model.FilterText.Value, (items, behavior) =>
      {
        if (behavior == AddItemsBehavior.Replace)
          Model.Items.Clear();
        foreach (var item in items)
          Model.Items.Add(item);
        return true;
      });

    /// <summary>Runs the item chosen; true when the popup is to close.</summary>
    public bool Execute(JetPopupMenuItem item) => ExecuteItem(item, new Signal<bool>("GotoByNameController.CloseBeforeExecute"));

    /// <summary>Hands the items for the text to the consumer; false when there are none to give.</summary>
    protected virtual bool UpdateItems(string filterString, Func<IEnumerable<JetPopupMenuItem>, AddItemsBehavior, bool> itemsConsumer) =>
      itemsConsumer(Enumerable.Empty<JetPopupMenuItem>(), AddItemsBehavior.Replace);

    protected virtual bool ExecuteItem(JetPopupMenuItem item, ISignal<bool> closeBeforeExecute) => false;

    public Lifetime Lifetime { get; }

    public GotoByNameModel Model { get; }

    public IShellLocks Locks { get; }
  }
}
