/*
 * Provides shared TV0D descriptors that tell the canvas, for a given user object, how to create
 * its visual, whether it needs an update (E06I), and which bounds, visibility and hit-test
 * handlers to use. The descriptors differ in where those handlers come from. PV0X ignores the user
 * object, DirectDescriptor uses the object itself when it implements the interface,
 * LookupDescriptor asks a VxaX object through Lookup, and VisualDescriptor treats the object as a
 * finished Visual. DirectDescriptor and LookupDescriptor fall back to fx2C.Ex2q, kxT5.CxTQ,
 * B375.J374 and Vxka.Yxkf when no handler is found.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
    public static class   bVeq
    {
        /// <summary>
        /// Descriptor whose handlers do not depend on the user object.
        /// </summary>
        [Fxfb]
        public static readonly TV0D PVeO = new PV0X();

        /// <summary>
        /// Uses the user object's own interfaces and reports an update only when the canvas object
        /// is Dirty.
        /// </summary>
        [Fxfb]
        public static readonly TV0D WVe7 = new DirectDescriptor(false);

        /// <summary>
        /// Same as WVe7, but reports an update on every E06I call.
        /// </summary>
        [Fxfb]
        public static readonly TV0D tVeU = new DirectDescriptor(true);

        /// <summary>
        /// Resolves handlers through VxaX.Lookup and reports an update only when the canvas object
        /// is Dirty.
        /// </summary>
        [Fxfb]
        public static readonly TV0D eVeN = new LookupDescriptor(false);

        /// <summary>
        /// Same as eVeN, but always reports an update.
        /// </summary>
        [Fxfb]
        public static readonly TV0D AVeI = new LookupDescriptor(true);

        /// <summary>
        /// For user objects that are themselves a Visual.
        /// </summary>
        [Fxfb]
        public static readonly TV0D OVei = new VisualDescriptor();

        private sealed class VisualDescriptor : TV0D
        {
            public mx2Q GetVisualCreator(object userObject)
            {
                // A user object that is not a Visual yields a creator holding null.
                return new FixedVisualCreator(userObject as Visual);
            }

            public bool E06I(rxOl context, DV0m canvasObject)
            {
                return canvasObject.Dirty;
            }

            public Lx1I GetBoundsProvider(object userObject)
            {
                return kxT5.CxTQ;
            }

            public v3CP GetVisibilityTestable(object userObject)
            {
                return B375.J374;
            }

            public ix1k GetHitTestable(object userObject)
            {
                return Vxka.Yxkf;
            }

            /// <summary>
            /// Every call hands back the one instance passed to the constructor, ignoring context
            /// and oldVisual.
            /// </summary>
            private class FixedVisualCreator : mx2Q
            {
                private readonly Visual visual;

                public FixedVisualCreator(Visual visual)
                {
                    this.visual = visual;
                }

                public Visual CreateVisual(BxAn context)
                {
                    return visual;
                }

                public Visual UpdateVisual(BxAn context, Visual oldVisual)
                {
                    return visual;
                }
            }
        }

        private class DirectDescriptor : TV0D
        {
            /// <summary>
            /// When true, E06I reports an update even for canvas objects that are not Dirty.
            /// </summary>
            private readonly bool alwaysDirty;
            internal DirectDescriptor(bool alwaysDirty)
            {
                this.alwaysDirty = alwaysDirty;
            }

            public ix1k GetHitTestable(object userObject)
            {
                // A user object implementing ix1k acts as its own hit test; otherwise the default
                // is used. The other getters follow the same pattern.
                if (userObject is ix1k result)
                {
                    return result;
                }
                return Vxka.Yxkf;
            }

            public mx2Q GetVisualCreator(object userObject)
            {
                if (userObject is mx2Q result)
                {
                    return result;
                }
                return fx2C.Ex2q;
            }

            public bool E06I(rxOl context, DV0m canvasObject)
            {
                if (!alwaysDirty)
                {
                    return canvasObject.Dirty;
                }
                return true;
            }

            public Lx1I GetBoundsProvider(object userObject)
            {
                if (userObject is Lx1I result)
                {
                    return result;
                }
                return kxT5.CxTQ;
            }

            public v3CP GetVisibilityTestable(object userObject)
            {
                if (userObject is v3CP result)
                {
                    return result;
                }
                return B375.J374;
            }
        }

        private class LookupDescriptor : TV0D
        {
            private readonly bool alwaysDirty;
            public LookupDescriptor(bool alwaysDirty)
            {
                this.alwaysDirty = alwaysDirty;
            }

            public mx2Q GetVisualCreator(object userObject)
            {
                if (userObject is VxaX lookup)
                {
                    // A Lookup result that is null or not of the requested interface falls back to
                    // the default, as does a user object that is not a VxaX.
                    if (!(lookup.Lookup(typeof(mx2Q)) is mx2Q result))
                    {
                        return fx2C.Ex2q;
                    }
                    return result;
                }
                return fx2C.Ex2q;
            }

            public bool E06I(rxOl context, DV0m canvasObject)
            {
                if (!alwaysDirty)
                {
                    return canvasObject.Dirty;
                }
                return true;
            }

            public Lx1I GetBoundsProvider(object userObject)
            {
                if (userObject is VxaX lookup)
                {
                    if (!(lookup.Lookup(typeof(Lx1I)) is Lx1I result))
                    {
                        return kxT5.CxTQ;
                    }
                    return result;
                }
                return kxT5.CxTQ;
            }

            public v3CP GetVisibilityTestable(object userObject)
            {
                if (userObject is VxaX lookup)
                {
                    if (!(lookup.Lookup(typeof(v3CP)) is v3CP result))
                    {
                        return B375.J374;
                    }
                    return result;
                }
                return B375.J374;
            }

            public ix1k GetHitTestable(object userObject)
            {
                if (userObject is VxaX lookup)
                {
                    if (!(lookup.Lookup(typeof(ix1k)) is ix1k result))
                    {
                        return Vxka.Yxkf;
                    }
                    return result;
                }
                return Vxka.Yxkf;
            }
        }
    }

}
