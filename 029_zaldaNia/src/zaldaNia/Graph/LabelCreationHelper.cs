/*
 * Keeps an ordered list of label bindings for one owner item type and runs each of them to create
 * or update the labels of a graph item. Bindings come either from CreateLabelBinding, which labels
 * the owner item itself, or from label sources fed by a data provider. Add, update and remove
 * notifications go back to the owner through the callbacks passed to the constructor. During an
 * update, all bindings share one LabelUpdateContext, which decides afterwards whether trailing
 * labels are removed.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Creates, updates and removes the labels of a label owner from the registered label bindings.
  /// </summary>
  internal class LabelCreationHelper<TDataItem>
  {
    private readonly Action<IGraph, ILabel, object> labelAdded;
    private readonly Action<IGraph, ILabel, object> labelUpdated;
    private readonly Action<IGraph, ILabel, object> labelRemoved;
    /// <summary>
    /// Supplies label defaults to every LabelCreator built here, each wrapped in a
    /// DelegatingLabelDefaults.
    /// </summary>
    private readonly Func<ILabelDefaults> labelDefaultsProvider;
    [NotNull]
    private readonly List<ILabelsBinding<TDataItem>> bindings;

    public LabelCreationHelper(Action<IGraph, ILabel, object> labelAdded, Action<IGraph, ILabel, object> labelUpdated, Action<IGraph, ILabel, object> labelRemoved, Func<ILabelDefaults> labelDefaultsProvider)
    {
      bindings = new List<ILabelsBinding<TDataItem>>();
      this.labelAdded = labelAdded;
      this.labelUpdated = labelUpdated;
      this.labelRemoved = labelRemoved;
      this.labelDefaultsProvider = labelDefaultsProvider;
    }

    public LabelCreator<TDataItem> CreateLabelBinding([CanBeNull] DataProvider<TDataItem, string> textProvider = null)
    {
      var creator = new LabelCreator<TDataItem>
      {
        TextProvider = textProvider,
        Defaults = new DelegatingLabelDefaults(labelDefaultsProvider)
      };
      // The owner item serves as its own single label item, and the id function maps every item to
      // 0.
      var source = new LabelsSource<TDataItem>(creator, dataItem => 0);
      // Wrapping the item in a one-element list lets this binding take the same LabelsBinding path
      // as sources with many label items.
      bindings.Add(new LabelsBinding<TDataItem, TDataItem>(dataItem => new List<TDataItem> { dataItem }, source));
      return creator;
    }

    public LabelsSource<TLabelDataItem> CreateLabelsSource<TLabelDataItem>([NotNull] DataProvider<TDataItem, IEnumerable<TLabelDataItem>> dataProvider, [CanBeNull] IdProvider<TLabelDataItem> idProvider = null)
    {
      var source = new LabelsSource<TLabelDataItem>(
        new LabelCreator<TLabelDataItem> { Defaults = new DelegatingLabelDefaults(labelDefaultsProvider) },
        idProvider);
      AddLabelsSource(dataProvider, source);
      return source;
    }

    public void AddLabelsSource<TLabelDataItem>(DataProvider<TDataItem, IEnumerable<TLabelDataItem>> dataProvider, LabelsSource<TLabelDataItem> labelsSource)
    {
      bindings.Add(new LabelsBinding<TDataItem, TLabelDataItem>(dataProvider, labelsSource));
    }

    public virtual void CreateLabels([NotNull] IGraph graph, [NotNull] ILabelOwner owner, [NotNull] TDataItem dataItem)
    {
      if (bindings.Count > 0)
      {
        foreach (var binding in bindings)
        {
          // Bindings run in the order they were added.
          binding.CreateLabels(graph, owner, dataItem, RaiseLabelAdded);
        }
      }
    }

    public void UpdateLabels([NotNull] IGraph graph, [NotNull] ILabelOwner owner, [NotNull] TDataItem dataItem)
    {
      if (bindings.Count > 0)
      {
        // One context is passed through all bindings in turn and is queried once they are all
        // done.
        var context = new LabelUpdateContext();
        foreach (var binding in bindings)
        {
          binding.UpdateLabels(graph, owner, dataItem, RaiseLabelAdded, RaiseLabelUpdated, RaiseLabelRemoved, context);
        }

        if (context.ShouldRemoveUnusedLabels())
        {
          // index is never advanced: each pass removes owner.Labels[index], so the loop ends only
          // when removals bring owner.Labels.Count down to index, deleting every label from that
          // position on.
          var index = context.GetNextLabelIndex();
          while (index < owner.Labels.Count)
          {
            graph.Remove(owner.Labels[index]);
          }
        }
      }
    }

    private void RaiseLabelAdded(object sender, IGraph graph, ILabel label, object dataItem)
    {
      labelAdded(graph, label, dataItem);
    }

    private void RaiseLabelUpdated(object sender, IGraph graph, ILabel label, object dataItem)
    {
      labelUpdated(graph, label, dataItem);
    }

    private void RaiseLabelRemoved(object sender, IGraph graph, ILabel label, object dataItem)
    {
      labelRemoved(graph, label, dataItem);
    }

    public void AcceptVisitor<T>(SourceVisitor<T> visitor)
    {
      // Visits the bindings in registration order.
      foreach (var binding in bindings)
      {
        binding.Accept(visitor);
      }
    }
  }
}
