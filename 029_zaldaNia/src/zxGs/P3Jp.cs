using System;
using System.Collections.Generic;

namespace zxGs
{
    /// <summary>
    /// Provides labels for the data items of a data object using a <see cref="LabelUpdater{TDataItem}" />.
    /// </summary>
    /// <typeparam name="TDataObject">The kind of data objects that provide the data items.</typeparam>
    /// <typeparam name="TDataItem">The kind of data items from which to create a label each.</typeparam>
    internal sealed class LabelProvider<TDataObject, TDataItem> : c3Hv<TDataObject>
    {
        [Fxfb]
        private readonly N3vZ<TDataObject, IEnumerable<TDataItem>> dataItemsProvider;
        [Fxfb]
        private readonly LabelUpdater<TDataItem> labelUpdater;

        /// <summary>
        /// Creates a new instance that uses the given <paramref name="labelUpdater" /> and given
        /// <paramref name="dataItemsProvider" />.
        /// </summary>
        /// <param name="dataItemsProvider">Provides the data items of a data object.</param>
        /// <param name="labelUpdater">Creates and updates the labels for the data items.</param>
        public LabelProvider(N3vZ<TDataObject, IEnumerable<TDataItem>> dataItemsProvider,
            LabelUpdater<TDataItem> labelUpdater)
        {
            this.dataItemsProvider = dataItemsProvider;
            this.labelUpdater = labelUpdater;
        }

        /// <inheritdoc />
        public void g0Um(ox6I graph, zxZu labelOwner, TDataObject dataObject,
            Action<object, ox6I, sxyv, object> labelAdded)
        {
            // Items are fetched from the data object on every call, and then labels are only
            // added, with no matching against existing ones.
            labelUpdater.AddLabels(graph, labelOwner, dataItemsProvider(dataObject), labelAdded);
        }

        /// <inheritdoc />
        public void E0Us(ox6I graph, zxZu labelOwner, TDataObject dataObject,
            Action<object, ox6I, sxyv, object> labelAdded,
            Action<object, ox6I, sxyv, object> labelUpdated,
            Action<object, ox6I, sxyv, object> labelRemoved, LabelUpdaterState state)
        {
            // The state is passed through so that positional matching can continue across calls
            // for the same owner.
            labelUpdater.UpdateLabels(graph, labelOwner, dataItemsProvider(dataObject), labelAdded, labelUpdated, labelRemoved, state);
        }

        /// <inheritdoc />
        public void S0Un<TItem>(J37Y<TItem> mappings)
        {
            // After this, updates match labels by id instead of by position.
            labelUpdater.InitializeMappings<TItem>(mappings);
        }
    }

    /// <summary>
    /// Carries positional matching progress between update calls for one label owner.
    /// </summary>
    internal sealed class LabelUpdaterState
    {
        private int labelIndex;
        private bool itemsProcessed;

        /// <summary>
        /// Index of the next existing label to match by position. It starts at 0.
        /// </summary>
        public int LabelIndex
        {
            get => labelIndex;
            set => labelIndex = value;
        }

        /// <summary>
        /// Set once any item has been matched in positional mode.
        /// </summary>
        public bool ItemsProcessed
        {
            get => itemsProcessed;
            set => itemsProcessed = value;
        }
    }
}
