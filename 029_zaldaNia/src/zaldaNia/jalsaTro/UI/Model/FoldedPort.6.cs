/*
 * Pairs a ferhe port with a dummy flag, read back through MasterPort and AtDummy. The flag can be
 * false only through the internal constructor or the view-based one.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
  public struct FoldedPort
  {
    internal readonly ferhe Port;
    internal readonly bool IsDummy;
    internal FoldedPort(ferhe port, bool isDummy)
    {
      this.Port = port;
      this.IsDummy = isDummy;
    }

    public FoldedPort(ferhe masterPort) : this(masterPort, true) { }

    /// <summary>
    /// The dummy flag is the negation of the view's opqcbsrlfr result for the local port's owner,
    /// cast to INode.
    /// </summary>
    public FoldedPort(FoldingView foldedGraph, ferhe localPort) : this(foldedGraph.smdoldlcm<ferhe>(localPort), !foldedGraph.opqcbsrlfr((INode)localPort.Owner)) { }

    public ferhe MasterPort
    {
      get
      {
        return this.Port;
      }
    }
    public bool AtDummy { get { return this.IsDummy; } }
  }
}
