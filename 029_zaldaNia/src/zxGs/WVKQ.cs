namespace zxGs {
    using zaldaNia.Controls.Input;
    using zaldaNia.Geometry;
    
    
    /// <summary>
    /// A data structure for managing a set of <see cref="T:zxGs.sxO6" /> targets and
    /// relaying drag operations to all handles that share a handle position.
    /// </summary>
    /// <typeparam name="TOwner">The handles' owner.</typeparam>
    internal class WVKQ<TOwner> {
        
        private readonly mVGL<sxO6> targets;
        
        private readonly u3YR<TOwner, Entry> entriesByOwner;

        private readonly System.Collections.Generic.List<Entry> entries;
        
        public WVKQ() {
            // All handles across all owners are gathered here so they can be exposed through c()
            // as a single set.
            this.targets = new cVje<sxO6>(new fVKp<sxO6>());
            this.entriesByOwner = new u3YR<TOwner, Entry>();
            this.entries = new System.Collections.Generic.List<Entry>();
        }
        
        /// <summary>
        /// The set of all added targets.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public mVGL<sxO6> c() {
            return this.targets;
        }
        
        /// <summary>
        /// Registers the given handles for the given owner and adds them to the set of targets.
        /// The handles must have been created by <see cref="M:zxGs.WVKQ`1.jVKO" />.
        /// </summary>
        /// <param name="owner">An owner to associate with targets</param>
        /// <param name="handles">The new <see cref="T:zxGs.sxO6" /> instances.</param>
        public void pVKC(TOwner owner, sxO6[] handles) {
            if ((handles != null)) {
                // A null or empty array registers nothing and leaves any earlier entry for the
                // owner untouched.
                if ((handles.Length != 0)) {
                    // A second call for the same owner first removes the earlier entry and its
                    // handles from entries and targets, so IVKq later removes the current set.
                    this.IVKq(owner);
                    foreach (sxO6 handle in handles) {
                        this.targets.Add(handle);
                    }
                    RelayHandle[] relayHandles = new RelayHandle[handles.Length];
                    for (int j = 0; (j < handles.Length); j++) {
                        // The cast throws unless every handle came from jVKO, so handles must be
                        // created by this manager.
                        relayHandles[j] = ((RelayHandle)(handles[j]));
                    }
                    Entry entry = new Entry(relayHandles);
                    this.entriesByOwner[owner] = entry;
                    this.entries.Add(entry);
                }
            }
        }
        
        /// <summary>
        /// Removes the range of <see cref="T:zxGs.sxO6" /> instances associated with the given owner.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public void IVKq(TOwner owner) {
            // An owner without an entry yields null here and nothing is removed.
            Entry entry = this.entriesByOwner[owner];
            if ((entry != null)) {
                for (int index = 0; (index < entry.Handles.Length); index++) {
                    RelayHandle handle = entry.Handles[index];
                    this.targets.Remove(handle);
                }
                this.entriesByOwner.H3Yj(owner);
                this.entries.Remove(entry);
            }
        }

        /// <summary>
        /// Creates a new handle at the given position that wraps the given handle.
        /// </summary>
        public sxO6 jVKO(HandlePositions position, sxO6 handle) {
            return new RelayHandle(position, this, handle);
        }
        
        /// <summary>
        /// Must run before the move, cancel and finish relays, because it stores each handle's
        /// originLocation.
        /// </summary>
        internal virtual void a(HandlePositions position, ex9E context) {
            foreach (Entry entry in this.entries) {
                for (int index = 0; (index < entry.Handles.Length); index++) {
                    RelayHandle handle = entry.Handles[index];
                    // Bit test: a handle takes part when its Position contains every flag of the
                    // dragged position. For example, dragging a position that is a single flag
                    // also reaches handles whose Position combines that flag with others.
                    if (((handle.Position & position) 
                                == position)) {
                        handle.BeginDrag(context);
                    }
                }
            }
        }
        
        internal virtual void a(ex9E context, HandlePositions position, PointD originalLocation, PointD newLocation) {
            foreach (Entry entry in this.entries) {
                for (int index = 0; (index < entry.Handles.Length); index++) {
                    RelayHandle handle = entry.Handles[index];
                    if (((handle.Position & position) 
                                == position)) {
                        // Each handle receives only the offset, applied to its own start point, so
                        // handles at different places move by the same amount.
                        handle.Move(context, (newLocation - originalLocation));
                    }
                }
            }
        }
        
        internal virtual void a(HandlePositions position, ex9E context, PointD originalLocation) {
            foreach (Entry entry in this.entries) {
                for (int index = 0; (index < entry.Handles.Length); index++) {
                    RelayHandle handle = entry.Handles[index];
                    if (((handle.Position & position) 
                                == position)) {
                        handle.Cancel(context);
                    }
                }
            }
        }
        
        internal virtual void a(HandlePositions position, ex9E context, PointD originalLocation, PointD newLocation) {
            foreach (Entry entry in this.entries) {
                for (int index = 0; (index < entry.Handles.Length); index++) {
                    RelayHandle handle = entry.Handles[index];
                    if (((handle.Position & position) 
                                == position)) {
                        handle.Finish(context, (newLocation - originalLocation));
                    }
                }
            }
        }
        
        private class Entry {
            
            internal readonly RelayHandle[] Handles;

            public Entry(RelayHandle[] handles) {
                this.Handles = handles;
            }
        }
        
        /// <summary>
        /// A handle that wraps another handle and forwards its drag operations to the
        /// owning manager, which relays them to all handles sharing the same position.
        /// </summary>
        private class RelayHandle : sxO6, Gx5F {
            
            /// <summary>
            /// The <see cref="T:zaldaNia.Controls.Input.HandlePositions" /> of the handle.
            /// </summary>
            internal readonly HandlePositions Position;

            private readonly WVKQ<TOwner> manager;
            
            private readonly sxO6 wrappedHandle;
            
            private PointD originLocation;

            internal RelayHandle(HandlePositions position, WVKQ<TOwner> manager, sxO6 wrappedHandle) {
                this.Position = position;
                this.manager = manager;
                this.wrappedHandle = wrappedHandle;
            }
            
            public jxy3 Location {
                get {
                    return this.wrappedHandle.Location;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public nxHS KSUI() {
                return this.wrappedHandle.mSUN;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public System.Windows.Input.Cursor N0Z4() {
                return this.wrappedHandle.V0Z5;
            }
            
            /// <summary>
            /// A drag on any one relay handle starts the drag on all handles that share its
            /// position, this one included.
            /// </summary>
            public void InitializeDrag(ex9E context) {
                this.manager.a(this.Position, context);
            }
            
            internal void BeginDrag(ex9E context) {
                // The start location is stored when the drag begins, because Move, Cancel and
                // Finish all add the offset to it; these calls are valid only after BeginDrag.
                this.originLocation = cxou.Ux5E(this.wrappedHandle.Location);
                this.wrappedHandle.InitializeDrag(context);
            }
            
            public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation) {
                this.manager.a(context, this.Position, originalLocation, newLocation);
            }
            
            internal void Move(ex9E context, PointD delta) {
                // Example: start (10, 20) and an offset of (5, -3) gives (15, 17), whatever point
                // the dragged handle itself began from.
                PointD newLocation = (this.originLocation + delta);
                this.wrappedHandle.HandleMove(context, this.originLocation, newLocation);
            }
            
            public void CancelDrag(ex9E context, PointD originalLocation) {
                this.manager.a(this.Position, context, originalLocation);
            }
            
            internal void Cancel(ex9E context) {
                // Cancel passes back the stored start location, not the one the caller supplied.
                this.wrappedHandle.CancelDrag(context, this.originLocation);
            }
            
            public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation) {
                this.manager.a(this.Position, context, originalLocation, newLocation);
            }
            
            internal void Finish(ex9E context, PointD delta) {
                PointD newLocation = (this.originLocation + delta);
                this.wrappedHandle.DragFinished(context, this.originLocation, newLocation);
            }

            public void e0Z9(f3bg args) {
                this.wrappedHandle.e0Z9(args);
            }
        }
    }
}
