// Stand-in for the platform's validators of a property, put on fluently: one that keeps a property set once only hands
// the property on (the stand-ins' properties validate nothing).
namespace JetBrains.DataFlow
{
  public static class PropertyValidatorFluent
  {
    public static Property<T> EnsureInitonly<T>(Property<T> property) => property;
  }
}
