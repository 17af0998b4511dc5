using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// An <see cref="IInputMode"/> implementation that manages other <see cref="IInputMode"/> instances.
    /// </summary>
    /// <seealso cref="IInputMode"/>
    /// <seealso cref="InputModeBase"/>
    /// <seealso cref="GraphControl"/>
    public class CompositeInputMode : InputModeBase
    {
        readonly List<ModeEntry> entries = new List<ModeEntry>();

        private MutexController childController;
        private int sequenceCounter;

        private Cursor currentCursor;

        private IInputModeContext childContext;
        private Cursor defaultCursor;

        public CompositeInputMode()
        {
        }

        /// <summary>
        /// Factory for the controller that arbitrates which toggleable child owns the input; the
        /// ChildController property calls it once, on first access, and caches the result.
        /// </summary>
        protected MutexController CreateChildController()
        {
            return new CompositeModeController(this);
        }

        /// <summary>
        /// Controller that ties child ownership to this mode: when a child acquires or releases the
        /// mutex, this composite also takes or gives back ownership and refreshes the cursor.
        /// </summary>
        sealed class CompositeModeController : MutexController
        {
            readonly CompositeInputMode parent;

            public CompositeModeController
                (CompositeInputMode parent)
            {
                this.parent = parent;
            }

            public override bool CanAcquire()
            {
                // A child may only acquire if the composite itself can stop; this way a nested
                // composite can refuse to start a child while a sibling mode elsewhere holds the
                // input.
                return parent.CanStop() && base.CanAcquire();
            }

            public override MutexLock AcquireMutex(IToggleableInputMode mode)
            {
                MutexLock locker = base.AcquireMutex(mode);
                // The base lock is taken first so that CurrentOwner is already set when
                // UpdateCursor reads the owner's preferred cursor.
                parent.RequestOwnership();
                parent.UpdateCursor();
                return locker;
            }
            public override void ReleaseMutex(MutexLock mutex)
            {
                // Released before the cursor update so that UpdateCursor falls back to scanning
                // all children instead of using the old owner.
                base.ReleaseMutex(mutex);
                parent.ReleaseOwnership();
                parent.UpdateCursor();
            }
        }

        /// <summary>
        /// One registered mode. Sequence is the insertion counter, used to break ties between equal
        /// priorities so that sorting keeps the order modes were added in.
        /// </summary>
        sealed class ModeEntry
        {
            internal readonly int Sequence;
            internal readonly bool IsChild;
            internal readonly IInputMode Mode;
            internal readonly int Priority;
            internal bool WasEnabled;

            internal ModeEntry(IInputMode mode, int priority, bool isChild, int sequence)
            {
                Mode = mode;
                IsChild = isChild;
                Priority = priority;
                Sequence = sequence;
                var toggleableMode = mode as IToggleableInputMode;
                // Only toggleable children that are enabled when added start with this flag set;
                // OnDisabled later rewrites it for every entry.
                WasEnabled = toggleableMode != null && toggleableMode.Enabled && isChild;
            }
        }

        /// <summary>
        /// Gets the <see cref="MutexController"/> instance that manages the child input modes.
        /// </summary>
        protected MutexController ChildController
        {
            get
            {
                return childController ?? (childController = CreateChildController());
            }
        }

        public IToggleableInputMode GetCurrentOwner()
        {
            return ChildController.CurrentOwner;
        }

        /// <summary>
        /// Adds a given input mode to this instance.
        /// </summary>
        /// <param name="inputMode">the mode to add.</param>
        /// <seealso cref="Remove(IInputMode)"/>
        public void Add(IInputMode inputMode)
        {
            Add(inputMode, 0);
        }

        /// <summary>
        /// Adds a given toggleable input mode to this instance.
        /// </summary>
        /// <param name="inputMode">the mode to add.</param>
        /// <seealso cref="Remove(IInputMode)"/>
        public void Add3(IToggleableInputMode inputMode)
        {
            Add2(inputMode, 0);
        }

        /// <summary>
        /// Adds a given input mode to this instance.
        /// </summary>
        /// <param name="inputMode">the mode to add.</param>
        /// <param name="priority">
        /// the priority to use to sort the mode in the list of modes.
        /// </param>
        /// <seealso cref="Remove(IInputMode)"/>
        public void Add(IInputMode inputMode, int priority)
        {
            if (Installed)
            {
                Cancel();
                IInputModeContext context = InputModeContext;
                Uninstall(context);
                // Children are uninstalled and the whole set reinstalled so the new mode gets the
                // child context and entries are re-sorted before any mode receives input again.
                entries.Add(new ModeEntry(inputMode, priority, false, sequenceCounter++));
                Install(context);
            }
            else
            {
                entries.Add(new ModeEntry(inputMode, priority, false, sequenceCounter++));
            }
        }

        /// <summary>
        /// Adds a given toggleable input mode to this instance.
        /// </summary>
        /// <param name="inputMode">the mode to add.</param>
        /// <param name="priority">
        /// the priority to use to sort the mode in the list of modes.
        /// </param>
        /// <seealso cref="Remove(IInputMode)"/>
        public void Add2(IToggleableInputMode inputMode, int priority)
        {
            // Cursor changes are only heard from InputModeBase children; any other
            // IToggleableInputMode refreshes the cursor only when ownership changes.
            if (inputMode is InputModeBase)
            {
                ((InputModeBase)inputMode).PreferredCursorChanged += OnChildPreferredCursorChanged;
            }
            // This overload checks Canvas rather than Installed, as Remove does, before
            // uninstalling and reinstalling.
            if (Canvas != null)
            {
                Cancel();
                IInputModeContext context = InputModeContext;
                Uninstall(context);
                entries.Add(new ModeEntry(inputMode, priority, true, sequenceCounter++));
                Install(context);
                return;
            }
            entries.Add(new ModeEntry(inputMode, priority, true, sequenceCounter++));
        }

        void OnChildPreferredCursorChanged(object sender, EventArgs args)
        {
            UpdateCursor();
        }

        /// <summary>
        /// Removes a given input mode from this instance.
        /// </summary>
        /// <param name="mode">the mode to remove.</param>
        /// <seealso cref="Add(IInputMode)"/>
        /// <seealso cref="Add3(IToggleableInputMode)"/>
        public void Remove(IInputMode mode)
        {
            var modeBase = mode as InputModeBase;
            if (modeBase != null)
            {
                modeBase.PreferredCursorChanged -= OnChildPreferredCursorChanged;
            }

            bool installed = Canvas != null;
            IInputModeContext context = null;
            if (installed)
            {
                Cancel();
                context = InputModeContext;
                Uninstall(context);
            }

            // Removes every entry holding this mode, so a mode added more than once goes away
            // completely; i-- re-checks the slot after a removal shifts the list.
            for (int i = 0; i < entries.Count; ++i)
            {
                var entry = entries[i];
                if (entry.Mode == mode)
                {
                    entries.RemoveAt(i--);
                }
            }

            if (installed)
            {
                Install(context);
            }
        }

        /// <summary>
        /// Returns a copy of the list of child modes in the order in which they will receive notifications.
        /// </summary>
        public IList<IInputMode> GetModes()
        {
            SortEntries();
            var result = new List<IInputMode>();

            for (int i = 0; i < entries.Count; ++i)
            {
                var entry = entries[i];
                result.Add(entry.Mode);
            }
            return result;
        }

        /// <summary>
        /// Updates the control's <see cref="Cursor"/> property dependent on the currently owning input mode.
        /// </summary>
        public virtual void UpdateCursor()
        {
            if (Canvas == null)
                return;
            Cursor cur;
            // While a child owns the input, only its cursor counts, and a null preference falls
            // back to DefaultCursor. In this branch the cursor is applied every time, even if it
            // has not changed.
            if (ChildController.CurrentOwner != null)
            {
                cur = ChildController.CurrentOwner.PreferredCursor;
                if (cur != null) {
                    ApplyCursor(currentCursor = cur);
                    return;
                }
                ApplyCursor(currentCursor = DefaultCursor);
                return;
            }

            // With no owner, the first toggleable mode in priority order that has a non-null
            // preferred cursor wins; if none has one, DefaultCursor is used.
            SortEntries();
            Cursor cursor = DefaultCursor;
            for (int i = 0; i < entries.Count; ++i) {
                var entry = entries[i];
                var toggleableMode = entry.Mode as IToggleableInputMode;
                if (toggleableMode == null) {
                    continue;
                }
                cur = toggleableMode.PreferredCursor;
                if (cur == null) {
                    continue;
                }
                cursor = cur;
                break;
            }
            // Reference comparison; the cursor is applied only when it differs from the last one,
            // so repeated calls with the same cursor do nothing.
            if (currentCursor != cursor) {
                currentCursor = cursor;
                ApplyCursor(currentCursor);
            }
        }

        void ApplyCursor(Cursor cursor)
        {
            // When a parent controller exists, the cursor is passed up as this mode's preference
            // and the parent maps and applies it; only the top-level mode writes to the canvas.
            if (Controller != null)
            {
                PreferredCursor = cursor;
            } else if (Canvas != null)
            {
                cursor = MapCursorForFlowDirection(cursor);
                // A null cursor clears the local value so the canvas falls back to its inherited
                // or styled cursor, rather than forcing a null cursor.
                if (cursor != null)
                    Canvas.Cursor = cursor;
                else
                    Canvas.ClearValue(FrameworkElement.CursorProperty);
            }
        }

        /// <summary>
        /// Allows changing the cursor that this input mode requests.
        /// </summary>
        /// <param name="cursor">
        /// The cursor this input mode is about to request.
        /// </param>
        /// <returns>
        /// The cursor to request instead. In most cases this is simply
        /// the given default cursor, in some cases it may be a
        /// cursor that corresponds to the given default cursor.
        /// </returns>
        /// <remarks>
        /// The default implementation conveys correct cursor mapping
        /// for RTL controls, while returning the given cursor unchanged
        /// for all other cursors.
        /// An overrider may introduce application/input mode-specific cursor logic
        /// and/or unconditionally return the give default cursor.
        /// </remarks>
        [CanBeNull]
        protected virtual Cursor MapCursorForFlowDirection([CanBeNull] Cursor cursor)
        {
            // Only cursors with a horizontal direction are swapped; N, S, WE and NS cursors look
            // the same when mirrored and pass through unchanged.
            if (Canvas != null && Canvas.FlowDirection == FlowDirection.RightToLeft)
            {
                if (cursor == Cursors.ScrollW) cursor = Cursors.ScrollE;
                else if (cursor == Cursors.ScrollE) cursor = Cursors.ScrollW;
                else if (cursor == Cursors.ScrollSW) cursor = Cursors.ScrollSE;
                else if (cursor == Cursors.ScrollSE) cursor = Cursors.ScrollSW;
                else if (cursor == Cursors.ScrollNE) cursor = Cursors.ScrollNW;
                else if (cursor == Cursors.ScrollNW) cursor = Cursors.ScrollNE;
                else if (cursor == Cursors.SizeNESW) cursor = Cursors.SizeNWSE;
                else if (cursor == Cursors.SizeNWSE) cursor = Cursors.SizeNESW;
            }
            return cursor;
        }

        /// <summary>
        /// Gets/Sets the default cursor.
        /// </summary>
        /// <remarks>
        /// Cursors are mirrored when <see cref="CanvasControl.FlowDirection"/> is right-to-left.
        /// </remarks>
        [DefaultValue((string)null)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public Cursor DefaultCursor
        {
            get
            {
                return defaultCursor;
            }
            set
            {
                defaultCursor = value;
                UpdateCursor();
            }
        }

        void SortEntries()
        {
            // Ascending order: a lower Priority value comes first. Ties are broken by Sequence, so
            // insertion order decides between equal priorities. The subtraction assumes values
            // small enough not to overflow int.
            entries.Sort((first, second) =>
                {
                    int diff = first.Priority - second.Priority;
                    return diff != 0 ? diff : first.Sequence - second.Sequence;
                });
        }

        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            // Children all share one fresh context that resolves lookups through this composite;
            // it is replaced on every install and cleared on uninstall.
            childContext = CreateModeContext();
            SortEntries();

            // Children install in sorted order and are registered with the controller before
            // installing, so a child can acquire the mutex during its own Install.
            foreach (ModeEntry entry in entries)
            {
                if (entry.IsChild)
                {
                    ChildController.Register((IToggleableInputMode) entry.Mode);
                }
                entry.Mode.Install(childContext);
            }

            UpdateCursor();
        }

        [NotNull]
        public virtual IInputModeContext CreateModeContext()
        {
            return InputModeContext2.Create(this, new LookupHandler(ChildLookup));
        }

        object ChildLookup(object item, Type type)
        {
            return LookupService(type);
        }

        [CanBeNull]
        protected virtual object LookupService([NotNull] Type type)
        {
            // The composite answers requests for its own type itself, so children can find their
            // enclosing composite; all other lookups go to this mode's own context.
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            IInputModeContext inputModeContext = InputModeContext;
            if (inputModeContext == null)
            {
                return null;
            }
            return inputModeContext.Lookup(type);
        }

        public override bool Stop()
        {
            bool stoppedAll = true;
            // Stop is asked of every child, with no short-circuit, so each one gets a chance to
            // stop even after an earlier one refuses.
            foreach (var mode in GetModes())
            {
                stoppedAll &= mode.Stop();
            }
            if (GetCurrentOwner() == null)
            {
                ReleaseOwnership();
            }
            if (stoppedAll)
            {
                return base.Stop();
            }
            return false;
        }

        public override void Cancel()
        {
            foreach (var inputMode in GetModes())
            {
                inputMode.Cancel();
            }
            base.Cancel();
        }

        protected override void OnDisabled()
        {
            IToggleableInputMode currentOwner = GetCurrentOwner();
            if (currentOwner != null)
            {
                // A child that refuses to stop is cancelled, so no child still owns the input when
                // the composite is disabled.
                if (!currentOwner.Stop())
                {
                    currentOwner.Cancel();
                }
            }
            ChildController.Enabled = false;
            foreach (var entry in entries)
            {
                // Records which children were enabled so that OnEnabled re-enables only those and
                // leaves children that were disabled on their own still disabled.
                entry.WasEnabled = false;
                if (!entry.IsChild)
                {
                    continue;
                }
                var enabledMode = (IToggleableInputMode)entry.Mode;
                if (!enabledMode.Enabled)
                {
                    continue;
                }
                enabledMode.Enabled = false;
                entry.WasEnabled = true;
            }
            base.OnDisabled();
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();
            ChildController.Enabled = true;
            foreach (var entry in entries)
            {
                if (!entry.IsChild)
                    continue;
                if (!entry.WasEnabled)
                    continue;
                ((IToggleableInputMode) entry.Mode).Enabled = true;
            }
        }

        public override void Uninstall(IInputModeContext context)
        {
            // Uninstalls in reverse install order; childContext is still valid here and is cleared
            // only after the base uninstall.
            for (int i = entries.Count - 1; i >= 0; --i)
            {
                var entry = entries[i];
                entry.Mode.Uninstall(childContext);
                if (entry.IsChild)
                {
                    ChildController.Unregister((IToggleableInputMode) entry.Mode);
                }
            }
            base.Uninstall(context);
            childContext = null;
        }
    }
}
