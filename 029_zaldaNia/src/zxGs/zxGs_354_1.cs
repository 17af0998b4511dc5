/*
 * Serializes styles with an optional block of key metadata and per-item metadata values, and
 * supplies a nested write context for scoped writing. MetadataStyleSerializer writes its
 * KeyMetadata element first and then defers to the base serializer, which uses GetValue to obtain
 * each item's value and WriteValueCore to write it. NestedWriteContext layers scoped services,
 * scoped values and an optional writer over a parent context. It answers from its own scope first
 * and otherwise delegates to the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Serialization;

namespace zxGs
{
    /// <summary>
    /// A serializer that optionally writes key metadata before its content and writes
    /// each metadata value either through a handler or through the metadata serializer.
    /// </summary>
    public class MetadataStyleSerializer<T, MetadataType> : StyleSerializer<T, MetadataType>
    {
        /// <summary>
        /// Null by default, and in that case Serialize writes no KeyMetadata element at all.
        /// </summary>
        private KeyMetadata metadata;
        [CanBeNull]
        public KeyMetadata KeyMetadata
        {
            get { return metadata; }
            set { metadata = value; }
        }
        public override void Serialize([NotNull] WriteContext context)
        {
            if (KeyMetadata != null)
            {
                // The element is opened and closed before base.Serialize runs, so the key metadata
                // precedes the base content in the output.
                context.Writer.WriteStartElement("KeyMetadata", "http://www.zaldania.com/xml/jalsatro-common/3.0");
                MetadataSerializer.Serialize(context, KeyMetadata);
                context.Writer.WriteEndElement();   // KeyMetadata
            }
            base.Serialize(context);
        }
        public MetadataStyleSerializer([CanBeNull] string name): base(name)
        {
            metadataKey = default(MetadataType);
        }


        public MetadataStyleSerializer(zaldaNia.Images.ImageProvider imageProvider, [CanBeNull] string name, zaldaNia.Graph.INodeStyleInstaller installer): base(imageProvider, name, installer)
        {
            metadataKey = default(MetadataType);
        }

        /// <summary>
        /// The default mapper returns default(MetadataType) for every item, so unless a provider is
        /// assigned each value is null for reference types or the zero value otherwise.
        /// </summary>
        private IMapper<T, MetadataType> metadataProvider = Mappers.CreateConstant<T, MetadataType>(default(MetadataType));
        [NotNull]
        public IMapper<T, MetadataType> MetadataProvider 
        { 
            get
            {
                return metadataProvider;
            }

            set
            {
                metadataProvider = value;
            }
        }

        private EventHandler<MetadataWriteEventArgs> metadataWriteHandler;
        /// <summary>
        /// When set, this handler is called to write each metadata value.
        /// When <see langword="null"/>, the value is written by the metadata serializer.
        /// </summary>
        [CanBeNull]
        public EventHandler<MetadataWriteEventArgs> MetadataWriteHandler
        {
            get
            {
                return metadataWriteHandler;
            }
            set
            {
                metadataWriteHandler = value;
            }
        }

        /// <summary>
        /// Only passed to the handler in WriteValueCore; the metadata serializer path does not use
        /// it.
        /// </summary>
        private Type metadataValueType = typeof(MetadataType);

        /// <summary>
        /// The type of the metadata values that is passed to the <see cref="MetadataWriteHandler"/>.
        /// </summary>
        [CanBeNull]
        public Type MetadataValueType
        {
            get
            {
                return metadataValueType;
            }

            set
            {
                metadataValueType = value;
            }
        }
        /// <inheritdoc/>
        protected override MetadataType GetValue(WriteContext context, T item)
        {
            // The provider's indexer maps the item to its value, and the context is not consulted.
            return metadataProvider[item];
        }
        protected override void WriteValueCore(WriteContext context, MetadataType value)
        {
            // When a handler is set, it alone writes the value, and the return keeps the metadata
            // serializer from writing it a second time.
            if (metadataWriteHandler != null)
            {
                metadataWriteHandler(this, new MetadataWriteEventArgs(context, value, metadataValueType));
                return;
            }
            MetadataSerializer.Serialize(context, value);
        }
    }

    /// <summary>
    /// A write context that wraps a parent context, holds scoped services, values and
    /// an own writer, and forwards everything else to the parent context.
    /// </summary>
    public class NestedWriteContext : WriteContext, zaldaNia.Serialization.INamespaceLookup
    {
        private readonly WriteContext parentContext;
        private readonly object currentObject;

        private readonly zaldaNia.Utils.IListEnumerable<object> parentsAndThis;
        private System.Collections.Generic.Dictionary<object, object> scopedValues;
        private zaldaNia.Serialization.ServiceSet scopedServices;
        private zaldaNia.Serialization.Xml.XmlWriter scopedWriter;
        public NestedWriteContext([NotNull] WriteContext parentContext, [CanBeNull] object currentObject)
        {
            this.parentContext = parentContext;
            this.currentObject = currentObject;
            // Copies the parent's chain and puts the current object in front, so Parents runs
            // innermost first: a parent chain [graph] with current object node gives [node,
            // graph].
            System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>(parentContext.Parents);
            list.Insert(0, currentObject);
            this.parentsAndThis = new ListEnumerable<object>(list);
        }
        public NestedWriteContext([NotNull] WriteContext parentContext)
        {
            this.parentContext = parentContext;
            // This form adds no level, because the current object and the chain both come from the
            // parent, so Parents and GetCurrent answer as the parent does.
            this.currentObject = parentContext.GetCurrent<object>();
            this.parentsAndThis = parentContext.Parents;
        }
        public virtual object Lookup(System.Type key)
        {
            if (scopedServices != null)
            {
                object value;
                // The loop body returns on its first pass, so it acts as a single check; a null
                // result from the scoped set falls through to the type check and then to the
                // parent.
                while ((value = scopedServices.Lookup(key)) != null)
                    return value;
            }
            // Asking for WriteContext yields this nested context rather than the parent, so
            // callers see the scoped writer, services and values.
            if (key == typeof(zaldaNia.Serialization.WriteContext))
                return this;
            return parentContext.Lookup(key);
        }
        public virtual void AddScopedService<T>([CanBeNull] T service)
        {
            if (scopedServices == null)
                scopedServices = new zaldaNia.Serialization.ServiceSet();
            // Registered under the type argument, not the runtime type of the service:
            // AddScopedService<IFoo>(foo) is found by Lookup(typeof(IFoo)).
            scopedServices.AddServiceFactory(typeof(T), (object)service);
        }
        public virtual void RemoveScopedService<T>()
        {
            if (scopedServices != null)
                scopedServices.Remove(typeof(T));
        }

        public zaldaNia.Utils.IListEnumerable<object> Parents
        {
            get
            {
                return parentsAndThis;
            }
        }
        public T GetCurrent<T>()
        {
            // A null current object fails the type test and yields default(T), as does an object
            // of another type.
            if (currentObject is T)
                return (T)currentObject;
            return default(T);
        }
        public virtual IWriteEvents WriteEvents
        {
            get
            {
                return parentContext.WriteEvents;
            }
        }
        [NotNull]
        public WriteContext ParentContext
        {
            get
            {
                return parentContext;
            }
        }
        public zaldaNia.Serialization.Xml.XmlWriter Writer
        {
            get
            {
                // A set writer hides the parent's writer for this context only, and assigning null
                // restores the parent's writer.
                if (scopedWriter != null)
                    return scopedWriter;
                return parentContext.Writer;
            }
            set
            {
                scopedWriter = value;
            }
        }
        public zaldaNia.Graph.IGraph Graph
        {
            get
            {
                return parentContext.Graph;
            }
        }
        public virtual TValue ResolveServiceReference<TValue>(ServiceReference<TValue> key)
        {
            if (scopedValues != null)
            {
                object value;
                // A scoped entry is used only if it exists and is a TValue; a stored null fails
                // the is test, so the parent's value is returned instead.
                while (scopedValues.TryGetValue(key, out value) && value is TValue)
                {
                    return (TValue)value;
                }
            }
            return parentContext.ResolveServiceReference<TValue>(key);
        }
        public virtual void SetScopedServiceValue<TValue>([NotNull] ServiceReference<TValue> key, TValue value)
        {
            if (scopedValues == null)
                scopedValues = new System.Collections.Generic.Dictionary<object, object>();
            // Setting the same key again overwrites the earlier value.
            scopedValues[key] = value;
        }
        public virtual void RemoveScopedServiceValue<TValue>([NotNull] ServiceReference<TValue> key)
        {
            if (scopedValues != null)
                scopedValues.Remove(key);
        }
        public virtual void EnsureTypeIsImported<T>(WriteContext context, T value)
        {
            // Passes on the context given by the caller, not this instance.
            parentContext.EnsureTypeIsImported<T>(context, value);
        }
    }
}
