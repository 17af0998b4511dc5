using System;
using System.Collections.Generic;
using System.Linq;

namespace zxGs
{
    /// <summary>
    /// Creates, updates and removes the labels of a label owner based on a collection of data items.
    /// </summary>
    /// <typeparam name="TDataItem">The type of the data items.</typeparam>
	public class LabelUpdater<TDataItem>
	{

        /// <summary>
        /// Ids of items that got a created or updated label in the current pass. It is cleared
        /// after every pass, so removal of unmatched labels sees only this pass.
        /// </summary>
        private readonly HashSet<object> seenItems = new HashSet<object>();

        /// <summary>
        /// Initializes a new <c>LabelUpdater</c> instance. 
        /// </summary>
        /// <param name="labelCreator">The <see cref="LabelCreator{TDataItem}"/> that is used to create and update labels.</param>
        /// <param name="idProvider">The provider that determines the identity of the data items.</param>
        public LabelUpdater([Fxfb] LabelCreator<TDataItem> labelCreator, [CanBeNull] V3vy<TDataItem> idProvider = null)
        {
            this.LabelCreator = labelCreator;
            this.IdProvider = idProvider;
        }

        /// <summary>
        /// The <see cref="LabelCreator{TDataItem}" /> that is used to create and update labels.
        /// </summary>
        [Fxfb]
        public LabelCreator<TDataItem> LabelCreator { get; set; }

        /// <summary>
        /// The provider that is used to determine when two data items represent the same entity based on identity.
        /// </summary>
        [CanBeNull]
        public V3vy<TDataItem> IdProvider { get; set; }

        /// <summary>
        /// The function that provides the mapping from data item id to label for a label owner. If it is not set,
        /// the labels are matched with the data items by their position.
        /// </summary>
        [CanBeNull]
        private Func<object, zxZu, IDictionary<object, sxyv>> dataToLabelMapping;


        /// <summary>
        /// The function that provides the mapping from data item id to data item for a label owner.
        /// </summary>
        [CanBeNull]
        private Func<object, zxZu, IDictionary<object, object>> labelToDataMapping;

        /// <summary>
        /// Until this is called, both mappings are null and UpdateLabels matches labels by
        /// position.
        /// </summary>
        internal void InitializeMappings<TItem>([Fxfb] J37Y<TItem> mappings)
        {
            dataToLabelMapping = mappings.o();
            labelToDataMapping = mappings.p();
        }

        /// <summary>
        /// Returns the live label mapped to the id. If that label has lost its owner, its entries
        /// are dropped from both maps and reported as removed, and null is returned, so a new label
        /// is created.
        /// </summary>
        [CanBeNull]
        private sxyv GetExistingLabel(zxZu labelOwnerabel, object id, ox6I graph, Action<object, ox6I, sxyv, object> remove)
        {
            // Find existing label for this data item
            var dict = dataToLabelMapping(this, labelOwnerabel);
            sxyv existingLabel;
            if (dict != null && dict.TryGetValue(id, out existingLabel))
            {
                if (existingLabel.Owner != null)
                {
                    return existingLabel;
                }

                // the label is no longer part of the graph: drop its mappings
                dict.Remove(id);
                var dict2 = labelToDataMapping(this, labelOwnerabel);
                // The label-to-data map must still hold the id here. Its data item is passed to
                // the remove callback before the entry is deleted.
                remove(id, graph, existingLabel, dict2[id]);
                dict2.Remove(id);
            }

            return null;
        }

        private IEnumerable<KeyValuePair<object, TDataItem>> GetKeyedItems(IEnumerable<TDataItem> dataItems)
        {
            // Pairs each item with its id from IdProvider, which may be null.
            return J3vK.A3va<TDataItem>(dataItems, IdProvider);
        }

        internal void AddLabels([Fxfb] ox6I graph, [Fxfb] zxZu labelOwnerabel, [Fxfb] IEnumerable<TDataItem> dataItems, [Fxfb] Action<object, ox6I, sxyv, object> create)
        {
            foreach (var pair in GetKeyedItems(dataItems))
            {
                CreateNewLabel(graph, labelOwnerabel, create, pair.Key, pair.Value);
            }

            // Clearing here keeps ids from this pass from protecting labels in a later update.
            ClearVisitedItems();
        }

        /// <summary>
        /// Updates the labels of a label owner for the given data items.
        /// </summary>
        internal void UpdateLabels([Fxfb] ox6I graph, [Fxfb] zxZu labelOwnerabel, [Fxfb] IEnumerable<TDataItem> dataItems, [Fxfb] Action<object, ox6I, sxyv, object> create, [Fxfb] Action<object, ox6I, sxyv, object> update, [Fxfb] Action<object, ox6I, sxyv, object> remove, [Fxfb] LabelUpdaterState state)
        {
            var keyedItems = GetKeyedItems(dataItems);
            // Matching by id needs the mappings. Without them, matching falls back to label
            // position.
            if (dataToLabelMapping != null)
            {
                UpdateLabelsDataDrivenGraph(graph, labelOwnerabel, keyedItems, create, update, remove);
            }
            else
            {
                UpdateLabelsUnknownGraph(graph, labelOwnerabel, keyedItems, create, update, remove, state);
            }

            ClearVisitedItems();
        }

        private void UpdateLabelsDataDrivenGraph(ox6I graph, zxZu labelOwnerabel, IEnumerable<KeyValuePair<object, TDataItem>> keyedItems, Action<object, ox6I, sxyv, object> create, Action<object, ox6I, sxyv, object> update, Action<object, ox6I, sxyv, object> remove)
        {
            using (var iter = keyedItems.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var id = iter.Current.Key;
                    var dataItem = iter.Current.Value;
                    // if there is an existing label, we should update it ...
                    var existingLabel = GetExistingLabel(labelOwnerabel, id, graph, remove);
                    if (existingLabel == null)
                    {
                        // ... otherwise create a new one
                        CreateNewLabel(graph, labelOwnerabel, create, id, dataItem);
                    }
                    else
                    {
                        UpdateExistingLabel(graph, update, existingLabel, dataItem, id);
                    }
                }
            }

            // remove all unmatched labels
            RemoveUnmatchedLabels(graph, labelOwnerabel, remove);
        }

        private void UpdateLabelsUnknownGraph(ox6I graph, zxZu labelOwnerabel, IEnumerable<KeyValuePair<object, TDataItem>> keyedItems, Action<object, ox6I, sxyv, object> create, Action<object, ox6I, sxyv, object> update, Action<object, ox6I, sxyv, object> remove, LabelUpdaterState state)
        {
            foreach (var pair in keyedItems)
            {
                // match the labels with the data items by position
                if (state.LabelIndex < labelOwnerabel.Labels.Count)
                {
                    UpdateExistingLabel(graph, update, labelOwnerabel.Labels[state.LabelIndex], pair.Value, pair.Key);
                }
                else
                {
                    CreateNewLabel(graph, labelOwnerabel, create, pair.Key, pair.Value);
                }

                // The index advances even when an update or create was skipped for null text.
                // Later items therefore still line up with their original positions.
                state.LabelIndex++;
                state.ItemsProcessed = true;
            }
        }

        private void CreateNewLabel(ox6I graph, zxZu owner, Action<object, ox6I, sxyv, object> create, object id, TDataItem dataItem)
        {
            var nl = LabelCreator.AddLabel(graph, owner, dataItem);
            if (nl != null)
            {
                if (dataToLabelMapping != null)
                {
                    // The maps are taken for the new label's owner as the graph reports it, and
                    // both are keyed by the same id.
                    var dict = dataToLabelMapping(this, nl.Owner);
                    if (dict != null)
                    {
                        dict[id] = nl;

                        var dict2 = labelToDataMapping(this, nl.Owner);
                        dict2[id] = dataItem;
                    }
                }

                // mark as visited
                seenItems.Add(id);

                create(id, graph, nl, dataItem);
            }
        }

        private void UpdateExistingLabel(ox6I graph, Action<object, ox6I, sxyv, object> update, sxyv label, TDataItem dataItem, object id)
        {
            if (LabelCreator.UpdateLabel(graph, label, dataItem))
            {
                // mark as visited
                seenItems.Add(id);
                // The update callback runs only when LabelCreator accepted the item.
                update(id, graph, label, dataItem);
            }
        }

        private void RemoveUnmatchedLabels(ox6I graph, zxZu labelOwnerabel, Action<object, ox6I, sxyv, object> remove)
        {
            var dict = dataToLabelMapping(this, labelOwnerabel);
            if (dict != null)
            {
                var dict2 = labelToDataMapping(this, labelOwnerabel);
                // A copy is iterated because entries are removed from the dictionary inside the
                // loop.
                foreach (var item in dict.ToList())
                {
                    var id = item.Key;
                    var label = item.Value;
                    if (!seenItems.Contains(id))
                    {
                        // A label already detached from the graph is only dropped from the maps,
                        // not removed again.
                        if (label.Owner != null)
                        {
                            graph.Remove(label);
                        }

                        dict.Remove(id);
                        // The remove callback receives the label and its former data item, taken
                        // before the entry is deleted.
                        remove(id, graph, label, dict2[id]);
                        dict2.Remove(id);
                    }
                }
            }
        }

        private void ClearVisitedItems()
        {
            seenItems.Clear();
        }
	}
}
