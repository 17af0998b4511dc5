using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using System.Collections;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Base class used to create, install and uninstall the canvas objects of model objects in a <see cref="CanvasControl"/>. 
    /// </summary>
    public abstract class CanvasObjectInstaller<T>
    {
        /// <summary>
        /// The canvas control this instance creates its canvas objects in.
        /// </summary>
        protected readonly CanvasControl canvas;

        /// <summary>
        /// Installs the GUI representation of the given domain object into the canvas.
        /// </summary>
        [NotNull]               
        abstract protected IList<ICanvasObject> Install(T member);

        /// <summary>
        /// Creates an abstract representation of domain object of the type <code>T</code>.
        /// </summary>
        /// <param name="canvas">the canvas to install into.</param>
        protected CanvasObjectInstaller( CanvasControl canvas)
        {
            this.canvas = canvas;
        }

        /// <summary>
        /// Returns the canvas control this factory creates its graphics objects into.
        /// </summary>
        public CanvasControl Canvas
        {
            get { return canvas; }
        }

        /// <summary>
        /// Removes all given canvasObjects from the current canvas.
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="canvasObjects"></param>
        protected virtual void UnInstall(ICanvasObjectWrapper<T> descriptor,[NotNull] IList<ICanvasObject> canvasObjects)
        {
            // When the list is already an array, a plain index loop removes the objects without
            // creating an enumerator.
            ICanvasObject[] elements = canvasObjects as ICanvasObject[];
            if(elements == null)
            {
                foreach (ICanvasObject canvasObject in canvasObjects)
                {
                    canvasObject.Remove();
                }
            }
            else
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    elements[i].Remove();
                }
            }            
        }
        #region Item descriptor handling
        /// <summary>
        /// Returns the graphical representation of the given domain object.
        /// </summary>
        /// <param name="o">the domain object to be turned in its graphics representation.</param>
        /// <returns>a wrapper of the <see cref="ICanvasObject"/>s that represent the given object or null.</returns>
        public virtual ICanvasObjectWrapper<T> Add(T o){
            // Install must never return null, since Count is read from its result at once.
            IList<ICanvasObject> canvasObjects = Install(o);
            if(canvasObjects.Count > 0)
            {                
                // The objects are copied into an array the installer owns, so later changes to the
                // list returned by Install don't reach the descriptor.
                var canvasObjectsArr = new ICanvasObject[canvasObjects.Count];
                canvasObjects.CopyTo(canvasObjectsArr, 0);
                return new Descriptor2( this, o,canvasObjectsArr);               
            }
            // When an item yields no canvas objects, no descriptor is made and the caller gets
            // null.
            return null;
        }

        /// <summary>
        /// Removes the given item descriptor from the canvas.
        /// </summary>
        /// <param name="desc"></param>
        public virtual void RemoveDescriptor(ICanvasObjectWrapper<T> desc)
        {
            // This cast throws InvalidCastException for wrappers from any other source; a null
            // wrapper casts to null and then causes the ArgumentException.
            Descriptor2 itemDescriptor = (Descriptor2) desc;
            if(itemDescriptor != null && itemDescriptor.owner == this)
            {
                UnInstall(itemDescriptor, itemDescriptor.CanvasObjects);
                // Clearing the owner makes the descriptor unusable here afterwards, so removing it
                // twice throws instead of removing the objects again.
                itemDescriptor.owner = null;
            }
            else
            {
                throw new ArgumentException("desc");    
            }            
        }

        /// <summary>
        /// Updates the given item descriptors visualizations.
        /// </summary>
        /// <param name="desc"></param>
        /// <returns></returns>
        public virtual bool UpdateDescriptor(ICanvasObjectWrapper<T> desc)
        {
            Descriptor2 itemDescriptor = (Descriptor2) desc;
            if(itemDescriptor != null && itemDescriptor.owner == this)
            {
                // The old objects are removed before Install runs again, so the item never has two
                // sets of visuals on the canvas.
                UnInstall(itemDescriptor, itemDescriptor.CanvasObjects);          
                IList<ICanvasObject> canvasObjects = Install(itemDescriptor.Item);
                if(canvasObjects.Count == 0)
                {
                    // The descriptor stays owned with an empty array, so a later update can
                    // reinstall into it or it can still be removed.
                    itemDescriptor.canvasObjects = NO_OBJECT;
                    return false;
                }
                else
                {
                    if(canvasObjects.Count == itemDescriptor.canvasObjects.Length)
                    {
                        // When the count matches, the existing array is reused; for example 3 old
                        // objects and 3 new ones means no new allocation.
                        canvasObjects.CopyTo(itemDescriptor.canvasObjects, 0);
                    }
                    else
                    {
                        ICanvasObject[] canvasObjectsArr = new ICanvasObject[canvasObjects.Count];
                        canvasObjects.CopyTo(canvasObjectsArr, 0);
                        itemDescriptor.canvasObjects = canvasObjectsArr;
                    }                                
                    return true;
                }
            }
            else
            {
                throw new ArgumentException("desc");    
            }            
        }

        /// <summary>
        /// Checks if the given descriptor can be used for update/remove operations.
        /// </summary>
        /// <param name="desc"></param>
        /// <returns></returns>
        public bool OwnsDescriptor(ICanvasObjectWrapper<T> desc)
        {
            // Like the other descriptor methods, this throws for a wrapper of another type instead
            // of returning false.
            Descriptor2 itemDescriptor = (Descriptor2) desc;
            return itemDescriptor != null && itemDescriptor.owner == this;
        }

        /// <summary>
        /// One shared empty array, handed to every descriptor whose item currently has no canvas
        /// objects.
        /// </summary>
        private static readonly ICanvasObject[] NO_OBJECT = new ICanvasObject[0];

        /// <summary>
        /// The owner field marks which installer may update or remove this descriptor and is
        /// cleared on removal.
        /// </summary>
        private class Descriptor2 : ICanvasObjectWrapper<T>{
            internal CanvasObjectInstaller<T> owner;
            private readonly T item;
            internal ICanvasObject[] canvasObjects;

            public Descriptor2(CanvasObjectInstaller<T> owner, T item, ICanvasObject[] canvasObjects)
            {
                this.owner = owner;
                this.item = item;
                this.canvasObjects = canvasObjects;
            }

            public T Item
            {
                get { return item; }
            }
            public IList<ICanvasObject> CanvasObjects
            {
                get { return canvasObjects;}
            }
        }
        #endregion

    }
}
