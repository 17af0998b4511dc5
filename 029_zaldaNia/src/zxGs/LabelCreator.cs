using System;
using zaldaNia.Geometry;
using YMA = zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Creates and updates labels for the data items of data driven graphs.
    /// </summary>
    /// <remarks>
    /// It defines a set of providers that determine which values to use for initializing the label.
    /// Custom label creators can be implemented by overriding the appropriate methods.
    /// <p>
    /// This class also fires events after a label was created and after a label was updated.
    /// </p>
    /// </remarks>
    /// <typeparam name="TDataItem">The type of the data items.</typeparam>
    public class LabelCreator<TDataItem>  
    {
        private kxlL labelDefaults;
        private Gg4R<TDataItem> defaultAssignment;
        private N3vZ<TDataItem, string> textProvider;
        private N3vZ<TDataItem, SizeD?> preferredSizeProvider;
        private N3vZ<TDataItem, object> tagProvider;
        private N3vZ<TDataItem, WxZ6> styleProvider;
        private N3vZ<TDataItem, Tx8L> layoutParameterProvider;

        /// <summary>
        /// Without a text provider set, each label's text is the item's ToString(). A null item
        /// gives an empty string, so no item is skipped for lack of text.
        /// </summary>
        public LabelCreator()
        {
            textProvider = item => item?.ToString() ?? "";
        }

        /// <summary>
        /// The <see cref="N3vZ{TDataItem,T}" /> that provides the text for each label.
        /// </summary>
        [CanBeNull]
        public N3vZ<TDataItem,string> TextProvider
        {
            get => textProvider;
            set => textProvider = value;
        }

        /// <summary>
        /// The <see cref="N3vZ{TDataItem,T}" /> that provides the preferred size for each label.
        /// </summary>
        [CanBeNull]
        public N3vZ<TDataItem,SizeD?> PreferredSizeProvider
        {
            get => preferredSizeProvider;
            set => preferredSizeProvider = value;
        }

        /// <summary>
        /// The <see cref="N3vZ{TDataItem,T}" /> that provides the tag for each label.
        /// </summary>
        [CanBeNull]
        public N3vZ<TDataItem,object> TagProvider
        {
            get => tagProvider;
            set => tagProvider = value;
        }

        /// <summary>
        /// The <see cref="N3vZ{TDataItem,T}" /> that provides the style for each label.
        /// </summary>
        [CanBeNull]
        public N3vZ<TDataItem,WxZ6> StyleProvider
        {
            get => styleProvider;
            set => styleProvider = value;
        }

        /// <summary>
        /// The <see cref="N3vZ{TDataItem,T}" /> that provides the layout parameter for each label.
        /// </summary>
        [CanBeNull]
        public N3vZ<TDataItem,Tx8L> LayoutParameterProvider
        {
            get => layoutParameterProvider;
            set => layoutParameterProvider = value;
        }

        /// <summary>
        /// The assignment that can be used to centrally register style assignments
        /// if the properties provided by the label defaults are not enough.
        /// </summary>
        [Fxfb]
        public Gg4R<TDataItem> DefaultAssignment
        {
            // Created lazily on first read. InitializeStyle reads the field directly, so no
            // assignment is applied until this getter or the setter has been used.
            get => defaultAssignment ?? (defaultAssignment = new Gg4R<TDataItem>());
            set => defaultAssignment = value;
        }

        /// <summary>
        /// Describes the default assignments for style and layout parameter properties
        /// based on the label owner.
        /// </summary>
        [Fxfb]
        public kxlL DefaultLabelStyling
        {
            // Created lazily on first read, so reading the defaults never gives null unless null
            // was set and then read back through the field.
            get => labelDefaults ?? (labelDefaults = new YMA.LabelDefaults());
            set => labelDefaults = value;
        }

        [CanBeNull]
        protected virtual Tx8L GetLayoutParameter([Fxfb] TDataItem dataItem)
        {
            return J3vK.j3v8(LayoutParameterProvider, dataItem);
        }

        [CanBeNull]
        protected virtual SizeD? GetPreferredSize([Fxfb] TDataItem dataItem)
        {
            return J3vK.j3v8(PreferredSizeProvider, dataItem);
        }

        [CanBeNull]
        protected virtual WxZ6 GetStyle([Fxfb] TDataItem dataItem)
        {
            return J3vK.j3v8(StyleProvider, dataItem);
        }

        [CanBeNull]
        protected virtual string GetText([Fxfb] TDataItem dataItem)
        {
            return J3vK.j3v8(TextProvider, dataItem);
        }

        [CanBeNull]
        protected virtual object GetTag([Fxfb] TDataItem dataItem)
        {
            return J3vK.j3v8(TagProvider, dataItem);
        }

        [Fxfb]
        protected virtual Tx8L GetPreferredInitialLabelParameter([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            // A provided layout parameter wins. Only a null result falls back to the default for
            // the label's current owner.
            return GetLayoutParameter(dataItem) ?? DefaultLabelStyling.i0y4(label.Owner);
        }

        /// <summary>
        ///  Determines the preferred size of the label.
        /// </summary>
        /// <param name="graph">The graph that contains the label.</param>
        /// <param name="label">The label.</param>
        /// <param name="dataItem">The data item with which the label is associated.</param>
        /// <returns>The provided size, the size the label's renderer prefers if the defaults adjust the size automatically,
        /// or else the current preferred size of the label.</returns>
        protected virtual SizeD GetPreferredInitialLabelSize([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            var preferredSize = GetPreferredSize(dataItem);
            // A provided size wins. With none, the renderer's preferred size is used only when the
            // defaults auto-adjust. Otherwise the label keeps its current preferred size.
            return (!preferredSize.HasValue && DefaultLabelStyling.AutoAdjustPreferredSize
                ? label.Style.Renderer.GetPreferredSize(label, label.Style)
                : preferredSize) ?? label.PreferredSize;
        }

        /// <summary>
        /// Determines the style of the label based on the given data item. Uses the default label style if the provider
        /// is not set or returns <code>null</code>.
        /// </summary>
        /// <param name="graph">The graph that contains the label.</param>
        /// <param name="label">The label instance for which a style should be determined.</param>
        /// <param name="dataItem">The data item with which the label is associated</param>
        [Fxfb]
        protected virtual WxZ6 GetPreferredInitialLabelStyle([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            // The default style is used only when the provider gives null. Either way, the default
            // assignment is applied to the chosen instance before it is returned.
            WxZ6 style = GetStyle(dataItem) ?? DefaultLabelStyling.I0y5(label.Owner);
            InitializeStyle(style, dataItem);
            return style;
        }

        /// <summary>
        /// Determines the text of the label; an empty string if no text is provided.
        /// </summary>
        /// <param name="graph">The graph that contains the label.</param>
        /// <param name="label">The label.</param>
        /// <param name="dataItem">The data item with which the label is associated.</param>
        [Fxfb]
        protected virtual string GetPreferredInitialLabelText([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            // A null text becomes an empty string here. AddLabel and UpdateLabel instead treat
            // null as "no label for this item".
            var text = GetText(dataItem);
            return text ?? ""; 
        }

        /// <summary>
        /// Determines the tag.
        /// </summary>
        [CanBeNull]
        protected virtual object GetPreferredLabelTag([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            var tag = GetTag(dataItem);
            return tag;
        }

        /// <summary>
        /// Creates a label on the owner for the item, or returns null when the text provider gives
        /// null. In that case nothing is added and no event is raised.
        /// </summary>
        [CanBeNull]
        public virtual sxyv AddLabel([Fxfb] ox6I graph, [Fxfb] zxZu owner, [Fxfb] TDataItem dataItem)
        {
            var text = GetText(dataItem);
            if (text == null)
            {
                return null;
            }

            // Parameter and style are resolved against the owner, because the label does not exist
            // yet.
            var parameter = GetPreferredInitialLabelParameter(owner, dataItem);
            var style = GetPreferredInitialLabelStyle(owner, dataItem);
            // The raw provided size is passed on, possibly null. The renderer and auto-adjust
            // fallback of GetPreferredInitialLabelSize applies only to updates.
            var size = GetPreferredSize(dataItem);
            var tag = GetTag(dataItem);

            var label = AddLabel(graph, owner, text ?? "", parameter, style, size, tag);

            // Raised only after the graph has added the label, so listeners receive the live
            // label.
            OnLabelCreated(graph, dataItem, label);
            return label;
        }

        /// <summary>
        /// Override point for how the label is placed in the graph. The other AddLabel has already
        /// resolved all values.
        /// </summary>
        [Fxfb]
        protected virtual sxyv AddLabel([Fxfb] ox6I graph, [Fxfb] zxZu owner, [Fxfb] string @text, [Fxfb] Tx8L layoutParameter, [Fxfb] WxZ6 style, [CanBeNull] SizeD? preferredSize, [CanBeNull] object tag)
        {
            return graph.AddLabel(owner, text, layoutParameter, style, preferredSize, tag);
        }

        /// <summary>
        /// Owner-based variant for labels not yet created. It uses the same fallback as the
        /// label-based overload.
        /// </summary>
        [Fxfb]
        private Tx8L GetPreferredInitialLabelParameter([Fxfb] zxZu owner, [Fxfb] TDataItem dataItem)
        {
            return GetLayoutParameter(dataItem) ?? DefaultLabelStyling.i0y4(owner);
        }

        [Fxfb]
        private WxZ6 GetPreferredInitialLabelStyle([Fxfb] zxZu owner, [Fxfb] TDataItem dataItem)
        {
            WxZ6 style = GetStyle(dataItem) ?? DefaultLabelStyling.I0y5(owner);
            InitializeStyle(style, dataItem);
            return style;
        }

        /// <summary>
        /// Applies the registered default assignment to the style of the label.
        /// </summary>
        public void InitializeStyle([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            InitializeStyle(label.Style, dataItem);
        }

        /// <summary>
        /// Does nothing while no default assignment has been created through the property.
        /// </summary>
        private void InitializeStyle([Fxfb] WxZ6 style, [Fxfb] TDataItem dataItem)
        {
            defaultAssignment?.b0AS(style, dataItem);
        }

        /// <summary>
        /// A null text means the item no longer yields a label. False tells the caller not to count
        /// the item as matched. Only the text is checked here; the label's properties are changed
        /// by the UpdateLabel* methods.
        /// </summary>
        public virtual bool UpdateLabel([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            var text = GetText(dataItem);
            if (text == null)
            {
                return false;
            }

            OnLabelUpdated(graph, dataItem, label);
            return true;
        }

        public void UpdateLabelLayoutParameter([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            Tx8L layoutParameter = GetPreferredInitialLabelParameter(graph, label, dataItem);
            // Compared by reference, so a new but equal parameter instance still triggers a change
            // in the graph.
            if (!ReferenceEquals(layoutParameter, label.LayoutParameter))
            {
                graph.d0oy(label, layoutParameter);
            }
        }

        public void UpdateLabelPreferredSize([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            SizeD targetSize = GetPreferredInitialLabelSize(graph, label, dataItem);
            // Compared by value. Setting the same size again is skipped.
            if (targetSize != label.PreferredSize)
            {
                graph.m0oL(label, targetSize);
            }
        }

        public void UpdateLabelText([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            string text = GetPreferredInitialLabelText(graph, label, dataItem);
            // Null text has become an empty string by now, so a label with empty text is left
            // unchanged.
            if (text != label.Text)
            {
                graph.P0od(label, text);
            }
        }

        public void UpdateLabelStyle([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            WxZ6 style = GetPreferredInitialLabelStyle(graph, label, dataItem);
            // Compared by reference. The style is set only when a different instance was chosen,
            // but InitializeStyle has already run on the chosen instance either way.
            if (!ReferenceEquals(style, label.Style))
            {
                graph.o0oj(label, style);
            }
        }

        public void UpdateTag([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] TDataItem dataItem)
        {
            object tag = GetPreferredLabelTag(graph, label, dataItem);
            // The tag is set directly on the label rather than through the graph.
            if (!ReferenceEquals(tag, label.Tag))
            {
                label.Tag = tag;
            }
        }

        protected virtual void OnLabelCreated([Fxfb] ox6I graph, [Fxfb] TDataItem dataItem, [Fxfb] sxyv label)
        {
            // The event args carry the graph, the label and the item.
            LabelCreated?.Invoke(this, new s32Z<sxyv, TDataItem>(graph, label, dataItem));
        }

        protected virtual void OnLabelUpdated([Fxfb] ox6I graph, [Fxfb] TDataItem dataItem, [Fxfb] sxyv label)
        {
            LabelUpdated?.Invoke(this, new s32Z<sxyv, TDataItem>(graph, label, dataItem));
        }

        /// <summary>
        /// Raised after a label was created.
        /// </summary>
        public event EventHandler<s32Z<sxyv, TDataItem>> LabelCreated;

        /// <summary>
        /// Raised after a label was updated.
        /// </summary>
        public event EventHandler<s32Z<sxyv, TDataItem>> LabelUpdated;
    }
}
