using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// An <see cref="IDataAccessor"/> that returns one reusable <see cref="IRankable"/> accessor
    /// for the requested data holder.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The accessor reads int values from the wrapped data accessor and writes them to the wrapped
    /// data writer. Each call to <see cref="Get"/> rebinds the same accessor instance to the given
    /// data holder, so it should be used before the next call.</para>
    /// </remarks>
    public class DualDataProvider : IDataAccessor
    {
        private IDataAccessor reader;
        private IDataWriter writer;
        private ValueAccessor accessor;

        public DualDataProvider(DoubleDataProvider map)
            : this(map, map)
        {
        }

        public DualDataProvider(INodeMap map)
            : this(map, map)
        {
        }

        public DualDataProvider(IEdgeMap map)
            : this(map, map)
        {
        }

        public DualDataProvider(IDataWriter acc, IDataAccessor dp)
        {
            // The single accessor is made once and rebound on every Get, so callers must not keep
            // it across calls.
            this.accessor = new ValueAccessor(this);
            this.reader = dp;
            this.writer = acc;
        }

        public virtual object Get(object dataHolder)
        {
            // Rebinding overwrites the holder of any accessor handed out earlier, since it is the
            // same instance.
            this.accessor.currentHolder = dataHolder;
            return this.accessor;
        }

        /// <summary>
        /// The typed getters are stubs that ignore the holder; values are read only through the
        /// accessor returned by Get.
        /// </summary>
        public virtual bool GetBool(Object dataHolder)
        {
            return false;
        }

        public virtual double GetDouble(Object dataHolder)
        {
            return 0;
        }

        public virtual int GetInt(Object dataHolder)
        {
            return 0;
        }

        internal sealed class ValueAccessor : IRankable
        {
            internal object currentHolder;
            private readonly DualDataProvider owner;

            public int Value
            {
                get
                {
                    // Reading needs both a bound holder and a reader, and writing needs a writer,
                    // otherwise the access throws.
                    if (currentHolder == null || this.owner.reader == null)
                    {
                        throw new InvalidOperationException();
                    }
                    return this.owner.reader.GetInt(currentHolder);
                }
                set
                {
                    if (currentHolder == null || this.owner.writer == null)
                    {
                        throw new InvalidOperationException();
                    }
                    this.owner.writer.SetInt(currentHolder, value);
                }
            }

            /// <summary>
            /// Bound means readable; a provider with only a writer reports false even after Get.
            /// </summary>
            public bool IsBound()
            {
                return currentHolder != null && this.owner.reader != null;
            }

            internal ValueAccessor(DualDataProvider owner)
            {
                this.owner = owner;
            }
        }
    }
}
