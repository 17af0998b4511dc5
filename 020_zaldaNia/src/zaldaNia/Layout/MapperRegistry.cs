using System;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout
{
    /// <summary>
    /// Provides a strongly typed mapper key for nodes.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class NodeMapper<TValue> : MapperBase<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public NodeMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal NodeMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for edges.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class EdgeMapper<TValue> : MapperBase<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public EdgeMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal EdgeMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for the graph.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class GraphMapper<TValue> : MapperBase<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public GraphMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal GraphMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for edge labels.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class EdgeLabelMapper<TValue> : LabelMapper<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public EdgeLabelMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal EdgeLabelMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for labels.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class LabelMapper<TValue> : MapperBase<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public LabelMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal LabelMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for node labels.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class NodeLabelMapper<TValue> : LabelMapper<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public NodeLabelMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal NodeLabelMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }

    /// <summary>
    /// Provides a strongly typed mapper key for graph objects.
    /// </summary>
    /// <typeparam name="TValue">
    /// The type for the value.
    /// </typeparam>
    public class GraphObjectMapper<TValue> : MapperBase<TValue>
    {
        /// <summary>
        /// Creates a new instance of the strongly typed mapper class and defines its name and the declaring type.
        /// </summary>
        /// <param name="declaringType">
        /// The declaring type.
        /// </param>
        /// <param name="name">
        /// A name for this mapper.
        /// </param>
        public GraphObjectMapper([CanBeNull] Type declaringType, [CanBeNull] String name)
            : base(declaringType, name)
        { }


        internal GraphObjectMapper([CanBeNull] Type declaringType, String name, [CanBeNull] String description)
            : base(declaringType, name, description)
        {
        }
    }
}
