using System;
using JetBrains.Annotations;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Helper class for creating label parameter provider instances.
    /// </summary>
    public static class aSRw
    {
        /// <summary>
        /// Returns a provider for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the parameters to create.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Jxml DSRx([NotNull] Lx9w owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            return new axmg(owner);
        }

        /// <summary>
        /// Returns a provider for the given owner that uses the given ratios.
        /// </summary>
        /// <param name="owner">The owner of the parameters to create.</param>
        /// <param name="ratios">The ratios to use; if none are given, the provider's defaults apply.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Vxsl GSR3([NotNull] Lx9w owner, [NotNull] params double[] ratios)
        {
            if (owner is null)
            {
                throw new ArgumentNullException("owner");
            }
            // An empty ratios array selects the constructor with built-in defaults instead of
            // passing zero ratios on.
            if (ratios.Length == 0)
            {
                return new jViR(owner);
            }
            return new jViR(owner, ratios);
        }

        /// <summary>
        /// Returns a provider for the given owner that uses the given ratios and settings.
        /// </summary>
        /// <param name="owner">The owner of the parameters to create.</param>
        /// <param name="a">The flag passed on to the provider.</param>
        /// <param name="c">The value passed on to the provider.</param>
        /// <param name="ratios">The ratios to use.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Vxsl zSRV([NotNull] Lx9w owner, bool a, double c, [NotNull] params double[] ratios)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // The cast relies on GSR3 always creating a jViR.
            var finderProvider = (jViR) GSR3(owner, ratios);
            // The value and the flag are set after construction, so the ratios are already in
            // place when they are applied.
            finderProvider.a(c);
            finderProvider.a(a);

            return finderProvider;
        }

        /// <summary>
        /// Combines the given <paramref name="providers"/> in the given order.
        /// </summary>
        /// <param name="providers">The providers to combine.</param>
        /// <returns>The combined provider.</returns>
        [NotNull]
        public static Jxml DSRg([NotNull] System.Collections.Generic.IEnumerable<Jxml> providers)
        {
            if (providers == null)
            {
                throw new ArgumentNullException("providers");
            }
            return new QVUN(providers);
        }

        /// <summary>
        /// Combines the given <paramref name="providers"/> in the given order.
        /// </summary>
        /// <param name="providers">The providers to combine.</param>
        /// <returns>The combined provider.</returns>
        [NotNull]
        public static Jxml JSRS([NotNull] params Jxml[] providers)
        {
            // Unlike DSRg, this overload does no null check of its own.
            return new QVUN(providers);
        }

        /// <summary>
        /// Returns a provider of placement parameters for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the parameters.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Jxml SSR0([NotNull] Lx9w owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            return new Txs7(owner);
        }

        /// <summary>
        /// Returns a provider of placement parameters for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the parameters.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Jxml ESRe([NotNull] Lx9w owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            return new dVie(owner);
        }

        /// <summary>
        /// Returns a provider of placement parameters for the given node.
        /// </summary>
        /// <param name="node">The node to place labels for.</param>
        /// <returns>A provider of placement parameters.</returns>
        [NotNull]
        public static Vxsl mSRM([NotNull] INode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return new LxsN(node);
        }

        /// <summary>
        /// Supports placing labels at the specified <paramref name="candidates"/>.
        /// </summary>
        /// <param name="candidates">The candidate positions.</param>
        /// <returns>An instance that suggests the provided candidates.</returns>
        [NotNull]
        public static Vxsl jSRB(
            [NotNull] params exsO[] candidates)
        {
            // Delegates so that the array and the sequence overloads fill the provider the same
            // way.
            return aSRb(candidates);
        }

        /// <summary>
        /// Supports placing labels at the specified <paramref name="candidates"/>.
        /// </summary>
        /// <param name="candidates">The candidate positions.</param>
        /// <returns>An instance that suggests the provided candidates.</returns>
        [NotNull]
        public static Vxsl aSRb(
            [NotNull] System.Collections.Generic.IEnumerable<exsO> candidates)
        {
            if (candidates == null)
            {
                throw new ArgumentNullException("candidates");
            }
            var candidateFinderProvider = new JViB();
            // Candidates are added in enumeration order, which is the order the provider keeps.
            foreach (var candidateFinder in candidates)
            {
                candidateFinderProvider.a(candidateFinder);
            }
            return candidateFinderProvider;
        }

        /// <summary>
        /// An instance that provides no model parameters.
        /// </summary>
        [NotNull]
        public static readonly Jxml LSRR = new JViB();
    }
}
