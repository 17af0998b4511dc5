using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Specifies user input gestures for the basic user interactions with the diagram. 
    /// </summary>
    public class SelectionInputMode : CompositeInputMode
    {
        private int ClickModePriority_ = 10;
        private int TapModePriority_ = 20;
        private int MarqueeSelectionModePriority_ = 50;
        private int MoveModePriority_ = 40;
        private int ContextMenuModePriority_ = 60;
        private int WaitModePriority_ = -1;
        private int MoveViewportModePriority_ = 39;
        private int MouseHoverModePriority_ = 100;



        /// <summary>
        /// Tell listeners when a multi selection operation started.
        /// </summary>
        public event EventHandler<EventArgs> MultiSelectionStarted;
        /// <summary>
        /// Tell listeners when a multi selection operation finished.
        /// </summary>
        public event EventHandler<EventArgs> MultiSelectionFinished;



        protected override void Initialize()
        {
            base.Initialize();

            // The getters below create modes lazily, so each check only skips a mode that was
            // explicitly set to null. The default HandleModePriority of 0 is the lowest of the
            // defaults apart from the wait mode's -1.
            if (HandleInputMode != null) Add2(HandleInputMode, HandleModePriority); //handles have to be the first input mode since it can overlap other selected items
            if (ClickMode != null) Add2(ClickMode, ClickModePriority);
            if (TapMode != null) Add2(TapMode, TapModePriority);
            if (MarqueeSelectionInputMode != null) Add2(MarqueeSelectionInputMode, MarqueeSelectionModePriority);
            if (MoveMode != null) Add2(MoveMode, MoveModePriority);
            if (KeyboardMode != null) Add2(KeyboardMode, KeyboardModePriority);
            if (MouseHoverInputMode != null) Add2(MouseHoverInputMode, MouseHoverModePriority);
            // At -1, the wait mode has the lowest default priority of all.
            if (WaitMode != null) Add2(WaitMode, WaitModePriority);
            // The default 39 puts viewport panning just below the move mode's 40.
            if (MoveViewportInputMode != null) Add2(MoveViewportInputMode, MoveViewportModePriority);
            if (ContextMenuMode != null) Add2(ContextMenuMode, ContextMenuModePriority);
        }

        /// <summary>
        /// Returns the priority for the contained mode in context menu operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(60)]
        public int ContextMenuModePriority { get { return ContextMenuModePriority_; } set { ContextMenuModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in tooltip operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        public int MouseHoverModePriority { get { return MouseHoverModePriority_; } set { MouseHoverModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in move operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(40)]
        public int MoveModePriority { get { return MoveModePriority_; } set { MoveModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in "wait" operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        public int WaitModePriority { get { return WaitModePriority_; } set { WaitModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in background marquee selection operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(50)]
        public int MarqueeSelectionModePriority { get { return MarqueeSelectionModePriority_; } set { MarqueeSelectionModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in click operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(10)]
        public int ClickModePriority { get { return ClickModePriority_; } set { ClickModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in tap operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(20)]
        public int TapModePriority { get { return TapModePriority_; } set { TapModePriority_ = value; } }

        /// <summary>
        /// Returns the priority for the contained mode in handle operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public int HandleModePriority { get; set; }

        /// <summary>
        /// Returns the priority for the contained mode in move canvas operations.
        /// </summary>
        [System.ComponentModel.DefaultValue(39)]
        public int MoveViewportModePriority { get { return MoveViewportModePriority_; } set { MoveViewportModePriority_ = value; } }

        /// <summary>
        /// Gets the <see cref="MouseHoverInputMode"/> of this instance.
        /// </summary>
        public MouseHoverInputMode MouseHoverInputMode
        {
            get
            {
                // Creation goes through the change callback with null as the old value, so the
                // QueryToolTip listener is wired on first access. The assignment is evaluated as
                // the second argument, so the old value is read before the field changes.
                if (MouseHoverInputMode_ == null) { OnMouseHoverModeChanged(null, MouseHoverInputMode_ = CreateMouseHoverMode()); }
                return MouseHoverInputMode_;
            }
            set
            {
                if (MouseHoverInputMode_ != value)
                {
                    // Modes can only be replaced while uninstalled. Assigning the same instance is
                    // a no-op and never throws, even when installed.
                    if (!Installed) { OnMouseHoverModeChanged(MouseHoverInputMode_, MouseHoverInputMode_ = value); }
                    else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
                }
            }
        }

        /// <summary>
        /// Called when the MouseHoverInputMode changed.
        /// </summary>
        /// <param name="oldMouseHoverInputMode">The old MouseHoverInputMode. May be null.</param>
        /// <param name="newMouseHoverInputMode">The new MouseHoverInputMode. May be null.</param>
        /// <remarks>
        ///  Registers/Unregisters listeners to/from the MouseHoverInputMode's QueryToolTip event.
        /// </remarks>
        protected virtual void OnMouseHoverModeChanged(MouseHoverInputMode oldMouseHoverInputMode,
            MouseHoverInputMode newMouseHoverInputMode)
        {
            if(oldMouseHoverInputMode != null) oldMouseHoverInputMode.QueryToolTip -= OnQueryToolTip;
            if(newMouseHoverInputMode != null) newMouseHoverInputMode.QueryToolTip += OnQueryToolTip;
        }

        /// <summary>
        /// Called when a tooltip should be determined.
        /// </summary>
        protected virtual void OnQueryToolTip(object src, ToolTipQueryEventArgs args)
        {
        }

        /// <summary>
        /// Creates the actual <see cref="MouseHoverInputMode"/> for the <see cref="MouseHoverInputMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual MouseHoverInputMode CreateMouseHoverMode()
        {
            return new MouseHoverInputMode();
        }

    
    /// <summary>
    /// Gets the <see cref="HandleInputMode"/> of this instance.
    /// </summary>
    public HandleInputMode HandleInputMode
    {
        get
        {
            // On first access, the new handle mode gets the selected items' handles through the
            // change callback.
            if (HandleInputMode_ == null) { OnHandleModeChanged(null, HandleInputMode_ = CreateHandleMode());}
            return HandleInputMode_;
        }
        set
        {
            if (HandleInputMode_ != value)
            {
                if (!Installed) { OnHandleModeChanged(HandleInputMode_, HandleInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

        /// <summary>
        /// Called when the HandleInputMode changed.
        /// </summary>
    /// <param name="oldHandleInputMode">The old HandleInputMode. May be null.</param>
    /// <param name="newHandleInputMode">The new HandleInputMode. May be null.</param>
    /// <remarks>
    ///  Resets the handles of the old mode and assigns the handles of the selected items to the new mode.
    /// </remarks>
    protected virtual void OnHandleModeChanged(HandleInputMode oldHandleInputMode,
            HandleInputMode newHandleInputMode)
        {
            if (oldHandleInputMode != null)
            {
                // The old mode's handles are cleared so it no longer shows the selection's handles
                // after it has been replaced.
                oldHandleInputMode.Handles = null;
            }
            if (newHandleInputMode != null)
            {
                // Reading InputModeController here creates the selection manager if it does not
                // exist yet.
                newHandleInputMode.Handles = InputModeController.SelectedItemsHandles;
            }
        }

        /// <summary>
        /// Creates the actual <see cref="HandleInputMode"/> for the <see cref="HandleInputMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual HandleInputMode CreateHandleMode()
        {
            return new HandleInputMode
            {
                CanvasGroupProvider = CreateGroupProvider<IInputMode>(),
                SnapContext = SnapContext
            };
        }

    /// <summary>
    /// Gets the click mode of this instance.
    /// </summary>
    public ClickRecognizer ClickMode
    {
        get
        {
            if (clickInputMode_ == null) { OnClickModeChanged(null, clickInputMode_ = CreateClickMode()); }
            return clickInputMode_;
        }
        set
        {
            if (clickInputMode_ != value)
            {
                if (!Installed) { OnClickModeChanged(clickInputMode_, clickInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

    /// <summary>
    /// Called when the click mode changed.
    /// </summary>
    /// <param name="oldClickInputMode">The old click mode. May be null.</param>
    /// <param name="newClickInputMode">The new click mode. May be null.</param>
    /// <remarks>
    ///  Registers/Unregisters listeners to/from the click mode's events.
    /// </remarks>
    protected virtual void OnClickModeChanged(ClickRecognizer oldClickInputMode,
            ClickRecognizer newClickInputMode)
        {
            if (oldClickInputMode != null)
            {
                oldClickInputMode.Clicked -= OnClicked;
                oldClickInputMode.DoubleClicked -= OnDoubleClicked;
            }
            if(newClickInputMode != null)
            {
                newClickInputMode.Clicked += OnClicked;
                newClickInputMode.DoubleClicked += OnDoubleClicked;
            }
        }

        /// <summary>
        /// Creates the actual click mode for the <see cref="ClickMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual ClickRecognizer CreateClickMode()
        {
            return new ClickRecognizer();
        }

    /// <summary>
    /// Gets the tap mode of this instance.
    /// </summary>
    public TapRecognizer TapMode
    {
        get
        {
            if (TapInputMode_ == null) { OnTapModeChanged(null, TapInputMode_ = CreateTapMode()); }
            return TapInputMode_;
        }
        set
        {
            if (TapInputMode_ != value)
            {
                if (!Installed) { OnTapModeChanged(TapInputMode_, TapInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

        /// <summary>
        /// Called when the tap mode changed.
    /// </summary>
    /// <param name="oldTapInputMode">The old tap mode. May be null.</param>
    /// <param name="newTapInputMode">The new tap mode. May be null.</param>
    /// <remarks>
    ///  Registers/Unregisters listeners to/from the tap mode's events.
    /// </remarks>
    protected virtual void OnTapModeChanged(TapRecognizer oldTapInputMode,
            TapRecognizer newTapInputMode)
        {
            if (oldTapInputMode != null)
            {
                oldTapInputMode.Tapped -= OnTapped;
                oldTapInputMode.DoubleTapped -= OnDoubleTapped;
            }
            if(newTapInputMode != null)
            {
                newTapInputMode.Tapped += OnTapped;
                newTapInputMode.DoubleTapped += OnDoubleTapped;
            }
        }

        /// <summary>
        /// Creates the actual tap mode for the <see cref="TapMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual TapRecognizer CreateTapMode()
        {
            return new TapRecognizer();
        }

    
    /// <summary>
    /// Gets the <see cref="MoveInputMode"/> of this instance.
    /// </summary>
    public MoveInputMode MoveMode
    {
        get
        {
            if (MoveInputMode_ == null) { OnMoveModeChanged(null, MoveInputMode_ = CreateMoveMode()); }
            return MoveInputMode_;
        }
        set
        {
            // This follows the same rule as the other setters. It throws only when installed and
            // the value differs, and assigning the current instance is a no-op.
            if (!Installed && MoveInputMode_ != value)
            {
                OnMoveModeChanged(MoveInputMode_, MoveInputMode_ = value);
            }
            else
            {
                if(MoveInputMode_ != value)
                    throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
            }
        }
    }

        /// <summary>
        /// Called when the <see cref="MoveMode"/> changed.
    /// </summary>
    /// <param name="oldMoveInputMode">The old <see cref="MoveInputMode"/>. May be null.</param>
    /// <param name="newMoveInputMode">The new <see cref="MoveInputMode"/>. May be null.</param>
    /// <remarks>
    ///  Registers/Unregisters listeners to/from the move mode's DragFinished event and assigns its position handler and hit tester.
    /// </remarks>
    protected virtual void OnMoveModeChanged(MoveInputMode oldMoveInputMode,
            MoveInputMode newMoveInputMode)
        {
            if (oldMoveInputMode != null)
            {
                oldMoveInputMode.DragFinished -= OnMoveDragFinished;
                oldMoveInputMode.PositionHandler = null;
                oldMoveInputMode.HitTester = null;
            }
            if(newMoveInputMode != null)
            {
                newMoveInputMode.DragFinished += OnMoveDragFinished;
                // The default move mode drags the selection through the controller. A replaced
                // mode is disconnected so it no longer drives the selection.
                newMoveInputMode.PositionHandler = InputModeController.SelectedItemsPositionHandler;
                newMoveInputMode.HitTester = InputModeController.SelectedMovableItemsHitTestable;
            }
        }

        /// <summary>
        /// Called when a move was finished.
        /// </summary>
        protected virtual void OnMoveDragFinished(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates the actual <see cref="MoveInputMode"/> for the <see cref="MoveMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual MoveInputMode CreateMoveMode()
        {
            var moveInputMode = new MoveInputMode();
            moveInputMode.SnapContext = SnapContext;
            // Hover feedback also triggers for any plain mouse event without modifier keys, in
            // addition to the mode's own recognizer. The original recognizer is captured before
            // the property is replaced.
            moveInputMode.HoverRecognizer = RecognizerFactory.AnyOf(new IEventFilter[]
            {
                moveInputMode.HoverRecognizer,
                RecognizerFactory.Create(CreateMouseEditRecognizer)
            });
            return moveInputMode;
        }

        /// <summary>
        /// Creates a move mode that only starts dragging if the given modifier recognizer also accepts the event.
        /// </summary>
        public virtual MoveInputMode CreateModifiedMoveMode(IEventFilter modifierRecognizer)
        {
            var inputMode = new MoveInputMode();
            inputMode.PositionHandler = new DragPositionHandler();
            inputMode.HitTester = new SelectionHitTester(inputMode);

            // With a null modifier recognizer, the mode keeps its default press behaviour.
            if (modifierRecognizer != null)
            {
                // The previous pressed recognizer is kept in a local. Otherwise the new predicate
                // would read the replaced property and call itself.
                IEventFilter pressedRecognizer = inputMode.PressedRecognizer;
                EventFilterPredicate recognizer = (sender, args) =>
                                                            pressedRecognizer.Filter(sender, args) &&
                                                            modifierRecognizer.Filter(sender, args);
                inputMode.PressedRecognizer = RecognizerFactory.Create(recognizer);
            }
            return inputMode;
        }

    /// <summary>
    /// Gets the <see cref="MarqueeSelectionInputMode"/> of this instance.
    /// </summary>
    public MarqueeSelectionInputMode MarqueeSelectionInputMode
    {
        get
        {
            if (MarqueeSelectionInputMode_ == null) { OnMarqueeSelectionModeChanged(null, MarqueeSelectionInputMode_ = CreateMarqueeSelectionMode()); }
            return MarqueeSelectionInputMode_;
        }
        set
        {
            if (MarqueeSelectionInputMode_ != value)
            {
                if (!Installed) { OnMarqueeSelectionModeChanged(MarqueeSelectionInputMode_, MarqueeSelectionInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

        /// <summary>
        /// Called when the <see cref="MarqueeSelectionInputMode"/> changed.
    /// </summary>
    /// <param name="oldMarqueeSelectionInputMode">The old <see cref="MarqueeSelectionInputMode"/>. May be null.</param>
    /// <param name="newMarqueeSelectionInputMode">The new <see cref="MarqueeSelectionInputMode"/>. May be null.</param>
    /// <remarks>
    ///  Registers/Unregisters listeners to/from the <see cref="MarqueeSelectionInputMode"/>'s events.
    /// </remarks>
    protected virtual void OnMarqueeSelectionModeChanged(MarqueeSelectionInputMode oldMarqueeSelectionInputMode,
            MarqueeSelectionInputMode newMarqueeSelectionInputMode)
        {
            if (oldMarqueeSelectionInputMode != null) oldMarqueeSelectionInputMode.MarqueeSelected -= OnMarqueeSelected;
            if (newMarqueeSelectionInputMode != null) newMarqueeSelectionInputMode.MarqueeSelected += OnMarqueeSelected;
        }

        /// <summary>
        /// Creates the actual <see cref="MarqueeSelectionInputMode"/> for the <see cref="MarqueeSelectionInputMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual MarqueeSelectionInputMode CreateMarqueeSelectionMode()
        {
            return new MarqueeSelectionInputMode(){CanvasGroupProvider = CreateGroupProvider<IInputMode>()};
        }

        private IObservableCollection<IModelItem> collectionModel_;

    /// <summary>
    /// Creates a new instance of this mode.
    /// </summary>
    /// <param name="collectionModel">
    /// The model that contains all items that should be available for selection.
    /// </param>
    /// <param name="selectionModel">
    /// The model this instance will use to process selection events.
    /// The model contains the actual selection.
    /// </param>
    public SelectionInputMode(IObservableCollection<IModelItem> collectionModel, ISelectionModel<IModelItem> selectionModel)
        {
            // Both models are required at construction. The property setters below still accept
            // null later.
            if (selectionModel == null) throw new ArgumentException("selectionModel cannot be null!", "selectionModel");
            if (collectionModel == null) throw new ArgumentException("collectionModel cannot be null!", "collectionModel");
            collectionModel_ = collectionModel;
            SelectionModel_ = selectionModel;
        }

        /// <summary>
        /// Gets or sets the collection model for this <see cref="SelectionInputMode"/>.
        /// </summary>
        public IObservableCollection<IModelItem> CollectionModel
        {
            get { return collectionModel_; }
            set
            {
                if (collectionModel_ != value)
                {
                    OnCollectionModelChanged(collectionModel_, collectionModel_ = value);
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="CollectionModel"/> changed.
        /// </summary>
        /// <param name="oldValue">The old value. May be null.</param>
        /// <param name="newValue">The new value. May be null.</param>
        protected virtual void OnCollectionModelChanged(IObservableCollection<IModelItem> oldValue, IObservableCollection<IModelItem> newValue)
        {
            // If the controller does not exist yet, nothing is forwarded, because
            // CreateInputModeController reads the current model when it builds it.
            if (handleTester_ != null) handleTester_.CollectionModel = newValue;
        }

        /// <summary>
        /// Gets the <see cref="ContextMenuInputMode"/> of this instance.
        /// </summary>
        public ContextMenuInputMode ContextMenuMode
        {
            get
            {
                if (ContextMenuInputMode_ == null) { OnContextMenuModeChanged(null, ContextMenuInputMode_ = CreateContextMenuMode()); }
                return ContextMenuInputMode_;
            }
            set
            {
                if (ContextMenuInputMode_ != value)
                {
                    if (!Installed) { OnContextMenuModeChanged(ContextMenuInputMode_, ContextMenuInputMode_ = value); }
                    else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="InputModeController"/> of this instance.
        /// </summary>
        protected SelectionManager<IModelItem> InputModeController
        {
            get
            {
                if (handleTester_ == null)
                {
                    handleTester_ = CreateInputModeController();
                }
                return handleTester_;
            }
        }

        /// <summary>
        /// Called when the <see cref="ContextMenuMode"/> changed.
        /// </summary>
        /// <param name="oldContextMenuInputMode">The old <see cref="ContextMenuInputMode"/>. May be null.</param>
        /// <param name="newContextMenuInputMode">The new <see cref="ContextMenuInputMode"/>. May be null.</param>
        /// <remarks>
        ///  Registers/Unregisters listeners to/from the <see cref="ContextMenuInputMode"/>'s events.
        /// </remarks>
        protected virtual void OnContextMenuModeChanged(ContextMenuInputMode oldContextMenuInputMode,
                ContextMenuInputMode newContextMenuInputMode)
        {
            if (oldContextMenuInputMode != null)
            {
                oldContextMenuInputMode.PopulateContextMenu -= OnPopulateContextMenu;
            }
            if(newContextMenuInputMode != null)
            {
                newContextMenuInputMode.PopulateContextMenu += OnPopulateContextMenu;
            }
        }

        /// <summary>
        /// Creates the actual <see cref="ContextMenuInputMode"/> for the <see cref="ContextMenuMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual ContextMenuInputMode CreateContextMenuMode()
        {
            return new ContextMenuInputMode();
        }

        /// <summary>
        /// Creates the actual <see cref="SelectionManager{T}"/> instance.
        /// </summary>
        protected virtual SelectionManager<IModelItem> CreateInputModeController()
        {
            // The predicates are bound to the virtual CanUseHandles and CanMove methods, so
            // overrides apply without replacing the controller.
            return new SelectionManager<IModelItem>(collectionModel_, InputModeContext)
            {
                SelectionModel = SelectionModel,
                UseHandlesPredicate = CanUseHandles,
                AllowMovingPredicate = CanMove
            };
        }

        /// <summary>
        /// Determines whether the handles of the given item may be used.
        /// </summary>
        protected virtual bool CanUseHandles(IModelItem item)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the given item may be moved.
        /// </summary>
        protected virtual bool CanMove(IModelItem item)
        {
            return true;
        }

    /// <summary>
    /// Gets the <see cref="MoveViewportInputMode"/> of this instance.
    /// </summary>
    public MoveViewportInputMode MoveViewportInputMode
    {
        get
        {
            if (MoveViewportInputMode_ == null) { OnMoveViewportModeChanged(null, MoveViewportInputMode_ = CreateMoveViewportMode()); }
            return MoveViewportInputMode_;
        }
        set
        {
            if (MoveViewportInputMode_ != value)
            {
                if (!Installed) { OnMoveViewportModeChanged(MoveViewportInputMode_, MoveViewportInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

        /// <summary>
        /// Called when the <see cref="MoveViewportInputMode"/> changed.
    /// </summary>
    /// <param name="oldMoveViewportInputMode">The old <see cref="MoveViewportInputMode"/>. May be null.</param>
    /// <param name="newMoveViewportInputMode">The new <see cref="MoveViewportInputMode"/>. May be null.</param>
    protected virtual void OnMoveViewportModeChanged(MoveViewportInputMode oldMoveViewportInputMode,
            MoveViewportInputMode newMoveViewportInputMode)
        {
        }

        /// <summary>
        /// Creates the actual <see cref="MoveViewportInputMode"/> for the <see cref="MoveViewportInputMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual MoveViewportInputMode CreateMoveViewportMode()
        {
            var moveViewportInputMode = new MoveViewportInputMode();
            // Panning starts on a left press with Control held. Keyboard.Modifiers is read at
            // event time, not taken from the event args.
            moveViewportInputMode.PressedRecognizer = RecognizerFactory.Create(CreateIsNoItemPressed);
            // A long touch press cancels the start of a touch pan.
            moveViewportInputMode.CancelTouchStartRecognizer = TouchRecognizers.TouchLongPressedPrimary;
            return moveViewportInputMode;
        }

    /// <summary>
    /// Gets the <see cref="WaitInputMode"/> of this instance.
    /// </summary>
    public WaitInputMode WaitMode
    {
        get
        {
            if (waitInputMode_ == null) { OnWaitModeChanged(null, waitInputMode_ = CreateWaitMode()); }
            return waitInputMode_;
        }
        set
        {
            if (waitInputMode_ != value)
            {
                if (!Installed) { OnWaitModeChanged(waitInputMode_, waitInputMode_ = value); }
                else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
            }
        }
    }

        /// <summary>
        /// Called when the <see cref="WaitMode"/> changed.
    /// </summary>
    /// <param name="oldWaitInputMode">The old <see cref="WaitInputMode"/>. May be null.</param>
    /// <param name="newWaitInputMode">The new <see cref="WaitInputMode"/>. May be null.</param>
    protected virtual void OnWaitModeChanged(WaitInputMode oldWaitInputMode,
            WaitInputMode newWaitInputMode)
        {
        }

        /// <summary>
        /// Creates the actual <see cref="WaitInputMode"/> for the <see cref="WaitMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual WaitInputMode CreateWaitMode()
        {
            return new WaitInputMode();
        }

        /// <summary>
        /// Gets or sets the waiting state of the <see cref="WaitMode"/>.
        /// </summary>
        public virtual bool Waiting
        {
            // Without a wait mode this is never waiting, and setting it is ignored.
            get { return WaitMode != null && WaitMode.Waiting; }
            set
            {
                if (WaitMode != null)
                    WaitMode.Waiting = value;
            }
        }

        public ICanvasObjectGroup InputModeCanvasGroup
        {
            get { return inputModeCanvasGroup_; }
            set
            {
                // Setting the group here does not move anything already created. Providers see the
                // new group on their next request.
                if (inputModeCanvasGroup_ != value)
                {
                    OnCanvasGroupChanged(inputModeCanvasGroup_, inputModeCanvasGroup_ = value);
                }
            }
        }

        public ICanvasObjectGroupProvider<T> CreateGroupProvider<T>()
        {
            return new InputModeGroupProvider<T>(this);
        }

        private class InputModeGroupProvider<T> : ICanvasObjectGroupProvider<T>
        {
            private readonly SelectionInputMode _selectionInputMode;

            public InputModeGroupProvider(SelectionInputMode selectionInputMode)
            {
                _selectionInputMode = selectionInputMode;
            }

            #region Implementation of ICanvasObjectGroupProvider<T>

            public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
            {
                // The canvas and item are ignored. Every provider created by this instance returns
                // whatever group is current at call time, so it follows changes made by Install
                // and Uninstall.
                return _selectionInputMode.InputModeCanvasGroup;
            }

            #endregion
        }

        protected virtual void OnCanvasGroupChanged(ICanvasObjectGroup oldGroup, ICanvasObjectGroup newGroup)
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="ISelectionModel{IModelItem}"/> for this <see cref="SelectionInputMode"/>.
        /// </summary>
        public ISelectionModel<IModelItem> SelectionModel
        {
            get { return SelectionModel_; }
            set
            {
                if (SelectionModel_ != value)
                {
                    OnSelectionModelChanged(SelectionModel_, SelectionModel_ = value);
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="SelectionModel"/> changed.
        /// </summary>
        /// <param name="oldModel">The old value. May be null.</param>
        /// <param name="newModel">The new value. May be null.</param>
        protected virtual void OnSelectionModelChanged(ISelectionModel<IModelItem> oldModel, ISelectionModel<IModelItem> newModel)
        {
            // Same as the collection model: the controller is only updated if it already exists.
            // Otherwise it picks up SelectionModel when it is created.
            if (handleTester_ != null) handleTester_.SelectionModel = newModel;
        }

        /// <summary>
        /// Gets the keyboard mode of this instance.
        /// </summary>
        public CommandInputMode KeyboardMode
        {
            get
            {
                if (KeyboardInputMode_ == null) { OnKeyboardModeChanged(null, KeyboardInputMode_ = CreateKeyboardMode()); }
                return KeyboardInputMode_;
            }
            set
            {
                if (KeyboardInputMode_ != value)
                {
                    if (!Installed) { OnKeyboardModeChanged(KeyboardInputMode_, KeyboardInputMode_ = value); }
                    else { throw new NotSupportedException("Changing the mode while this mode is Installed is not supported."); }
                }
            }
        }

        /// <summary>
        /// Returns the priority for the contained keyboard mode.
        /// </summary>
        public int KeyboardModePriority { get { return KeyboardModePriority_; } set { KeyboardModePriority_ = value; } }

        public override void Install(IInputModeContext context)
        {
            // The getter creates the controller if needed. That is why the backing field can be
            // used directly on the next line.
            InputModeController.Canvas = context.CanvasControl;
            handleTester_.InputModeContext = context;
            // With a canvas, a fresh input mode group is created on every install. Uninstall
            // removes it and clears the field.
            if (context.CanvasControl != null)
                inputModeCanvasGroup_ = context.CanvasControl.CreateInputModeGroup();
            inputModeCanvasGroup_.BringToFront();
            base.Install(context);

            // Snap results are installed after base.Install, so Canvas is available for the
            // InstallSnapContext check.
            InstallSnapContext();
        }

        /// <summary>
        /// Installs the snap results of the <see cref="SnapContext"/> in the canvas.
        /// </summary>
        private void InstallSnapContext()
        {
            // Snapping stays off until both a snap context and a canvas exist. A context set
            // before installation is picked up here, and one set afterwards is picked up through
            // OnSnappingChanged.
            if (snapContext_ != null && Canvas != null)
            {
                snapResultModel_ = snapContext_.CreateCollectionModel(Canvas);
                // The snap results are drawn into the shared input mode group rather than a group
                // of their own.
                snapResultModel_.GroupProvider = CreateGroupProvider<SnapResult>();
            }
        }

        /// <summary>
        /// Removes the snap results and the input mode canvas group, then calls the base method.
        /// </summary>
        /// <param name="context">The input mode context.</param>
        public override void Uninstall(IInputModeContext context)
        {
            // Snap results are removed before the canvas group, in the reverse order of Install.
            UninstallSnapContext();
            InputModeController.Canvas = null;
            if (inputModeCanvasGroup_ != null)
            {
                inputModeCanvasGroup_.Remove();
                inputModeCanvasGroup_ = null;
            }
            base.Uninstall(context);
        }

        /// <summary>
        /// Removes the snap results of the <see cref="SnapContext"/> from the canvas.
        /// </summary>
        private void UninstallSnapContext()
        {
            
            if (snapResultModel_ != null)
            {
                // The snap model is emptied and moved to the last group before the reference is
                // dropped, so no snap visuals stay attached to the input mode group.
                snapResultModel_.CollectionModel = new DefaultCollectionModel<SnapResult>();
                snapResultModel_.GroupProvider = CanvasObjectGroupProviders.ForLastGroup<SnapResult>();
                snapResultModel_ = null;
            }
        }

        /// <summary>
        /// Called when a user has clicked the left mouse/pen button.
        /// </summary>
        protected virtual void OnClicked(object sender, MouseInputEventArgs2 e)
        {
        }

        /// <summary>
        /// Called when a user has double clicked the left mouse/pen button.
        /// </summary>
        protected virtual void OnDoubleClicked(object sender, MouseInputEventArgs2 e)
        {
        }

        /// <summary>
        /// Called when a user has tap-ed the touch screen.
        /// </summary>
        protected virtual void OnTapped(object sender, InputLocationEventArgs e)
        {
        }

        /// <summary>
        /// Called when a user has double tapped the touch screen.
        /// </summary>
        protected virtual void OnDoubleTapped(object sender, InputLocationEventArgs e)
        {
        }

        /// <summary>
        /// Called when the marquee selection ended, selects all elements that are inside the marquee rectangle
        /// (see <see cref="MarqueeSelectionInputMode"/>).
        /// </summary>
        protected virtual void OnMarqueeSelected(object sender, EventArgs e)
        {
            RectD marqueeRectangle = MarqueeSelectionInputMode.GetSelectionRectangle();
            SelectInMarquee(marqueeRectangle);
        }

        /// <summary>
        /// Selects canvasobjects (e.g. graph elements) and thus performs the marquee selection.
        /// </summary>
        /// <param name="marqueeRectangle">The marquee rectangle.</param>
        public virtual void SelectInMarquee(RectD marqueeRectangle)
        {
            //on ctrl key down we add selection to multiple selection
            if ((MarqueeSelectionInputMode.LastModifierState & ModifierKeys.Control) != ModifierKeys.Control)
            {
                //clear the current selection
                SelectionModel.Clear();
            }
            SelectItemsInMarquee<IModelItem>(marqueeRectangle, CollectionModel);
        }

        /// <summary>
        /// Selects the <paramref name="item"/> when <paramref name="selected"/> is true.
        /// </summary>
        /// <param name="item">The item to select.</param>
        /// <param name="selected"><em>true</em> to select the <paramref name="item"/>; otherwise, <em>false</em> to unselect the <paramref name="item"/>.</param>
        public virtual void SetSelected(IModelItem item, bool selected)
        {
            // If this runs outside a batch, it raises its own Started/Finished pair around the
            // single change. Inside a batch, only the counter moves.
            OnMultiSelectionStarted(new EventArgs());

            SelectionModel.SetSelected(item, selected);

            OnMultiSelectionFinished(new EventArgs());
        }

        /// <summary>
        /// Called when the context menu should be populated.
        /// </summary>
        protected virtual void OnPopulateContextMenu(object src, ContextMenuQueryEventArgs args)
        {
        }

        /// <summary>
        /// Creates the actual keyboard mode for the <see cref="KeyboardMode"/> property.
        /// </summary>
        /// <returns></returns>
        protected virtual CommandInputMode CreateKeyboardMode()
        {
            return new CommandInputMode();
        }

        /// <summary>
        /// Called when the <see cref="KeyboardMode"/> changed.
        /// </summary>
        /// <param name="oldKeyboardInputMode">The old keyboard mode. May be null.</param>
        /// <param name="newKeyboardInputMode">The new keyboard mode. May be null.</param>
        protected virtual void OnKeyboardModeChanged(CommandInputMode oldKeyboardInputMode,
            CommandInputMode newKeyboardInputMode)
        {
        }

        /// <summary>
        /// Deselects all items.
        /// </summary>
        /// <remarks>
        /// This calls <see cref="OnMultiSelectionStarted"/> before the selection is cleared, and afterwards,
        /// <see cref="OnMultiSelectionFinished"/> is called.
        /// </remarks>
        public virtual void ClearSelection()
        {
            // The Clear runs inside a batch so listeners see one Started/Finished pair around it.
            OnMultiSelectionStarted(new EventArgs());

            //clear the current selection
            SelectionModel.Clear();

            OnMultiSelectionFinished(new EventArgs());
        }

        /// <summary>
        /// Selects all given elements that reside inside the given marquee rectangle.
        /// </summary>
        /// <remarks>
        /// This calls <see cref="OnMultiSelectionStarted"/> before any selection change is applied, and afterwards,
        /// <see cref="OnMultiSelectionFinished"/> is called.
        /// </remarks>
        public virtual void SelectItemsInMarquee<T>(RectD marqueeRectangle, IObservableCollection<T> items)
            where T: class, IModelItem
        {
            SelectItemsInMarquee(marqueeRectangle, items, new Predicate<T>(CanSelect));
        }

        /// <summary>
        /// Determines whether the given item may be selected by the marquee.
        /// </summary>
        protected virtual bool CanSelect(IModelItem item)
        {
            return true;
        }

        /// <summary>
        /// Selects all given elements that reside inside the given marquee rectangle and satisfy the given condition.
        /// </summary>
        /// <remarks>
        /// This calls <see cref="OnMultiSelectionStarted"/> before any selection change is applied, and afterwards,
        /// <see cref="OnMultiSelectionFinished"/> is called.
        /// </remarks>
        public virtual void SelectItemsInMarquee<T>(RectD marqueeRectangle, IObservableCollection<T> items, Predicate<T> predicate)
            where T : IModelItem
        {
            // This opens a batch that encloses every SetSelected below. Each of those calls nests
            // inside it, so listeners get a single Started/Finished pair for the whole rectangle
            // rather than one pair per item.
            OnMultiSelectionStarted(new EventArgs());

            ICanvasContext canvasContext = GetCanvasContext();

            foreach (T item in items)
            {
                //test item against the predicates
                if (predicate != null && !predicate(item))
                    continue;

                IBoxHitTester boxHitTester = LookupExtensions.Get<IBoxHitTester>(item);
                // Items that expose no box hit tester can never be selected by a marquee.
                if (boxHitTester == null)
                    continue;

                //Test if item is inside the rectangle
                bool isInBox = boxHitTester.IsInBox(marqueeRectangle, canvasContext);

                //Add the item to selected elements if the rectangle contains it
                if (isInBox)
                {
                    // Items are only added here. Items outside the rectangle keep whatever
                    // selection state they had.
                    SetSelected(item, true);
                }
            }

            OnMultiSelectionFinished(new EventArgs());
        }

        protected override object LookupService(Type type)
        {
            // The snap context is offered to child modes only while one is set. Otherwise the
            // lookup falls through to the base.
            if (type == typeof(SnapContext) && SnapContext != null)
            {
                return SnapContext;
            }
            return base.LookupService(type);
        }



        /// <summary>
        /// The snap context.
        /// </summary>
        /// <value>Defines how elements should snap.</value>
        /// <remarks>
        ///  If it has a non-<em>null</em> value then snapping is enabled.
        /// </remarks>
        [System.ComponentModel.DefaultValue(null)]
        public SnapContext SnapContext
        {
            get { return snapContext_; }
            set
            {
                if (snapContext_ != value)
                {
                    OnSnappingChanged(snapContext_, snapContext_ = value);
                }
            }
        }



        /// <summary>
        /// Called when the <see cref="SnapContext"/> changes and reinstalls the snap results.
        /// </summary>
        /// <param name="oldSnapContext">The old <see cref="SnapContext"/> value. May be <em>null</em>.</param>
        /// <param name="newSnapContext">The new <see cref="SnapContext"/> value. May be <em>null</em>.</param>
        protected virtual void OnSnappingChanged([CanBeNull] SnapContext oldSnapContext, [CanBeNull] SnapContext newSnapContext)
        {
            // Always rebuilds, even when the new context is null. In that case the uninstall step
            // alone clears the existing results.
            UninstallSnapContext();
            InstallSnapContext();
        }

        /// <summary>
        /// Raises the <see cref="MultiSelectionStarted"/> event.
        /// </summary>
        protected virtual void OnMultiSelectionStarted(EventArgs args)
        {
            // Only the outermost start raises MultiSelectionStarted. Nested calls only raise the
            // counter. For example, SelectItemsInMarquee takes it from 0 to 1, and each
            // SetSelected inside it goes from 1 to 2 and back, so listeners see one Started for
            // the whole marquee.
            if (multiSelectionEventRaised_ == 0)
            {
                if (MultiSelectionStarted != null)
                {
                    MultiSelectionStarted(this, args);
                }
            }

            //up the internal counter
            multiSelectionEventRaised_++;
        }

        /// <summary>
        /// Raises the <see cref="MultiSelectionFinished"/> event.
        /// </summary>
        protected virtual void OnMultiSelectionFinished(EventArgs args)
        {
            // Only the call that brings the counter back from 1 to 0 raises
            // MultiSelectionFinished. Every OnMultiSelectionStarted must be matched by exactly one
            // call here, or the batch never ends or ends too early.
            if (multiSelectionEventRaised_ == 1)
            {
                if (MultiSelectionFinished != null)
                {
                    MultiSelectionFinished(this, args);
                }
            }

            //lower the internal counter
            multiSelectionEventRaised_--;
        }

        private static bool CreateMouseEditRecognizer(object sender, EventArgs args)
        {
            // This accepts only mouse events that have no modifier keys held. Other event types
            // never match.
            return args is MouseInputEventArgs && ((MouseInputEventArgs)args).ModifierState == ModifierKeys.None;
        }

        private static bool CreateIsNoItemPressed(object sender, EventArgs args)
        {
            return MouseRecognizers.MouseLeftPressed.Filter(sender, args) &&
                    (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        internal sealed class DragPositionHandler : IPositionHandle
        {
            private IPositionHandle handler_;
            private PointD referenceLocation_;


            /// <summary>
            /// Returns the location of the found position handler or the origin
            /// if there's no position handler.
            /// </summary>
            public zaldaNia.Canvas.Geometry.IPoint Location
            {
                get
                {
                    // With no handler grabbed, this reports the origin rather than null, so
                    // callers always get a point.
                    if (handler_ == null)
                    {
                        return zaldaNia.Canvas.Geometry.ImmutablePoint.Origin;
                    }
                    return handler_.Location;
                }
            }

            public void InitializeDrag(IInputModeContext inputModeContext)
            {
                var predicate = GetMovablePredicate(inputModeContext);
                // The handler from a previous drag is dropped first. If nothing under the pointer
                // qualifies, every later call then does nothing, and Location reports the origin.
                handler_ = null;

                var hitEnumerator = inputModeContext.Lookup(typeof(IHitEnumerator<IModelItem>)) as IHitEnumerator<IModelItem>;

                var moveInputMode = (MoveInputMode)inputModeContext.ParentInputMode;
                if (hitEnumerator != null && moveInputMode != null)
                {
                    // Items are hit-tested at the location where the move gesture started, not at
                    // the current pointer position.
                    var hitItems = IInputModeOwner.EnumerateHits<IModelItem>(hitEnumerator, moveInputMode.InitialLocation, inputModeContext);
                    // The first item that passes the movable predicate and has a position handler
                    // wins. The remaining hits are ignored.
                    foreach (IModelItem item in hitItems)
                    {
                        if (predicate != null && !predicate(item))
                            continue;
                        var positionHandler = item.Lookup(typeof(IPositionHandle)) as IPositionHandle;
                        if (positionHandler != null)
                        {
                            handler_ = positionHandler;
                            handler_.InitializeDrag(inputModeContext);
                            // The handler's location is captured right after its InitializeDrag,
                            // and it serves as the fixed base for all delta calculations in this
                            // drag.
                            referenceLocation_ = PointExtensions.ToPointD(handler_.Location);
                            return;
                        }
                    }
                }
            }

            [CanBeNull]
            internal static Predicate<IModelItem> GetMovablePredicate(IInputModeContext inputModeContext)
            {
                // A null predicate tells the callers to treat every hit item as movable.
                if (inputModeContext == null)
                {
                    return null;
                }
                Predicate<IModelItem> predicate = null;
                // A SelectionInputMode is looked up first. The fallback covers a context whose
                // parent is a MoveInputMode nested directly in a SelectionInputMode.
                var selectionInputMode = inputModeContext.Lookup(typeof(SelectionInputMode)) as SelectionInputMode;
                if (selectionInputMode != null)
                {
                    predicate = new Predicate<IModelItem>(selectionInputMode.CanMove);
                }
                else if (inputModeContext.ParentInputMode is MoveInputMode)
                {
                    IInputModeContext parentContext = ((MoveInputMode)inputModeContext.ParentInputMode).InputModeContext;
                    if (parentContext != null && parentContext.ParentInputMode is SelectionInputMode)
                    {
                        predicate = new Predicate<IModelItem>(((SelectionInputMode)parentContext.ParentInputMode).CanMove);
                    }
                }
                return predicate;
            }

            public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
            {
                if (handler_ == null)
                    return false;
                // The drag is replayed relative to where the grabbed item's handler started, not
                // to the mouse position. For example, with the reference at (100,50), the mouse
                // going from (10,10) to (15,30) gives a delta of (5,20), so the handler is moved
                // to (105,70).
                return handler_.HandleMove(inputModeContext, referenceLocation_,
                    referenceLocation_ + (newLocation - originalLocation));
            }

            public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
            {
                if (handler_ == null)
                    return;
                // On cancel, the handler is returned to its own starting location. The mouse
                // position is not used.
                handler_.CancelDrag(inputModeContext, referenceLocation_);
            }

            public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
            {
                if (handler_ == null)
                    return;
                // This uses the same reference plus the mouse delta as HandleMove, so the finished
                // position equals the last previewed one.
                handler_.DragFinished(inputModeContext, referenceLocation_,
                    referenceLocation_ + (newLocation - originalLocation));
            }

            public void SetPosition(PointD location)
            {
                if (handler_ != null)
                    handler_.SetPosition(location);
            }
        }

        internal sealed class SelectionHitTester : IHitTestable
        {
            private readonly MoveInputMode moveInputMode;

            public SelectionHitTester(MoveInputMode moveInputMode)
            {
                this.moveInputMode = moveInputMode;
            }

            public bool IsHit(PointD p, ICanvasContext canvasContext)
            {
                // The predicate is fetched on every hit test, so overridden CanMove results take
                // effect immediately.
                Predicate<IModelItem> predicate = DragPositionHandler.GetMovablePredicate(moveInputMode.InputModeContext);

                var hitEnumerator = moveInputMode.InputModeContext.Lookup(typeof(IHitEnumerator<IModelItem>)) as IHitEnumerator<IModelItem>;
                if (hitEnumerator != null)
                {
                    // The pointer only counts as hitting something when a hit item is both movable
                    // and has a position handler. This matches the items that
                    // DragPositionHandler.InitializeDrag would pick.
                    var hitItems = IInputModeOwner.EnumerateHits<IModelItem>(hitEnumerator, p, moveInputMode, moveInputMode.InputModeContext);
                    foreach (IModelItem item in hitItems)
                    {
                        if (predicate != null && !predicate(item))
                            continue;
                        var positionHandler = item.Lookup(typeof(IPositionHandle)) as IPositionHandle;
                        if (positionHandler != null)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }








        private CollectionCanvasModel<SnapResult> snapResultModel_;

        private SelectionManager<IModelItem> handleTester_;

        /// <summary>
        /// backing field for the SelectionModel property.
        /// </summary>
        private ISelectionModel<IModelItem> SelectionModel_;

        /// <summary>
        /// group that contains the canvas objects of the input modes
        /// </summary>
        private ICanvasObjectGroup inputModeCanvasGroup_;

        /// <summary>
        /// The input mode to show tooltips.
        /// </summary>
        private MouseHoverInputMode MouseHoverInputMode_;

        /// <summary>
        /// The input mode to handle the handles of the selected items.
        /// </summary>
        private HandleInputMode HandleInputMode_;

        /// <summary>
        /// The input mode to handle mouse clicks.
        /// </summary>
        private ClickRecognizer clickInputMode_;

    /// <summary>
    /// The input mode to handle tap gestures.
    /// </summary>
    private TapRecognizer TapInputMode_;

    /// <summary>
    /// The input mode that handles the selection rectangle for multiple selection.
    /// </summary>
    private MarqueeSelectionInputMode MarqueeSelectionInputMode_;

    /// <summary>
    /// The input mode to handle moves.
    /// </summary>
    private MoveInputMode MoveInputMode_;

    /// <summary>
    /// The input mode to handle move view operations.
    /// </summary>
    private MoveViewportInputMode MoveViewportInputMode_;

    /// <summary>
    /// The input mode to handle context menus.
    /// </summary>
    private ContextMenuInputMode ContextMenuInputMode_;

    /// <summary>
    /// The input mode to handle waiting.
    /// </summary>
    private WaitInputMode waitInputMode_;

    /// <summary>
    /// The input mode to handle keyboard interaction.
    /// </summary>
    private CommandInputMode KeyboardInputMode_;

        /// <summary>
        /// backing field for the KeyboardModePriority property.
        /// </summary>
        private int KeyboardModePriority_;

        /// <summary>
        /// backing field for the SnapContext property.
        /// </summary>
        private SnapContext snapContext_;

        /// <summary>
        /// Encodes that started-events have been raised, but no corresponding finished-events have been raised yet,
        /// to prevent multiple event invocations when multiple selection is in progress.
        /// </summary>
        /// <remarks>
        /// <c>0</c> means, no operation has been started, any <c>n > 0</c> means,
        /// there has been at least one beginning, so another beginning is redundant.
        /// </remarks>
        private int multiSelectionEventRaised_;
    }

}
