using System;

namespace zxGs
{
   /// <summary>
   /// Implements <see cref="jVVj"/>
   /// </summary>
   internal sealed class MultiFrameDoubleAnimation : jVVj
  {
    [CanBeNull]
    private CVg8 callback;
    private readonly TimeSpan preferredDuration;
	  /// <summary>
	  /// Initializes a new instance of the <see cref="MultiFrameDoubleAnimation"/> class.
	  /// </summary>
	  /// <param name="callback">
	  ///     The callback to be called once per frame.
	  /// </param>
	  /// <param name="animationDuration">
	  ///     The total duration of the animation.
	  /// </param>
    public MultiFrameDoubleAnimation([CanBeNull] CVg8 callback, TimeSpan animationDuration)
	  {
      this.callback = callback;
	    this.preferredDuration = animationDuration;
	  }
		/// <inheritdoc />
		public void Initialize()
		{
			// nothing to do
		}

		/// <inheritdoc />
		public void Animate(double x)
		{
			// The null check keeps Animate harmless once CleanUp has run.
			if (this.callback != null) 
				this.callback(x);
		}

		/// <inheritdoc />
		public void CleanUp()
		{
			// Dropping the callback here means a later Animate call after clean-up does nothing
			// instead of calling into the released callback.
			this.callback = null;
		}

		/// <inheritdoc />
		public TimeSpan PreferredDuration => this.preferredDuration;
	}
}
