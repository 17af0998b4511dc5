namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System;
	using System.Windows;

	/// <summary>
	/// Helper methods for cloning values.
	/// </summary>
	internal static class CloneHelper
	{
		/// <summary>
		/// Clones the given <see cref="ICloneable"/>.
		/// </summary>
		public static T CloneCloneable<T>(T value) where T : class, ICloneable
		{
			// Null stays null rather than throwing.
			if (value == null)
			{
				return default(T);
			}
			return (T) value.Clone();
		}

		/// <summary>
		/// Clones the given <see cref="Freezable"/> unless it is frozen.
		/// </summary>
		public static T CloneFreezable<T>(T value) where T : Freezable
		{
			if (value == null)
			{
				return default(T);
			}
			// A frozen Freezable cannot be changed, so sharing it is equivalent to copying it.
			if (value.IsFrozen)
			{
				return value;
			}
			return (T) value.Clone();
		}

		/// <summary>
		/// Clones the given value if it is an <see cref="ICloneable"/> or a <see cref="Freezable"/>;
		/// otherwise returns the value itself.
		/// </summary>
		public static T CloneValue<T>(T value) where T : class
		{
			// ICloneable is checked first, so a value implementing both is cloned through
			// ICloneable. Null matches neither test and is returned as is.
			if (value is ICloneable)
			{
				return (T) CloneCloneable((ICloneable) value);
			}
			if (value is Freezable)
			{
				return CloneFreezable(value as Freezable) as T;
			}
			return value;
		}
	}
}
