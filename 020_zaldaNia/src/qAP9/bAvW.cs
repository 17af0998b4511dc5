/*
 * Returns the node's layout directly from configuration.b(node), without adjusting it.
 */
namespace qAP9
{
  using zaldaNia.Algorithms;
  
  
  internal class bAvW : MA6T
  {

    public virtual DAEp hjMR(rAp6 node, GABk configuration)
    {
      return configuration.b(node);
    }
  }
}
