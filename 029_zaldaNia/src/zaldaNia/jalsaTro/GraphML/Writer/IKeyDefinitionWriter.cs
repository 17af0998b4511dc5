using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.Utils;


namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Writes GraphML key definitions and data tags for a serialization context.
    /// </summary>
    public interface IKeyDefinitionWriter
    {
        /// <summary>
        /// Retrieves the precedence for the <see cref="M:zaldaNia.GraphML.Writer.IKeySerializerContext`1.CreateKeyDefinitions(zaldaNia.GraphML.Writer.WriteContext{`0})">CreateKeyDefinitions</see> and 
        /// <see cref="M:zaldaNia.GraphML.Writer.IKeySerializerContext`1.CreateDataTag(zaldaNia.GraphML.Writer.WriteContext{`0})">CreateDataTag</see> methods.
        /// </summary>
        WritePrecedence Precedence { get; }

        /// <summary>
        /// Retrieves the key definition attributes, if any are provided for this context.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The context may provide none, one ore more attributes (e.g.:as defined in the .NET framework &lt; 4.0) 
        /// that are used to describe this KeySerializer.
        /// </p>
        /// <p>
        /// For each returned attribute this context will provide <see cref="M:zaldaNia.GraphML.Writer.IKeySerializerContext`1.CreateKeyDefinitions(zaldaNia.GraphML.Writer.WriteContext{`0})">key type definitions</see > 
        /// and a <see cref="M:zaldaNia.GraphML.Writer.IKeySerializerContext`1.CreateDataTag(zaldaNia.GraphML.Writer.WriteContext{`0})">data tag</see > for each embedded jalsaTro object in which this serializer/key instance is used.
        /// </p>
        /// <p>
        /// The values will be used to make the generated key definitions and the data tags readable by
        /// this context itself (round trips).
        /// </p>
        /// </remarks>
        [NotNull]
        IEnumerable<XmlAttributeInfo> KeyDefinitionAttributes { get;}

        /// <summary>
        /// Retrieves the data tag attributes, if any are provided for this context.
        /// </summary>
        /// <remarks>
        /// <p>
        /// The context may provide none, one ore more attributes (e.g.:as defined in the .NET framework &lt; 4.0) 
        /// that are used to describe this KeySerializer.
        /// </p>
        /// <p>
        /// For each returned attribute this context will provide additional data tags in embedded jalsaTro objects. 
        /// The tags contain the respective attribute and the embedded content.
        /// </p>
        /// <p>
        /// Similar to <see cref="P:zaldaNia.GraphML.Writer.IKeySerializerContext`1.KeyDefinitionAttributes">KeyDefinitionAttributes</see>, these values will be used to make
        /// the data tags readable for other applications.
        /// </p>
        /// </remarks>
        [NotNull]
        IEnumerable<XmlAttributeInfo> DataTagAttributes { get;}

        /// <summary>
        /// Decides whether the GraphML data element is left out for this context: <c>true</c> when the
        /// current scope does not apply or the value equals the key's default, so nothing needs writing.
        /// </summary>
        bool RequiresKeyDefinition([NotNull] IWriteContext ctx);

        /// <summary>
        /// Writes the GraphML data element for the given context.
        /// </summary>
        void WriteDataTag([NotNull] IWriteContext ctx);

        /// <summary>
        /// Allows to customize the GraphML default element content indicated by 
        /// <see cref="M:zaldaNia.GraphML.Writer.IKeySerializerContext`1.CreateKeyDefinitions(zaldaNia.GraphML.Writer.WriteContext{`0})">CreateKeyDefinitions</see>.
        /// </summary>
        void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
    }
}
