using qAP9;
namespace qAP9 {
	public class Nq41 : dq4m {
		/// <summary>
		/// Initializes a new instance with the specified shared label
		/// position, size, owner, and user data object.
		/// </summary>
		/// <param name="pos">Position where the shared label is to be placed.</param>
		/// <param name="size">Determines the size of the label.</param>
		/// <param name="param">The user data object that is encapsulated in the shared label.</param>
		/// <param name="owner">The owner node of this shared label instance.</param>
		public Nq41([NotNull] fhpl pos, [NotNull] Bhm5 size, [NotNull] object param, [NotNull] PAYe owner, bool flag = false) : base(pos, size, param, (CAY2)owner, flag) {
		}
		/// <summary>
		/// Initializes a new instance with the specified shared label
		/// bounds, owner, and user data object.
		/// </summary>
		/// <param name="labelBox">
		/// A rectangle that contains both the location (origin) and the size (width and height) of
		/// this shared label.
		/// </param>
		/// <param name="param">The user data object that is encapsulated in the shared label.</param>
		/// <param name="owner">The owner node of this shared label instance.</param>
		public Nq41([NotNull] nhmK labelBox, [NotNull] object param, [NotNull] PAYe owner, bool flag = false) : base(labelBox, param, (CAY2)owner, flag) {
		}
	}
}
