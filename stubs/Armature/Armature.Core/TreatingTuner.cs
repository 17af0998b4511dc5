// Replacement for the Armature library's start of a registration: how the type is made.
using System;

namespace Armature.Core
{
  public sealed class TreatingTuner<T>
  {
    private readonly Registration myRegistration;

    internal TreatingTuner(Registration registration)
    {
      myRegistration = registration;
    }

    /// <summary>The type itself is created through its constructor.</summary>
    public CreationTuner AsIs() => new CreationTuner(myRegistration);

    /// <summary>The implementation is built: by its own registration when it has one, else created.</summary>
    public CreationTuner AsCreated<TImplementation>() where TImplementation : T
    {
      myRegistration.Implementation = typeof(TImplementation);
      myRegistration.Redirect = true;
      return new CreationTuner(myRegistration);
    }

    /// <summary>The implementation is built by its own registration.</summary>
    public CreationTuner As<TImplementation>() where TImplementation : T => AsCreated<TImplementation>();

    /// <summary>As AsIs, with the values for the constructor's parameters.</summary>
    public CreationTuner UsingParameters(params object[] values) => AsIs().UsingParameters(values);

    public void AsInstance(T instance) => myRegistration.SetInstance(instance);

    public CreationTuner AsCreatedWith(Func<T> create)
    {
      myRegistration.Factory = _ => create();
      return new CreationTuner(myRegistration);
    }

    /// <summary>Made by the function from the registration's value of the argument's type, else what the builder builds.</summary>
    public CreationTuner AsCreatedWith<T1>(Func<T1, T> create)
    {
      myRegistration.Factory = get => create((T1) get(typeof(T1)));
      return new CreationTuner(myRegistration);
    }

    public CreationTuner AsCreatedWith<T1, T2>(Func<T1, T2, T> create)
    {
      myRegistration.Factory = get => create((T1) get(typeof(T1)), (T2) get(typeof(T2)));
      return new CreationTuner(myRegistration);
    }
  }
}
