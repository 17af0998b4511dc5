using System;
using System.Collections.Generic;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Graph;
using zxGs.VG8S;
namespace zxGs
{
    /// <summary>
    /// Base class for graph viewer decorators that install/deinstall canvas objects for
    /// items in a graph.
    /// </summary>
    /// <typeparam name="TItem">
    /// The type of the item this manager can install canvas objects for.
    /// </typeparam>
    /// <remarks>
    /// Handles the life-cycle of the canvas objects of its items.
    /// </remarks>
    public abstract class ygvh<TItem>
    {
        /// <summary>
        /// Gets or sets the canvas this item manager decorates.
        /// </summary>
        [zxGs.CanBeNull]
        public zaldaNia.Controls.CanvasControl? Canvas { get; protected set; }

        /// <summary>
        /// Install the decoration on the given canvas.
        /// </summary>
        public virtual void X0OW([zxGs.Fxfb] zaldaNia.Controls.CanvasControl canvas)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException(nameof(canvas));
            }

            // Install is the only place that sets Canvas to a value; v0AT throws while it is null.
            Canvas = canvas;
        }

        /// <summary>
        /// Remove the decoration.
        /// </summary>
        public virtual void H0OP([zxGs.Fxfb] zaldaNia.Controls.CanvasControl canvas)
        {
            Canvas = null;
        }

        /// <summary>
        /// Gets or sets whether this item manager is enabled, i.e. installs canvas
        /// objects for its items.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Setting the same value again does nothing, so y0qz and O0qu only run when the
                // state actually changes.
                if (_enabled != value)
                {
                    _enabled = value;
                    if (_enabled)
                    {
                        y0qz();
                    }
                    else
                    {
                        O0qu();
                    }
                }
            }
        }

        /// <summary>
        /// Add an item.
        /// </summary>
        /// <returns>
        /// The canvas object representing the installed decoration.
        /// </returns>
        /// <seealso cref="zxGs.ygvh{TItem}.v0AT(TItem)"/>
        [zxGs.CanBeNull]
        protected virtual DV0m? J01f([zxGs.Fxfb] TItem item)
        {
            // An item that is already stored is returned as it is, even when its value is null,
            // and the canvas is not invalidated again.
            if (!_canvasObjects.TryGetValue(item, out DV0m? ret))
            {
                // When disabled, nothing is stored, so a later call with the same item tries
                // again.
                if (Enabled)
                {
                    ret = v0AT(item);
                    // A null result is stored as well, so an item with no installer or group is
                    // not looked up a second time.
                    _canvasObjects[item] = ret;
                }
                zaldaNia.Controls.CanvasControl? canvas = Canvas;
                if (canvas is not null)
                {
                    canvas.rxNS();
                }
            }
            return ret;
        }

        /// <summary>
        /// Remove an item.
        /// </summary>
        /// <seealso cref="G0Ap(DV0m)"/>
        protected virtual void r01d([zxGs.Fxfb] TItem item)
        {
            // A stored null means nothing was drawn for the item, so there is nothing to remove
            // from the canvas.
            if (_canvasObjects.TryGetValue(item, out DV0m? canvasObject) && canvasObject != null)
            {
                G0Ap(canvasObject);
            }
            // Removed even when no canvas object exists, so a later J01f for the item builds it
            // again.
            _canvasObjects.Remove(item);
            zaldaNia.Controls.CanvasControl? canvas = Canvas;
            if (canvas is not null)
            {
                canvas.rxNS();
            }
        }

        /// <summary>
        /// Create a decoration for an item.
        /// </summary>
        /// <param name="item">The item to create a decoration for.</param>
        /// <returns>
        /// The canvas object representing the installed decoration.
        /// </returns>
        /// <remarks>
        /// Uses the installer and the canvas object group returned for the item.
        /// </remarks>
        /// <seealso cref="zxGs.ygvh{TItem}.J01f(TItem)"/>
        /// <seealso cref="zxGs.ygvh{TItem}.GetCanvasObjectGroup(TItem)"/>
        /// <seealso cref="zxGs.ygvh{TItem}.GetInstaller(TItem)"/>
        [zxGs.CanBeNull]
        protected virtual DV0m? v0AT([zxGs.Fxfb] TItem item)
        {
            WVBZ? iNstaller = GetInstaller(item);
            if (iNstaller is null)
            {
                // A null installer or group means the item is not drawn; this is a normal result,
                // not an error.
                return null;
            }
            uVeZ? objectGroup = GetCanvasObjectGroup(item);
            if (objectGroup is null)
            {
                return null;
            }
            // Checked only after installer and group, so an item that would not be drawn returns
            // null even before the manager is installed.
            if (Canvas is null)
            {
                throw new InvalidOperationException("Items may not be installed before this manager was installed.");
            }
            return iNstaller.AddCanvasObject(Canvas.CanvasContext, objectGroup, item);
        }

        /// <summary>
        /// Removes the canvas object.
        /// </summary>
        /// <seealso cref="zxGs.ygvh{TItem}.r01d(TItem)"/>
        protected virtual void G0Ap([zxGs.Fxfb] DV0m canvasObject)
        {
            canvasObject.Remove();
        }

        /// <summary>
        /// Gets the installer to create the canvas object for an item.
        /// </summary>
        /// <seealso cref="zxGs.ygvh{TItem}.v0AT(TItem)"/>
        [zxGs.CanBeNull]
        protected abstract WVBZ? GetInstaller([zxGs.Fxfb] TItem item);

        /// <summary>
        /// Gets a canvas object group used for decorating an item.
        /// </summary>
        [zxGs.CanBeNull]
        protected abstract uVeZ? GetCanvasObjectGroup([zxGs.Fxfb] TItem item);

        #region Implementation

        protected abstract void y0qz();

        protected abstract void O0qu();

        readonly Dictionary<TItem, DV0m?> _canvasObjects = new Dictionary<TItem, DV0m?>();
        /// <summary>
        /// Managers start enabled, so items are drawn without setting Enabled first.
        /// </summary>
        private bool _enabled = true;
        #endregion
    }
}
