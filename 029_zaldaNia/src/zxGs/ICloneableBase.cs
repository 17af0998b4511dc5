namespace zxGs {
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Threading;
    using System.Windows;

    /// <summary>
    ///  An abstract base class for styles.
    /// </summary>
    /// <typeparam name="TStyle">The concrete, derived style used to instantiate and assign a Renderer.</typeparam>
    /// <remarks>
    ///  <para>
    ///    Style classes are light weight objects that hold references to specialised Renderers for the rendering of graph elements.
    ///  </para>
    ///  For maximum flexibility, IStyle implementations should be stateless. Actual state should be stored with the owning objects.
    ///  <para>
    ///    While styles may have individual dependency properties and have different types for their tag, they should be compatible to all Renderers
    ///    that use this style. Otherwise, it may not be possible to mix different Renderers on the same canvas element if these use the same style.
    ///  </para>
    /// </remarks>
    public abstract class ICloneableBase<TStyle> : INotifyPropertyChanged, ICloneable where TStyle : class, IStyle {
        private static readonly PropertyChangedEventArgs STYLETAG_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs(nameof(StyleTag));
        private object? _styleTag;
        private PropertyChangedEventHandler _propertyChanged;
        private ContextLookupChainLink _lookup = Lookups.EmptyContextLookup;

        ///<inheritdoc cref="INotifyPropertyChanged.PropertyChanged"/>
        public event PropertyChangedEventHandler? PropertyChanged {
            add {
                // Lock-free add: Delegate.Combine builds a new list, and the swap succeeds only if
                // no other thread changed the field since it was read; otherwise the loop retries
                // with the value CompareExchange returned.
                PropertyChangedEventHandler propChanged = _propertyChanged, comparand;
                do {
                    comparand = propChanged;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    propChanged = Interlocked.CompareExchange(ref _propertyChanged, value2, comparand);
                } while (propChanged != comparand);
            } remove {
                // Same retry loop as add; removing a handler that was never added yields the same
                // list, so the exchange succeeds and nothing changes.
                PropertyChangedEventHandler propChanged = _propertyChanged, comparand;
                do {
                    comparand = propChanged;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    propChanged = Interlocked.CompareExchange(ref _propertyChanged, value2, comparand);
                } while (propChanged != comparand);
            }
        }

        /// <summary>
        ///  An additional object that may be assigned to this style.
        /// </summary>
        /// <remarks>
        ///  This property can be used to associate an arbitrary object with this style instance. The actual type of this object is
        ///  specific to the Renderer implementation that is associated with this style.
        /// </remarks>
        [CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(null)]
        public object? StyleTag {
            get {
                return _styleTag;
            }
            set {
                // Compares references, so assigning an equal but distinct object still raises the
                // event.
                if (_styleTag != value) {
                    _styleTag = value;
                    OnPropertyChanged(STYLETAG_PROPERTY_CHANGED_EVENT_ARGS);
                }
            }
        }

        /// <summary>
        ///  Gets or sets the lookup chain for rendering this style.
        /// </summary>
        /// <remarks>
        ///  This provides a context for any resolution of lookup requests by Renderers associated with this style during rendering operations.
        ///  By default, the lookup context is empty and the current implicit resolution mechanisms via the
        ///  element <see cref="FrameworkElement.DataContext" /> property and the
        ///  <see cref="FrameworkElement.Resources" /> dictionaries are used.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(typeof(ContextLookupChainLinkBase), "Lookups.EmptyContextLookup")]
        [NotNull]
        public ContextLookupChainLink ContextLookup {
            get {
                return _lookup;
            } set {
                // Null is replaced by the empty lookup, so the getter never returns null.
                _lookup = value ?? Lookups.EmptyContextLookup;
            }
        }

        ///<summary>
        ///  Fires the <see cref="PropertyChanged" /> event.
        ///</summary>
        ///<param name="e">The event arguments indicating the changed property.</param>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        protected virtual void OnPropertyChanged([NotNull] PropertyChangedEventArgs e) {
            // Reads the field once, so a handler removed on another thread during the call may
            // still be invoked with this list.
            _propertyChanged?.Invoke(this, e);
        }

        ///<inheritdoc cref="ICloneable.Clone"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual object Clone() {
            // MemberwiseClone copies every field, including the handler list; clearing it keeps
            // listeners of the original from being called for changes made to the copy.
            ICloneableBase<TStyle> clone = (ICloneableBase<TStyle>)MemberwiseClone();
            clone._propertyChanged = null;
            // Assigned through the property, so a changed tag raises PropertyChanged, which finds
            // no handlers now that the list is cleared.
            clone.StyleTag = CloneTag(_styleTag);
            return clone!;
        }

        /// <summary>
        /// ICloneable is checked first, so a tag that is both ICloneable and Freezable is copied
        /// through ICloneable.Clone even when frozen.
        /// </summary>
        private static object? CloneTag(object? thisTag) {
            if (thisTag is ICloneable cloneableTag) {
                return cloneableTag.Clone();
            }
            if (thisTag is Freezable freezable) {
                // A frozen Freezable cannot change, so the clone shares the instance rather than
                // copying it.
                if (freezable.IsFrozen)
                    return freezable;
                return freezable.Clone();
            }
            // Any other tag, including null, is shared by reference between original and clone.
            return thisTag;
        }

        [CanBeNull]
        internal Style? TryFindApplicationStyle([NotNull] object styleKey) {
            // Application.Current is null when no WPF application is running, in which case null
            // is returned.
            return Application.Current?.TryFindResource(styleKey) as Style;
        }

        internal Style? FindApplicationStyleByType(DomainContextLookupChainLink? lookup, FrameworkElement domain) {
            Type type = domain.GetType();
            Style? appStyle = null;
            // The domain's resources are searched first, keyed by the element's runtime type;
            // without a domain only the application resources are searched.
            if (lookup != null && lookup.Domain != null) {
                appStyle = ((FrameworkElement)lookup.Domain).TryFindResource(type) as Style;
            }
            return appStyle ?? TryFindApplicationStyle(type);
        }
    }
}
