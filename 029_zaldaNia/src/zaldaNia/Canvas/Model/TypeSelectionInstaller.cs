using System;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Installs the representation of items of a given type using a descriptor.
    /// </summary>
    public sealed class TypeSelectionInstaller<T> : ICanvasObjectInstaller<T>
    {        
        private ICanvasObjectGroup group;
        private ICanvasObjectDescriptor descriptor;
        private Type type;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public TypeSelectionInstaller(ICanvasObjectDescriptor descriptor, Type type)
        {
            // The properties are set through their setters, so a null descriptor or type throws at
            // construction.
            Descriptor = descriptor;
            Type = type;
        }

        /// <summary>
        /// Returns the group the canvas objects are added to.
        /// </summary>
        public ICanvasObjectGroup Group
        {
            get { return group; }
            set { group = value; }
        }
     

        /// <summary>
        /// Return the descriptor used by this instance.
        /// </summary>
        public ICanvasObjectDescriptor Descriptor
        {            
            get { return descriptor; }
            set
            {
                if(value == null)
                    throw new ArgumentNullException();
                descriptor = value;
            }
        }

        /// <summary>
        /// The type of the item this instance can handle.
        /// </summary>
        public Type Type
        {
            get { return type; }
            set
            {
                if(value == null)
                    throw new ArgumentNullException();
                type = value;
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="canvas"></param>
        public void Install(CanvasControl canvas)
        {
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="canvas"></param>
        public void Uninstall(CanvasControl canvas)
        {
        }

        /// <summary>
        /// Determines whether the given item is of the handled type.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public bool IsApplicable(T item, CanvasControl canvas)
        {
            // Subtypes of the handled type also match; a null item never does.
            return type.IsInstanceOfType(item);
        }

        /// <summary>
        /// Installs the representation of item.
        /// Internally this uses the given descriptor to create the visualization.
        /// </summary>
        /// <param name="context">the context this descriptor is used for.</param>
        /// <param name="item">the item to represent.</param>
        public void Install(ICanvasInstallContext context, T item)
        {
            // A group set here wins over the group in the context; otherwise the context's group
            // is used, which is the canvas root by default.
            if(group != null)
            {
                context.RegisterCanvasObject(context.Canvas.Add(item, descriptor, group));
            }
            else
            {
              context.RegisterCanvasObject(context.Canvas.Add(item, descriptor, context.CanvasObjectGroup));
            }            
        }
    }
}
