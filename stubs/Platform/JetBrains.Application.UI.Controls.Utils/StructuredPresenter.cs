// Stand-in for the platform's presenter that presents each value by the handler of its type (the latest registered of
// the types the value is of).
using System;
using System.Collections.Generic;
using JetBrains.Application.UI.Controls.TreeView;

namespace JetBrains.Application.UI.Controls.Utils
{
  public class StructuredPresenter<TNode, TItem>
  {
    private readonly List<KeyValuePair<Type, Action<object, TItem, TNode, PresentationState>>> myHandlers =
      new List<KeyValuePair<Type, Action<object, TItem, TNode, PresentationState>>>();

    /// <summary>A presenter of no types (each picker's own presenter is put in its place).</summary>
    public static StructuredPresenter<TNode, TItem> Default { get; } = new StructuredPresenter<TNode, TItem>();

    public void Present<TValue>(Action<TValue, TItem, TNode, PresentationState> handler) =>
      myHandlers.Add(new KeyValuePair<Type, Action<object, TItem, TNode, PresentationState>>(typeof(TValue),
        (value, item, node, state) => handler((TValue) value, item, node, state)));

    /// <summary>Presents the value of the node into the item.</summary>
    public void UpdateItem(object value, TNode node, TItem item, PresentationState state) => PresentObject(value, item, node, state);

    /// <summary>Presents the node's value into the item (a node of the older tree models; else the node itself).</summary>
    public void UpdateItem(TNode node, TItem item, PresentationState state) =>
      PresentObject((node as JetBrains.TreeModels.TreeModelNode)?.DataValue ?? node, item, node, state);

    /// <summary>Presents the value into the item; false when no handler takes its type.</summary>
    public bool PresentObject(object value, TItem item, TNode node, PresentationState state)
    {
      for (var i = myHandlers.Count - 1; i >= 0; i--)
      {
        if (!myHandlers[i].Key.IsInstanceOfType(value))
          continue;
        myHandlers[i].Value(value, item, node, state);
        return true;
      }
      return false;
    }
  }
}
