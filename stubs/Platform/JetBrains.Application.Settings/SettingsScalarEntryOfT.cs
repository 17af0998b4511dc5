// Stand-in for the platform's description of a scalar settings entry of values of TValue: the member of its key class,
// and the lambda that names it.
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsScalarEntry<TValue> : SettingsScalarEntry
  {
    public SettingsScalarEntry(MemberInfo member, LambdaExpression lambda) : base(member)
    {
      Lambda = lambda;
    }

    public LambdaExpression Lambda { get; }
  }
}
