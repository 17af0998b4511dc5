using System;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The base URI of the document being read or written, handed to markup extensions and
  /// converters that resolve relative resource URIs.
  /// </summary>
  public sealed class BaseUriContext : IUriContext
  {
    public Uri BaseUri { get; set; }
  }
}
