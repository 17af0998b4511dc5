using System;
using System.IO;
using System.Runtime.Serialization;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// May be thrown during the parsing of a document.
  /// </summary>
  [Serializable]
  public class GraphMLParseException : IOException
  {
    /// <summary>
    /// Instantiates a new instance of <see cref="GraphMLParseException"/>
    /// </summary>
    public GraphMLParseException()
    {
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="GraphMLParseException"/>
    /// </summary>
    /// <param name="message"></param>
    public GraphMLParseException(string message) : base(message)
    {
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="GraphMLParseException"/>
    /// </summary>
    /// <param name="message"></param>
    /// <param name="inner"></param>
    public GraphMLParseException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="GraphMLParseException"/>
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected GraphMLParseException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
