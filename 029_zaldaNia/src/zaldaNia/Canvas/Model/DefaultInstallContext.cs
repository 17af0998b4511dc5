using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// A context for the installation of canvas objects.
    /// </summary>
    public class DefaultInstallContext : ICanvasInstallContext
    {
        private LookupHandler lookupHandler;
        private CanvasControl canvas;
        private ICanvasObjectGroup group;
        private IList<ICanvasObject> installedObjects;

        /// <summary>
        /// Creates a new instance thats initially is empty with respect to lookup and canvas objects.
        /// </summary>
        /// <param name="canvas">the canvas to install into.</param>
        public DefaultInstallContext([NotNull] CanvasControl canvas) : this(canvas, new List<ICanvasObject>())
        {

        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="canvas">the canvas to install into.</param>
        /// <param name="installedObjects">the list that collects the installed canvas objects.</param>
        public DefaultInstallContext([NotNull] CanvasControl canvas, IList<ICanvasObject> installedObjects)
        {
            this.canvas = canvas;
            // New contexts install into the canvas root group until CanvasObjectGroup is set to
            // another group.
            group = canvas.Root;
            // A null list is swapped for a new one, so RegisterCanvasObject and Reset can always
            // use installedObjects.
            this.installedObjects = installedObjects ?? new List<ICanvasObject>();
        }

        /// <summary>
        /// Looks up the given type returning the matching instance.
        /// </summary>
        /// <param name="type">the type of the instance to look for.</param>
        /// <returns>the requested instance or null.</returns>
        public virtual object Lookup(Type type)
        {
            // The handler is called with a null first argument; with no handler set every lookup
            // returns null.
            return lookupHandler == null ? null : lookupHandler(null, type);
        }

        /// <summary>
        /// Returns the canvas to work on.
        /// </summary>
        [NotNull]
        public CanvasControl Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }

        /// <summary>
        /// Returns the canvas group this context provides its installed objects to.
        /// </summary>
        public ICanvasObjectGroup CanvasObjectGroup
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Adds the given canvas object to this context.
        /// </summary>
        /// <param name="canvasObject">the object to be added.</param>
        public virtual void RegisterCanvasObject(ICanvasObject canvasObject)
        {
            // This only records the object; installing it on the canvas is the caller's job.
            installedObjects.Add(canvasObject);
        }

        /// <summary>
        /// Returns the installed lookup handler.
        /// </summary>
        [CanBeNull]
        public LookupHandler LookupHandler
        {
            get { return lookupHandler; }
            set { lookupHandler = value; }
        }

        /// <summary>
        /// Returns the the installed objects.
        /// </summary>
        [NotNull]
        public IList<ICanvasObject> InstalledObjects
        {
            get { return installedObjects; }
            set { installedObjects = value; }
        }

        /// <summary>
        /// Resets the internal state of this context.
        /// </summary>
        public virtual void Reset()
        {
            // Only the record is cleared; the canvas objects themselves stay on the canvas.
            installedObjects.Clear();
        }
    }
}
