using System;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Exception for invalid states while processing xaml data in GraphML files
  /// </summary>
  public class XamlStateException : InvalidOperationException
  {
    /// <summary>
    /// Create a new instance of XamlStateException with an empty message
    /// </summary>
    public XamlStateException()
    {
      
    }

    /// <summary>
    /// Create a new instance of XamlStateException with a given <paramref name="message"/>
    /// </summary>
    /// <param name="message"></param>
    public XamlStateException(string message) : base(message)
    {
      
    }
  }
}
