using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// A port handle that can be dragged to change the port's location.
    /// </summary>
    /// <remarks>
    /// While dragging, the port is placed with an anchored parameter. When the drag is finished, it gets
    /// a parameter of its original location model. Port moves take part in snapping and are recorded for undo.
    /// </remarks>
    /// <example>
    /// The following code snippet shows how to create a handle for a specified port using
    /// this class:
    /// <code>
    /// public IHandle GetHandle(IInputModeContext inputModeContext, IPort port)
    /// {
    ///   return new PortDragHandler(port);
    /// }
    /// </code>
    /// </example>
    public class PortDragHandler : IHandle, IPoint
    {
        private readonly IPort _port;
        [CanBeNull]
        private IGraph graph;
        private IPortLocationModel locationModel;
        private IPortLocationModelParameter modelParameter;
        private zaldaNia.Canvas.Geometry.Point modelParameterPosition;
        private IPortLocationModelParameter newModelParameter;
        [CanBeNull]
        private IPortLocationHandler portLocationHandler;
        [CanBeNull]
        private PortMoveUndoRecorder undoRecorder;
        [CanBeNull]
        private SnapController snapController;
        // port location at the start of the drag, the base for snapped locations
        private PointD initialPortLocation;
        private HandleType type = HandleType.Move | HandleType.Variant3;
        private System.Windows.Input.Cursor cursor = System.Windows.Input.Cursors.Hand;

        /// <param name="port"> The port to create a handle for.
        /// </param>
        public PortDragHandler([NotNull] IPort port)
        {
            this._port = port;
        }

        /// <summary>
        /// Gets the location of the handle.
        /// </summary>
        public IPoint Location
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the port for which the handle was created.
        /// </summary>
        /// <value>The port.</value>
        [NotNull]
        protected IPort Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Initializes the drag of this handle.
        /// </summary>
        /// <remarks>
        /// Remembers the original location.
        /// </remarks>
        public virtual void InitializeDrag(IInputModeContext inputModeContext)
        {
            // The original model is kept so that HandleMove and DragFinished can build parameters
            // of the model the port had before the drag.
            this.locationModel = _port.LocationModelParameter.Model;
            this.graph = GetCurrentGraph(inputModeContext);
            // Kept so that CancelDrag can put the port back exactly as it was.
            this.modelParameter = _port.LocationModelParameter;
            // Starts equal to the original so that a drag finished without any move restores the
            // original parameter.
            this.newModelParameter = this.modelParameter;
            InitializeSnapping(inputModeContext);
            // Created before the anchored parameter is set, so the temporary switch to the anchored
            // model is recorded too and undo puts back the original parameter.
            this.undoRecorder = PortMoveUndoRecorder.Create(inputModeContext, _port, true);

            // Without a graph the port is never changed: HandleMove returns false and the handle
            // reports the port's own location.
            if (this.graph != null)
            {
                // This point object is handed to the anchored parameter below, and HandleMove
                // updates it in place; the port follows the drag without its parameter being
                // replaced on every move.
                this.modelParameterPosition = new zaldaNia.Canvas.Geometry.Point(0.0D, 0.0D);
                this.modelParameterPosition.Set(_port.Location);
                ReplacePortParameter(this.graph, _port,
                                     AnchoredPortLocationModel.Instance.CreateLocationParameter(this.modelParameterPosition));
            }
            else
            {
                this.modelParameterPosition = null;
            }
        }

        /// <summary>
        /// Returns the graph if it's possible to set the port's location.
        /// </summary>
        /// <param name="inputModeContext"> The input mode context to get the graph from the lookup.
        /// </param>
        /// <returns> The graph if it's possible to set the port's location, otherwise null.</returns>
        [CanBeNull]
        protected virtual IGraph GetCurrentGraph([NotNull] IInputModeContext inputModeContext)
        {
            return GraphExtensions.GetGraph(inputModeContext);
        }

        /// <summary>
        /// Dragging interface implementation.
        /// </summary>
        public virtual bool HandleMove(IInputModeContext inputModeContext,
                               PointD originalLocation,
                               PointD newLocation)
        {
            try
            {
                if (this.graph != null)
                {
                    // The parameter is built in the original model, so the position shown while
                    // dragging is where that model can place the port. This can differ from the
                    // mouse location.
                    this.newModelParameter = CreateDragParameter(_port, this.locationModel, newLocation);
                    // Moves the anchored position that the port currently uses; the graph itself
                    // is not touched until the drag is finished.
                    this.modelParameterPosition.Set(this.newModelParameter.Model.GetLocation(_port, this.newModelParameter));
                    return true;
                }
                return false;
            }
            finally
            {
                // Runs in finally so the recorder is updated on every move, even when there is no
                // graph or creating the parameter throws.
                if (undoRecorder != null)
                {
                    undoRecorder.Update();
                }
            }
        }

        /// <summary>
        /// Sets the port model parameter to the specified <code>newParameter</code>.
        /// </summary>
        /// <param name="graph">the graph</param>
        /// <param name="port">the port</param>
        /// <param name="newParameter">the new parameter</param>
        protected virtual void ReplacePortParameter(
            [NotNull] IGraph graph,
            [NotNull] IPort port,
            [NotNull] IPortLocationModelParameter newParameter)
        {
            graph.SetPortLocationParameter(port, newParameter);
        }

        /// <summary>
        /// Creates a model parameter for the port at the new location with the help
        /// of the port's original location model.
        /// </summary>
        /// <param name="port">the port</param>
        /// <param name="model">the model</param>
        /// <param name="newLocation">the new location</param>
        /// <returns>a port location model parameter</returns>
        [NotNull]
        protected virtual IPortLocationModelParameter CreateDragParameter(
            [NotNull] IPort port,
            [NotNull] IPortLocationModel model,
            PointD newLocation)
        {
            return model.CreateParameter(port.Owner, newLocation);
        }

        /// <summary>
        /// Cancels the dragging process.
        /// </summary>
        /// <param name="inputModeContext">the related input mode context</param>
        /// <param name="originalLocation"> the original location.
        /// </param>
        public virtual void CancelDrag(IInputModeContext inputModeContext,
                               PointD originalLocation)
        {
            // Replacing the anchored parameter with the saved one undoes every move of this drag.
            if (this.graph != null)
            {
                // restore old parameter
                ReplacePortParameter(this.graph, _port, this.modelParameter);
            }
            CleanUpSnapping();
            if (undoRecorder != null)
            {
                undoRecorder.Cancel();
                undoRecorder = null;
            }
            // Clearing the state lets IPoint.X and Y fall back to the port's own location once no
            // drag is running.
            this.modelParameter = this.newModelParameter = null;
            this.modelParameterPosition = null;
            this.graph = null;
            this.locationModel = null;
        }

        /// <summary>
        /// Drag finished.
        /// </summary>
        /// <param name="inputModeContext">the related input mode context</param>
        /// <param name="originalLocation"> the original location.
        /// </param>
        /// <param name="newLocation"> the new location.
        /// </param>
        public virtual void DragFinished(IInputModeContext inputModeContext,
                                 PointD originalLocation,
                                 PointD newLocation)
        {
            if (this.graph != null)
            {
                // Swaps the temporary anchored parameter for one in the original model. This
                // happens before the commit so the recorder sees the final state.
                ReplacePortParameter(this.graph, _port, this.newModelParameter);
            }
            CleanUpSnapping();
            if (undoRecorder != null)
            {
                undoRecorder.Commit();
                undoRecorder = null;
            }
            // Keeps the snapping base in line with where the port ended, for the time until the
            // next drag resets it.
            this.initialPortLocation = _port.Location.ToPointD();

            this.modelParameterPosition = null;
            this.modelParameter = this.newModelParameter = null;
            this.graph = null;
            this.locationModel = null;
        }

        /// <summary>
        /// Gets/sets the type of this handle.
        /// </summary>
        public HandleType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Gets/sets the cursor shape of this handle.
        /// </summary>
        public System.Windows.Input.Cursor Cursor
        {
            get
            {
                return cursor;
            }
            set
            {
                cursor = value;
            }
        }

        double IPoint.X
        {
            // During a drag this is the anchored position; otherwise it is the port's current
            // location.
            get { return (modelParameterPosition ?? _port.Location).X; }
        }

        double IPoint.Y
        {
            get { return (modelParameterPosition ?? _port.Location).Y; }
        }

        private void InitializeSnapping(IInputModeContext inputModeContext)
        {
            snapController = null;
            // Taken before anything is replaced, so snapped locations are offsets from where the
            // drag started.
            initialPortLocation = _port.Location.ToPointD();
            SnapController controller = inputModeContext.Get<SnapContext>() as SnapController;
            // Ports are registered only while the controller is still initializing; a controller
            // that is already running gets no port move and no listener.
            if (controller != null && controller.IsInitializing)
            {
                PortMovementModes movementMode = GetPortMovementMode(_port);
                controller.AddPortMove(new PortMove(_port, movementMode));
                portLocationHandler = _port.Get<IPortLocationHandler>();
                // The listener is added only when there is a location handler, so CleanUpSnapping
                // unsubscribes exactly when a subscription was made.
                if (portLocationHandler != null)
                {
                    snapController = controller;
                    controller.SnapSearching += OnEventSourceChanged;
                }
            }
        }

        /// <summary>
        /// Determines how the port moves when it takes part in snapping.
        /// </summary>
        /// <param name="port">the port</param>
        /// <returns>a linear move for node scaled ports, otherwise a non-linear move</returns>
        protected virtual PortMovementModes GetPortMovementMode([NotNull] IPort port)
        {
            // Only an exact match with this model type counts; a subclass of it gets a non-linear
            // move.
            if (_port.LocationModelParameter.Model.GetType() == typeof(NodeScaledPortLocationModel))
            {
                return PortMovementModes.LinearMove;
            }
            return PortMovementModes.NonLinearMove;
        }

        private void CleanUpSnapping()
        {
            if (snapController != null)
            {
                snapController.SnapSearching -= OnEventSourceChanged;
                portLocationHandler = null;
                snapController = null;
            }
        }

        /// <summary>
        /// Lets the port's location handler take part in the snap search.
        /// </summary>
        /// <param name="source">the snap controller</param>
        /// <param name="args">the event arguments</param>
        protected virtual void OnEventSourceChanged(object source, [NotNull] SnapSearchEventArgs args)
        {
            if (portLocationHandler != null)
            {
                // The candidate location is the starting location plus the snap delta. For
                // example, a start of (10, 20) and a delta of (5, -3) gives (15, 17).
                portLocationHandler.HandlePortLocation((SnapController)source, args, initialPortLocation + args.Delta, _port);
            }
        }
    }
}
