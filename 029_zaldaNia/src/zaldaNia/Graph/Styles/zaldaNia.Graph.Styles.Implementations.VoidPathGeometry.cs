/*
 * A single shared, empty implementation of Rxmh: the constructor is private, so Instance is the
 * only object, and every member reports nothing, returning null from both u049 overloads and from
 * qSpo, and zero from O04Q.
 */
using System.Reflection;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Graph.Styles
{
  [SingletonSerialization]
  [GraphML(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public sealed class VoidPathGeometry : Rxmh
  {
    [Fxfb]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "Instance")]
    public static readonly Rxmh Instance = new VoidPathGeometry();

    private VoidPathGeometry()
    {
    }

    p3Ts? Rxmh.u049(double a)
    {
      return null;
    }

    p3Ts? Rxmh.u049(int a, double c)
    {
      return null;
    }

    int Rxmh.O04Q()
    {
      return 0;
    }

    dxfu Rxmh.qSpo()
    {
      return null;
    }
  }
}
