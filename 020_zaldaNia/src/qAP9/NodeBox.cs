namespace qAP9 {
	internal class NodeBox : AAEX {
		private readonly qAKz node;

		internal NodeBox(qAKz node, bool enabled) : base(enabled) {
			this.node = node;
			if (enabled && node.Bj7v() == 0) {
				a(true);
			}
		}

		internal NodeBox(qAKz node, bool enabled, Lqf3 value) : this(node, enabled) {
			a(value);
		}

		internal virtual qAKz GetNode() {
			return node;
		}

		public override bool kjMC() {
			return node.Bj7v() == Il6E.Wl6q;
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bw() {
			return node.ljNy();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bx() {
			return node.ajN4();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double by() {
			return node.KjNz();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bz() {
			return node.xj7x.pjde();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b0() {
			return node.xj7x.ujdB();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b1() {
			return node.xj7x.bjd6();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected override double b2() {
			return node.xj7x.Ejd3();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b3() {
			return node.xj7x.ijdn();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b4() {
			return node.xj7x.yjdT();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b5() {
			return node.xj7x.Yjd1();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b6() {
			return node.xj7x.ljdU();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b7() {
			return node.xj7x.sjdp();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b8() {
			return node.xj7x.FjdY();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b9() {
			return node.xj7x.OjdC();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double ca() {
			return node.xj7x.Rjd5();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override bool cb() {
			return node.xj7F();
		}
	}
}
