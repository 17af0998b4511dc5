// Stand-in for the protocol framework's base of protocol extensions: a reflection-bound model bound at the top level,
// connected once the same extension is bound on the other side; for an [RdRpc] interface it implements, a proxy of it
// calls the methods through the calls that the reflection activator made.
using System;
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rd.Tasks;

namespace JetBrains.Rd.Reflection
{
  public abstract class RdExtReflectionBindableBase : RdReflectionBindableBase, IRdWireable
  {
    /// <summary>True while the counterpart on the other side is bound too.</summary>
    public IViewableProperty<bool> Connected { get; } = new ViewableProperty<bool>(false);

    internal RdCall<object[], object>[] RpcCalls { get; set; }

    internal MethodInfo[] RpcMethods { get; set; }

    long IRdWireable.RdId => RdId.Value;

    /// <summary>Binds the members, then tells the other side that this side is there.</summary>
    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      var protocol = Protocol;
      protocol.Wire.Advise(lifetime, this);
      lifetime.OnTermination(() => Connected.Value = false);
      protocol.Wire.Send(RdId.Value, writer => { });
    }

    void IRdWireable.OnWireReceived(JetBrains.Util.PersistentMap.UnsafeReader reader) => Connected.Value = true;

    /// <summary>Calls the method of the [RdRpc] interface on the other side: a task of the method's type for a method
    /// that returns one, else the answer once it comes.</summary>
    protected object InvokeRpc(int method, object[] arguments)
    {
      var returnType = RpcMethods[method].ReturnType;
      var answer = RpcCalls[method].Start(arguments);
      if (returnType == typeof(Task))
        return answer;
      var resultType = ReflectionRdActivator.ResultType(returnType);
      if (resultType != null && returnType != resultType)
        return typeof(RdExtReflectionBindableBase).GetMethod(nameof(Cast), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(resultType).Invoke(null, new object[] {answer});
      return answer.GetAwaiter().GetResult();
    }

    private static Task<T> Cast<T>(Task<object> answer) => answer.ContinueWith(done => (T) done.GetAwaiter().GetResult(), TaskContinuationOptions.ExecuteSynchronously);
  }
}
