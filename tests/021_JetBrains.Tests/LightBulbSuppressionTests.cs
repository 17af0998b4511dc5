/*
 * Checks the light bulb suppression service that a Visual Studio 2019 solution container exposes.
 * A type with the assembly and type name of Visual Studio's C++ action base is emitted at run
 * time, and Moq makes actions of that type whose public ActionName field is set by reflection. One
 * such action and one plain mocked action are suppressed, then fresh instances are asked about: a
 * C++ action matches by its ActionName, so another name of the same type stays unsuppressed, while
 * a plain action matches by its display text.
 */
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs15.LightBulbs;
using Microsoft.VisualStudio.Language.Intellisense;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class LightBulbSuppressionTests
  {
    /// <summary>Visual Studio's C++ actions of one type are suppressed one by one, by the name that each carries; other
    /// actions by their type and text.</summary>
    [Test]
    public void CppActionsOfOneTypeAreSuppressedOneByOne()
    {
      // Disposing the definition at the end of the method terminates the lifetime that the shell
      // and solution containers are made with.
      using var lifetime = new LifetimeDefinition();
      var solution = new VisualStudio2019(lifetime.Lifetime).OpenSolution(lifetime.Lifetime);
      var suppression = solution.GetComponents<VsLightBulbSuppressService15>().Single();
      // Both C++ actions share this one emitted type, so the only thing that tells them apart is
      // their ActionName value.
      var cppAction = CppActionType();
      var addInclude = CppAction(cppAction, "Add #include");
      var createDefinition = CppAction(cppAction, "Create definition");
      var rename = Mock.Of<ISuggestedAction>(action => action.DisplayText == "Rename");

      suppression.Suppress(addInclude);
      suppression.Suppress(rename);

      // A new instance with the same name, not the suppressed object itself, so the check cannot
      // pass by reference equality.
      Assert.That(suppression.IsSuppressed(CppAction(cppAction, "Add #include")), Is.True);
      Assert.That(suppression.IsSuppressed(createDefinition), Is.False);
      Assert.That(suppression.IsSuppressed(Mock.Of<ISuggestedAction>(action => action.DisplayText == "Rename")), Is.True);
      Assert.That(suppression.IsSuppressed(Mock.Of<ISuggestedAction>(action => action.DisplayText == "Inline")), Is.False);
    }

    /// <summary>The base type of Visual Studio's C++ actions, in an assembly of the name that Visual Studio's has.</summary>
    private static System.Type CppActionType()
    {
      // Run access keeps the assembly in memory only; it is never saved to disk.
      var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Microsoft.VisualStudio.VisualC.Utilities"), AssemblyBuilderAccess.Run);
      var type = assembly.DefineDynamicModule("Utilities").DefineType("Microsoft.VisualStudio.VC.BaseSuggestedAction", TypeAttributes.Public | TypeAttributes.Class);
      // A public instance field, so that GetField("ActionName") in CppAction finds it on the type.
      type.DefineField("ActionName", typeof(string), FieldAttributes.Public);
      type.DefineDefaultConstructor(MethodAttributes.Public);
      return type.CreateType();
    }

    private static ISuggestedAction CppAction(System.Type type, string name)
    {
      // The mock type is built by reflection because the base type exists only at run time; Moq's
      // proxy derives from it and needs the public default constructor defined above.
      var mock = (Mock) System.Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
      // As adds the interface to the proxy, and Moq accepts that only before Object is first read,
      // which is why it comes before Object here.
      var action = mock.As<ISuggestedAction>().Object;
      // The field is inherited from the emitted type, so setting it through that type's FieldInfo
      // on the proxy instance works.
      type.GetField("ActionName").SetValue(action, name);
      return action;
    }
  }
}
