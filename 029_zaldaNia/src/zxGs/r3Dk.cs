/*
 * Extension methods that pass items to exai.Y0LF, choosing the context they are written with.
 */
using System;
using zaldaNia.GraphML;
namespace zxGs
{
    public static class r3Dk
    {
        /// <summary>
        /// If a shared item is set and differs from this one by Equals, the item is written through
        /// a child context with Auto sharing and itself as the shared item; otherwise it uses the
        /// given context.
        /// </summary>
        public static void R3DA<T>([Fxfb] this exai context, [CanBeNull] T item)
        {
            Object sharedItem = context.i0Ln<Object>(kxfZ.hxfU);
            if (sharedItem != null && !sharedItem.Equals(item))
            {
                var newContext = new M3ui(context);
                newContext.v0iU(kVPS.VVPj, GraphMLSharingPolicy.Auto);
                newContext.v0iU<Object>(kxfZ.hxfU, item);
                context.Y0LF(newContext, item);
                return;
            }
            context.Y0LF(context, item);
        }

        /// <summary>
        /// Uses the runtime type t, not the static type, to choose the generic T for R3DA.
        /// </summary>
        public static void A3DT([Fxfb] this exai context, [CanBeNull] object item, [Fxfb] Type t)
        {
            new TypedItemWriter(context).jV6w(t, item);
        }
        private sealed class TypedItemWriter : eV6E<object, object>
        {
            private readonly exai context;
            internal TypedItemWriter(exai context) { this.context = context; }
            public override object Y0H6<T>(object item)
            {
                // The cast to T lets R3DA run with the type chosen by jV6w.
                R3DA(context, (T)item);
                return null;
            }
        }

        /// <summary>
        /// The child context records the original and the replacement as a pair under qxf7, and
        /// only the replacement is written.
        /// </summary>
        public static void a3Dp<T>([Fxfb] this exai context, [CanBeNull] object originalItem, [CanBeNull] T replacement)
        {
            M3ui faked = new M3ui(context);
            faked.v0iU(kxfZ.qxf7, new kxfZ.pVEW(originalItem, replacement));

            context.Y0LF(faked, replacement);
        }
    }
}
