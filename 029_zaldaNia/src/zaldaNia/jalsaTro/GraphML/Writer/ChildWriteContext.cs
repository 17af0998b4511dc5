using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Decorates a given write context with additional information.
    /// 
    /// This class implements the <see cref="IWriteContext"/> interface
    /// and delegates many of the method calls to the parent context from
    /// which the instance was created.
    /// 
    /// Instances of this context class can be used to temporarily provide custom objects
    /// and keyed values during writing.
    /// </summary>
    /// <seealso cref="IWriteContext"/>
    public class ChildWriteContext : IWriteContext
    {
        /// <summary>
        /// Everything not overridden locally is delegated to this parent.
        /// </summary>
        private readonly IWriteContext parent;
        private readonly object currentObject;
        private readonly IListEnumerable<object> objectStack;
        private Dictionary<object, object> keyedValues;
        private TypeObjectMap lookupDecorator;
        private IGraphMLWriter writer;

        /// <summary>
        /// Create a new decorating context that is a child of the given parent context.
        /// </summary>
        /// <param name="parentContext">The parent context.</param>
        /// <param name="currentObject">The current object during writing in the decorating context.</param>
        public ChildWriteContext([NotNull]IWriteContext parentContext, [CanBeNull]object currentObject)
        {
            // The parent's stack is copied, so pushing the current object here leaves the parent
            // context unchanged.
            parent = parentContext;
            this.currentObject = currentObject;
            List<object> list = new List<object>(parentContext.ObjectStack);
            // Index 0 is the top of the stack, so the current object comes first and the parent's
            // objects follow, e.g. parent stack [a, b] with current c gives [c, a, b].
            list.Insert(0, currentObject);
            objectStack = new WrappedListEnumerable<object>(list);
        }

        /// <summary>
        /// Create a new decorating context that delegates to the given parent context in all methods.
        /// </summary>
        /// <param name="parentContext">The parent context.</param>
        public ChildWriteContext([NotNull]IWriteContext parentContext)
        {
            // Shares the parent's current object and stack, so this child adds no nesting level
            // and only layers local services and values.
            parent = parentContext;
            this.currentObject = parentContext.CurrentObject;
            this.objectStack = parentContext.ObjectStack;
        }

        /// <summary>
        /// Looks up a local service object first and otherwise asks the parent context.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            // The map is created lazily by PutLocal, so a context with no local services goes
            // straight to the parent.
            if (lookupDecorator != null)
            {
                object result = lookupDecorator.Lookup(type);
                // A null local result falls through to the parent, so a local service stored as
                // null cannot hide the parent's service.
                if (result != null)
                {
                    return result;
                }
            }
            return parent.Lookup(type);
        }

        /// <summary>
        /// Temporarily provide an additional service object within this context.
        /// </summary>
        /// <param name="value">The object to provide for service request.</param>
        /// <typeparam name="T">The type of the service.</typeparam>
        public virtual void PutLocal<T>(T value)
        {
            if (lookupDecorator == null)
            {
                lookupDecorator = new TypeObjectMap();
            }
            // Keyed by the static type argument, not the runtime type of the value; a later Put
            // with the same T replaces the earlier one.
            lookupDecorator.Put(typeof(T), value);
        }

        /// <summary>
        /// Removes a service from this context.
        /// </summary>
        /// <typeparam name="T">The service type to remove.</typeparam>
        public virtual void RemoveLocal<T>()
        {
            if (lookupDecorator != null)
            {
                // Removing only affects this context; the parent's service of the same type
                // becomes visible again through Lookup.
                lookupDecorator.Remove(typeof(T));
            }
        }

        /// <summary>
        /// Gets the stack of objects currently being written, the current object first.
        /// </summary>
        public IListEnumerable<object> ObjectStack
        {
            get { return objectStack; }
        }

        /// <summary>
        /// Gets the object currently being written.
        /// </summary>
        public object CurrentObject
        {
            get { return currentObject; }
        }

        /// <summary>
        /// Gets the write events of the parent context.
        /// </summary>
        public virtual WriteEventRegistry WriteEvents
        {
            get { return parent.WriteEvents; }
        }

        /// <summary>
        /// Gets the parent context.
        /// </summary>
        public IWriteContext ParentContext
        {
            get { return parent; }
        }

        /// <summary>
        /// Gets or sets the writer; falls back to the parent's writer if none is set.
        /// </summary>
        public IGraphMLWriter Writer
        {
            get
            {
                // A writer set to null restores the fallback to the parent's writer.
                return writer ?? parent.Writer;
            }
            set
            {
                writer = value;
            }
        }

        /// <summary>
        /// Gets the graph of the parent context.
        /// </summary>
        public IGraph Graph
        {
            get
            {
                return parent.Graph;
            }
        }

        /// <summary>
        /// Gets the value stored for the key in this context or otherwise in the parent context.
        /// </summary>
        public virtual T GetContextValue<T>(PropertyKey<T> key)
        {
            if (this.keyedValues != null)
            {
                object result;
                // Keys are compared with the key object's own Equals and GetHashCode.
                if (this.keyedValues.TryGetValue(key, out result))
                {
                    // A stored value that is not a T, including a stored null, is ignored and the
                    // parent is asked instead, so a null set here cannot override a parent value.
                    if (result is T)
                    {
                        return (T)result;
                    }
                }
            }
            return parent.GetContextValue(key);
        }

        /// <summary>
        /// Stores a value for the key in this context.
        /// </summary>
        public virtual void SetKeyed<T>(PropertyKey<T> key, T value)
        {
            if (this.keyedValues == null)
            {
                this.keyedValues = new Dictionary<object, object>();
            }
            // Overwrites any earlier value for the same key in this context only.
            this.keyedValues[key] = value;
        }

        /// <summary>
        /// Removes the value stored for the key in this context.
        /// </summary>
        public virtual void RemoveKeyed<T>(PropertyKey<T> key)
        {
            if (this.keyedValues != null)
            {
                this.keyedValues.Remove(key);
            }
        }

        /// <summary>
        /// Delegates serialization to the parent context.
        /// </summary>
        public virtual void Serialize<T>(IWriteContext context, T item)
        {
            // The context argument is passed on unchanged, so callers decide whether the parent
            // sees this child.
            parent.Serialize(context, item);
        }
    }
}
