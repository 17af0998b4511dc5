using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
    /// <summary>
    /// Adapter class that can be used as a base for simple implementations of
    /// {@link DataProvider}.
    /// </summary>
    /// <remarks>
    /// Subclasses that intend to provide special versions of the data returned, should 
    ///  override one or more of the methods provided in the class to return instances of the 
    /// preferred value type. For primitive valued data providers, respective primitive value
    ///  type methods should be overridden in favor of the generic version.
    /// 
    /// This class provides a default implementation of the 
    /// {@link DataProvider#isDefaultBool(Object) isDefaultBool} method.
    /// </remarks>
    public abstract class DataAccessor : IDataProvider
    {

        /// <summary>
        /// Gets the stored data item, i.e. non-primitive value type instances are 
        /// returned directly.
        /// </summary>
        /// <remarks>
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// Please be aware that the return value should never be <see langword="null"/> for non-default values!
        /// </remarks>
        /// <param name="dataHolder">a non-<see langword="null"/> item such as an 
        /// instance of {@link ai.algo.layout.LayoutGraph}, {@link Node} etc.</param>
        /// <returns>a non-<see langword="null"/> item, that is always an instance of the 
        /// value type.</returns>
        /// <exception cref="NotSupportedException">if the data cannot be returned as 
        /// non-primitive instance.</exception>
        public virtual object Get(object dataHolder)
        {
            // Refusing rather than returning null keeps the non-null rule in the remarks: a caller
            // gets an exception here and never a null that could pass for a stored value. A
            // subclass that supports object values must override this, and must box primitive
            // values itself if it wants them readable here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the primitive int value for the specified item.
        /// </summary>
        /// <remarks>
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </remarks>
        /// <param name="dataHolder">a non-<see langword="null"/> item such as an 
        /// instance of {@link ai.algo.layout.LayoutGraph}, {@link Node} etc.</param>
        /// <returns>the data value that has been stored at the specified data holding item.</returns>
        /// <exception cref="NotSupportedException">if the data cannot be returned as 
        /// primitive int value.</exception>
        public virtual int GetInt(object dataHolder)
        {
            // No conversion from Get is attempted, so a subclass overriding only Get still refuses
            // int reads; each value kind it supports needs its own override.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the primitive double value for the specified item.
        /// </summary>
        /// <remarks>
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </remarks>
        /// <param name="dataHolder">a non-<see langword="null"/> item such as an 
        /// instance of {@link ai.algo.layout.LayoutGraph}, {@link Node} etc.</param>
        /// <returns>the data value that has been stored at the specified data holding item.</returns>
        /// <exception cref="NotSupportedException">if the data cannot be returned as 
        /// primitive double value.</exception>
        public virtual double GetDouble(object dataHolder)
            {
                // Same rule as GetInt: double reads are never derived from Get or GetInt.
                throw new NotSupportedException();
            }

        /// <summary>
        /// Gets the primitive bool value for the specified item.
        /// </summary>
        /// <remarks>
        ///  This implementation throws a <see cref="NotSupportedException"/>.
        /// </remarks>
        /// <param name="dataHolder">a non-<see langword="null"/> item such as an 
        /// instance of {@link ai.algo.layout.LayoutGraph}, {@link Node} etc.</param>
        /// <returns>the data value that has been stored at the specified data holding item.</returns>
        /// <exception cref="NotSupportedException">if the data cannot be returned as 
        /// primitive bool value.</exception>
        public virtual bool GetBool(object dataHolder)
        {
            // Bool reads fail until a subclass overrides this, even when IsDefaultBool has been
            // overridden.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns whether the bool value stored for the given item is a default value.
        /// </summary>
        /// <remarks>
        /// This implementation returns <see langword="false"/> in all cases.
        /// This method should be overridden if data provider can be set to a
        /// specific default value.
        /// </remarks>
        /// <param name="dataHolder">a non-<see langword="null"/> item such as an 
        /// instance of LayoutGraph, Node etc.</param>
        /// <returns><code>true</code> if the value for the specified item is 
        ///     the same value as passed to setDefaultBool and <code>false</code> otherwise.
        /// </returns>
        public virtual bool IsDefaultBool(object dataHolder)
        {
            // Answering false for every item is the base rule, so a subclass that never overrides
            // this reports no value as a default, even when GetBool would return the same value
            // for every item. Override it together with GetBool whenever a default can be set, or
            // callers cannot tell default values from stored ones.
            return false;
        }

        /// <summary>
        /// Protected because the class is abstract; only subclasses construct it, and there is no
        /// state to set up.
        /// </summary>
        protected DataAccessor()
        {
        }
    }
}
