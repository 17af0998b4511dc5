namespace qAP9
{
  public interface Hlxf
  {
    [Ohps]
    qAP9.DqDb mjMG([Ohps] LqyC graph, [Ohps] rAp6 groupNode, [Ohps] qAP9.Cqsf children);
  }
}
