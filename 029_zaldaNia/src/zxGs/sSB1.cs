using System.Linq;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;

namespace zxGs
{
    /// <summary>
    /// Supplies the label model parameter, style and size for labels that are added or edited.
    /// </summary>
    public class sSB1 : tVZu
    {
        /// <summary>
        /// Gets or sets the graph that is used to determine the label defaults.
        /// </summary>
        /// <remarks>
        /// If no graph is set, the graph is looked up from the context.
        /// </remarks>
        [CanBeNull]
        public ox6I Graph { get; set; }

        /// <summary>
        /// Fills in the defaults for a label that is about to be added. The model parameter falls
        /// back to the free label model and the style to the void style, so neither is ever null.
        /// The size is looked up with no label, because none exists yet.
        /// </summary>
        public virtual void S07T([NotNull] gVLN args)
        {
            args.gVLh = I0pB(args.Context, args.Owner) ?? FreeLabelModel.Instance.V0LJ();
            args.IVLX = O0pM(args.Context, args.Owner) ?? VoidLabelStyle.Instance;
            args.pVLs = K0Uh(args.Context, null);
            args.lVLJ(true);
        }

        /// <summary>
        /// Edits the owner's first label when it has one. When the owner has no labels, or there is
        /// no owner, the same defaults as for adding are supplied instead.
        /// </summary>
        public virtual void z07p([NotNull] gVLN args)
        {
            if (args.Owner != null)
            {
                if (args.Owner.Labels.Count > 0)
                {
                    // Only index 0 is ever chosen, so an owner with several labels always edits
                    // its first one.
                    args.Label = args.Owner.Labels[0];
                    args.lVLJ(true);
                }
                else
                {
                    args.gVLh = I0pB(args.Context, args.Owner) ?? FreeLabelModel.Instance.V0LJ();
                    args.IVLX = O0pM(args.Context, args.Owner) ?? VoidLabelStyle.Instance;
                    args.pVLs = K0Uh(args.Context, args.Label);
                    args.lVLJ(true);
                }
                return;
            }

            // add placeholder
            args.gVLh = I0pB(args.Context, args.Owner) ?? FreeLabelModel.Instance.V0LJ();
            args.IVLX = O0pM(args.Context, args.Owner) ?? VoidLabelStyle.Instance;
            args.pVLs = K0Uh(args.Context, args.Label);
            args.lVLJ(true);
        }

        /// <summary>
        /// Gets the size to use for the given label.
        /// </summary>
        /// <param name="context">The context of the current edit.</param>
        /// <param name="label">The label to retrieve the size for.</param>
        /// <returns>A size, or <see langword="null"/> if no size should be applied.</returns>
        protected virtual SizeD? K0Uh([NotNull] ex9E context, [CanBeNull] sxyv label)
        {
            return null;
        }

        /// <summary>
        /// Returns the graph's default label style for edge or node owners. Any other owner, or no
        /// graph, yields null and the caller falls back to the void style.
        /// </summary>
        [CanBeNull]
        protected virtual WxZ6 O0pM([NotNull] ex9E context, [CanBeNull] zxZu owner)
        {
            // A graph set on this instance takes precedence over one found through the context.
            var graph = Graph ?? context.Lookup(typeof(ox6I)) as ox6I;
            if (graph != null)
            {
                if (owner is txO9)
                {
                    return graph.M0lp.Labels.I0y5(owner);
                }
                if (owner is INode)
                {
                    return graph.w0lk.Labels.I0y5(owner);
                }
            }
            return null;
        }

        [CanBeNull]
        protected virtual Tx8L I0pB([NotNull] ex9E context, [CanBeNull] zxZu owner)
        {
            var graph = Graph ?? context.Lookup(typeof(ox6I)) as ox6I;
            // With no defaults for the owner, the null-conditional call returns null and the
            // caller uses the free model.
            var factory = GetLabelDefaults(graph, owner);
            return factory?.i0y4(owner);
        }

        [CanBeNull]
        private static kxlL GetLabelDefaults([CanBeNull] ox6I graph, [CanBeNull] zxZu owner)
        {
            if (graph != null)
            {
                if (owner is INode)
                {
                    return graph.w0lk.Labels;
                }
                if (owner is txO9)
                {
                    return graph.M0lp.Labels;
                }
                // This branch is reached only when the owner is neither an INode nor a txO9, so
                // the inner checks test the owner of the port instead.
                if (owner is YxZ2 port)
                {
                    if (port.Owner is INode)
                    {
                        return graph.w0lk.Ports.Labels;
                    }
                    if (port.Owner is txO9)
                    {
                        return graph.M0lp.Ports.Labels;
                    }
                }
            }
            return null;
        }
    }
}
