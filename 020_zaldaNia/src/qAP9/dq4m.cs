using qAP9;
namespace qAP9 {
	public class dq4m : pAuO {
		private nhmK bounds;
		private vAxE box;
		private object userData;
		private CAY2 ownerNode;
		private bool placed;
		private double intervalValue;
		private bool labelFlag;
		private double xValue = 1d;
		private double yValue = 1d;
		/// <summary>
		/// Initializes a new instance with the specified shared label
		/// position, size, owner, and user data object.
		/// </summary>
		/// <param name="pos">Position where the shared label is to be placed.</param>
		/// <param name="size">Determines the size of the label.</param>
		/// <param name="param">The user data object that is encapsulated in the shared label.</param>
		/// <param name="owner">The owner node of this shared label instance.</param>
		public dq4m([NotNull] fhpl pos, [NotNull] Bhm5 size, [NotNull] object param, [NotNull] CAY2 owner, bool flag = false) {
			bounds = new nhmK(pos.rhp3, pos.LhpO + size.rhmJ, size.EhmX, size.rhmJ);
			userData = param;
			ownerNode = owner;
			labelFlag = flag;
		}
		/// <summary>
		/// Initializes a new instance with the specified bounds, owner and
		/// user data object.
		/// </summary>
		/// <param name="labelBox">A rectangle that contains the location and size of the label box.</param>
		/// <param name="param">user data object the label is to encapsulate.</param>
		/// <param name="owner">The owner node of this shared label instance.</param>
		public dq4m([NotNull] nhmK labelBox, [NotNull] object param, [NotNull] CAY2 owner, bool flag = false) {
			bounds = labelBox;
			userData = param;
			ownerNode = owner;
			labelFlag = flag;
		}
		public virtual double qjD6() {
			return intervalValue;
		}
		public virtual void ijDv(double value) {
			if (value < 0d || value > 1d) {
				throw new System.ArgumentException("Value does not lie in interval [0,1]");
			}
			intervalValue = value;
		}
		/// <summary>
		/// Returns the user data object that is encapsulated in the shared label.
		/// </summary>
		[NotNull]
		public virtual object djeQ {
			get {
				return userData;
			}
		}
		/// <summary>
		/// Returns the location of the shared label.
		/// </summary>
		[NotNull]
		public virtual fhpl NjDB {
			get {
				vAxE orientedBox = GetOrientedBox(bounds);
				if (orientedBox != null) {
					return orientedBox.Location;
				}
				return bounds.Oje4.Location;
			}
		}
		[NotNull]
		public virtual Bhm5 lj5o {
			get {
				return Oje4;
			}
		}
		/// <summary>
		/// The X-coordinate position of the shared label.
		/// </summary>
		public virtual double X {
			get {
				return NjDB.X;
			}
		}
		/// <summary>
		/// Returns the Y-coordinate position of the shared label.
		/// </summary>
		public virtual double Y {
			get {
				return NjDB.Y;
			}
		}
		/// <summary>
		/// Returns the width of the shared label.
		/// </summary>
		public virtual double Aj2A {
			get {
				return lj5o.Width;
			}
		}
		/// <summary>
		/// Returns the height of the shared label.
		/// </summary>
		public virtual double Vj2V {
			get {
				return lj5o.Height;
			}
		}
		/// <summary>
		/// Returns the box of this shared label.
		/// </summary>
		[NotNull]
		public virtual vAxE Oje4 {
			get {
				if (box == null) {
					vAxE orientedBox = GetOrientedBox(bounds);
					if (orientedBox == null) {
						box = bounds.Oje4;
					}
					else {
						box = orientedBox;
					}
				}
				return box;
			}
		}
		/// <summary>
		/// Returns the bounds of this shared label instance.
		/// </summary>
		[NotNull]
		public virtual nhmK FjDe {
			get {
				return bounds;
			}
		}
		private static vAxE GetOrientedBox(nhmK labelBounds) {
			if (labelBounds.BYvb() == 0d && labelBounds.lYvM() == 0d) {
				return null;
			} else if (labelBounds.BYvb() == -1d && labelBounds.lYvM() == 0d) {
				double x = labelBounds.qYv6() - labelBounds.Vj2V;
				double y = labelBounds.QYvB() - labelBounds.Aj2A;
				double height = labelBounds.Aj2A;
				double width = labelBounds.Vj2V;
				return new vAxE(x, y, width, height);
			} else if (labelBounds.BYvb() == 0d && labelBounds.lYvM() == -1d) {
				double x = labelBounds.qYv6();
				double y = labelBounds.QYvB() - labelBounds.Vj2V;
				double height = labelBounds.Vj2V;
				double width = labelBounds.Aj2A;
				return new vAxE(x, y, width, height);
			} else if (labelBounds.BYvb() == 1d && labelBounds.lYvM() == 0d) {
				double x = labelBounds.qYv6();
				double y = labelBounds.QYvB();
				double height = labelBounds.Aj2A;
				double width = labelBounds.Vj2V;
				return new vAxE(x, y, width, height);
			} else if (labelBounds.BYvb() == 0d && labelBounds.lYvM() == 1d) {
				double x = labelBounds.qYv6() - labelBounds.Aj2A;
				double y = labelBounds.QYvB();
				double height = labelBounds.Vj2V;
				double width = labelBounds.Aj2A;
				return new vAxE(x, y, width, height);
			}
			return null;
		}
		/// <summary>
		/// Returns the shared label owner node.
		/// </summary>
		[NotNull]
		public virtual CAY2 Owner {
			get {
				return ownerNode;
			}
		}
		public virtual bool fjDi() {
			return labelFlag;
		}
		public virtual void bjDM() {
			ownerNode.djeQ = userData;
			ownerNode.CjeS.cY6s(bounds);
			placed = true;
		}
		public virtual double VjD7() {
			return xValue;
		}
		public virtual void djDk(double value) {
			if (value < 0d || value > 1d) {
				throw new System.ArgumentException();
			}
			xValue = value;
		}
		public virtual double KjDd() {
			return yValue;
		}
		public virtual void djDx(double value) {
			if (value < 0d || value > 1d) {
				throw new System.ArgumentException();
			}
			yValue = value;
		}
		public virtual double MjD5() {
			return xValue + yValue;
		}
		/// <summary>
		/// Returns whether the label has been placed.
		/// </summary>
		public virtual bool TjDW() {
			return placed;
		}
		public override string ToString() {
			return "Label: " + ownerNode.ToString() + " Location: " + NjDB.ToString();
		}
	}
}
