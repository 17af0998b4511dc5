using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace zaldaNia.Support
{
    /// <summary>
    /// Invokes generic methods whose type arguments are only known at runtime
    /// (e.g. by calling <seealso cref="InvokeM1"/>).
    /// <para>Use a subclass for specific parameters or to provide the generic methods.
    /// Note that the invocation methods are cached per type argument combination of this class.
    /// </para>
    /// </summary>
    public class GenericMethodInvoker<TResult, TParam>
    {
        /// <summary>
        /// Method with a single generic type parameter.
        /// </summary>
        [DisplayName("M1")]
        public virtual TResult M1<T>(TParam param)
        {
            // Default body; a subclass overrides this, and InvokeM1 dispatches to whichever
            // override the runtime type provides because the cached MethodInfo is virtual.
            return default(TResult);
        }

        /// <summary>
        /// Method with two consecutive generic type parameters.
        /// </summary>
        [DisplayName("M2")]
        public virtual TResult M2<T1, T2>(TParam param)
        {
            return default(TResult);
        }

        /// <summary>
        /// Method with three consecutive generic type parameters.
        /// </summary>
        [DisplayName("M3")]
        public virtual TResult M3<T1, T2, T3>(TParam param)
        {
            return default(TResult);
        }

        /// <summary>
        /// One slot per "MN" method, filled once per closed generic type, since each TResult/TParam
        /// combination gets its own static field.
        /// </summary>
        private static MethodInfo[] methods;

        /// <summary>
        /// Lazy fill with no locking; concurrent first calls may each build the array, and it is
        /// published only after its slots are filled.
        /// </summary>
        private static void CacheInvocationMethods()
        {
            // Only fills once; later calls reuse the array even if a subclass declares further
            // methods, because the search is on this base type only.
            if (methods == null)
            {
                // use one slot per "MN" method
                var filled = new MethodInfo[3];

                // search all declared and public instance methods
                var typeMethods = typeof (GenericMethodInvoker<TResult, TParam>).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                // iterate over the found methods
                foreach (var methodInfo in typeMethods)
                {
                    // check if the method has the DisplayNameAttribute
                    var attr = Attribute.GetCustomAttribute(methodInfo, typeof(DisplayNameAttribute), true) as DisplayNameAttribute;

                    // check if the display name has the structure "M[0-9]"
                    if (attr != null && attr.DisplayName.Length == 2)
                    {
                        // Only two-character names starting with "M" are used; the digit maps to a
                        // slot, e.g. "M2" gives '2' - '1' = 1.
                        var name = attr.DisplayName;
                        // A digit of 0 or above 3 would index outside the three slots and throw.
                        if (name.StartsWith("M"))
                        {
                            // store the method 
                            filled[name[1] - '1'] = methodInfo;
                        }
                    }
                }
                Volatile.Write(ref methods, filled);
            }
        }

        /// <summary>
        /// Dynamically calls M1 with the given type parameters.
        /// </summary>
        /// <param name="typeParam">The first type the M1 method will be invoked with.</param>
        /// <param name="param">The parameter of the method.</param>
        /// <returns>The result of the method.</returns>
        public TResult InvokeM1(Type typeParam, TParam param)
        {
            CacheInvocationMethods();
            // MakeGenericMethod throws if the type argument violates a constraint of M1; Invoke
            // wraps exceptions thrown by the method in a TargetInvocationException.
            var genericMethod = methods[0].MakeGenericMethod(typeParam);
            // The cast unboxes or converts the boxed result; a null result cast to a value type
            // TResult throws.
            return (TResult)genericMethod.Invoke(this, new object[] { param });
        }

        /// <summary>
        /// Dynamically calls M2 with the given type parameters.
        /// </summary>
        /// <param name="typeParam1">The first type the M2 method will be invoked with.</param>
        /// <param name="typeParam2">The second type the M2 method will be invoked with.</param>
        /// <param name="param">The parameter of the method.</param>
        /// <returns>The result of the method.</returns>
        public TResult InvokeM2(Type typeParam1, Type typeParam2, TParam param)
        {
            CacheInvocationMethods();
            // Two type arguments are required, matching M2's arity; a different count throws.
            var genericMethod = methods[1].MakeGenericMethod(typeParam1, typeParam2);
            return (TResult)genericMethod.Invoke(this, new object[] { param });
        }

        /// <summary>
        /// Dynamically calls M3 with the given type parameters.
        /// </summary>
        /// <param name="typeParam1">The first type the M3 method will be invoked with.</param>
        /// <param name="typeParam2">The second type the M3 method will be invoked with.</param>
        /// <param name="typeParam3">The third type the M3 method will be invoked with.</param>
        /// <param name="param">The parameter of the method.</param>
        /// <returns>The result of the method.</returns>
        public TResult InvokeM3(Type typeParam1, Type typeParam2, Type typeParam3,  TParam param)
        {
            CacheInvocationMethods();
            // Three type arguments are required, matching M3's arity.
            var genericMethod = methods[2].MakeGenericMethod(typeParam1, typeParam2, typeParam3);
            return (TResult)genericMethod.Invoke(this, new object[] { param });
        }
    }
}
