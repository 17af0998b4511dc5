using zaldaNia.Algorithms;

namespace qAP9
{
    internal class PenaltySettingsOverlay : GAIK
    {
        private GAIK fallback;

        private double value1;
        private bool isSet1;

        private double value2;
        private bool isSet2;

        private double value3;
        private bool isSet3;

        private double value4;
        private bool isSet4;

        private double value5;
        private bool isSet5;

        private double value6;
        private bool isSet6;

        private double value7;
        private bool isSet7;

        private double value8;
        private bool isSet8;

        private double value9;
        private bool isSet9;

        private double value10;
        private bool isSet10;

        private double value11;
        private bool isSet11;

        private double value12;
        private bool isSet12;

        private double value13;
        private bool isSet13;

        private double value14;
        private bool isSet14;

        private double value15;
        private bool isSet15;

        private double value16;
        private bool isSet16;

        private double value17;
        private bool isSet17;

        private double value18;
        private bool isSet18;

        private double value19;
        private bool isSet19;

        private double value20;
        private bool isSet20;

        private double value21;
        private bool isSet21;

        public PenaltySettingsOverlay(GAIK fallback)
        {
            this.fallback = fallback;
        }

        public override double YjdP()
        {
            if (!this.isSet1)
                return this.fallback.YjdP();
            return this.value1;
        }

        public override void Vjdj(double value)
        {
            this.value1 = value;
            this.isSet1 = true;
        }

        public override double FjdY()
        {
            if (!this.isSet2)
                return this.fallback.FjdY();
            return this.value2;
        }

        public override void pjdu(double value)
        {
            this.value2 = value;
            this.isSet2 = true;
        }

        public override double Ejd3()
        {
            if (!this.isSet3)
                return this.fallback.Ejd3();
            return this.value3;
        }

        public override void HjdO(double value)
        {
            this.value3 = value;
            this.isSet3 = true;
        }

        public override double Yjd1()
        {
            if (!this.isSet4)
                return this.fallback.Yjd1();
            return this.value4;
        }

        public override void fjdm(double value)
        {
            this.value4 = value;
            this.isSet4 = true;
        }

        public override double sjdp()
        {
            if (!this.isSet5)
                return this.fallback.sjdp();
            return this.value5;
        }

        public override void Sjd9(double value)
        {
            this.value5 = value;
            this.isSet5 = true;
        }

        public override double ljdU()
        {
            if (!this.isSet6)
                return this.fallback.ljdU();
            return this.value6;
        }

        public override void JjdF(double value)
        {
            this.value6 = value;
            this.isSet6 = true;
        }

        public override double yjdT()
        {
            if (!this.isSet7)
                return this.fallback.yjdT();
            return this.value7;
        }

        public override void Fjd0(double value)
        {
            this.value7 = value;
            this.isSet7 = true;
        }

        public override double bjd6()
        {
            if (!this.isSet8)
                return this.fallback.bjd6();
            return this.value8;
        }

        public override void cjdv(double value)
        {
            this.value8 = value;
            this.isSet8 = true;
        }

        public override double ujdB()
        {
            if (!this.isSet9)
                return this.fallback.ujdB();
            return this.value9;
        }

        public override void PjdE(double value)
        {
            this.value9 = value;
            this.isSet9 = true;
        }

        public override double pjde()
        {
            if (!this.isSet10)
                return this.fallback.pjde();
            return this.value10;
        }

        public override void Ujd2(double value)
        {
            this.value10 = value;
            this.isSet10 = true;
        }

        public override double Ijdb()
        {
            if (!this.isSet11)
                return this.fallback.Ijdb();
            return this.value11;
        }

        public override void cjdi(double value)
        {
            this.value11 = value;
            this.isSet11 = true;
        }

        public override double AjdM()
        {
            if (!this.isSet12)
                return this.fallback.AjdM();
            return this.value12;
        }

        public override void vjdN(double value)
        {
            this.value12 = value;
            this.isSet12 = true;
        }

        public override double Ejd7()
        {
            if (!this.isSet13)
                return this.fallback.Ejd7();
            return this.value13;
        }

        public override void ojdk(double value)
        {
            this.value13 = value;
            this.isSet13 = true;
        }

        public override double ejdc()
        {
            if (!this.isSet14)
                return this.fallback.ejdc();
            return this.value14;
        }

        public override void bjdd(double value)
        {
            this.value14 = value;
            this.isSet14 = true;
        }

        public override double ojdx()
        {
            if (!this.isSet15)
                return this.fallback.ojdx();
            return this.value15;
        }

        public override void Xjdg(double value)
        {
            this.value15 = value;
            this.isSet15 = true;
        }

        public override double Rjd5()
        {
            if (!this.isSet16)
                return this.fallback.Rjd5();
            return this.value16;
        }

        public override void xjdo(double value)
        {
            this.value16 = value;
            this.isSet16 = true;
        }

        public override double MjdW()
        {
            if (!this.isSet17)
                return this.fallback.MjdW();
            return this.value17;
        }

        public override void ejdX(double value)
        {
            this.value17 = value;
            this.isSet17 = true;
        }

        public override double XjdJ()
        {
            if (!this.isSet18)
                return this.fallback.XjdJ();
            return this.value18;
        }

        public override void fjdK(double value)
        {
            this.value18 = value;
            this.isSet18 = true;
        }

        public override double OjdC()
        {
            if (!this.isSet19)
                return this.fallback.OjdC();
            return this.value19;
        }

        public override void tjdr(double value)
        {
            this.value19 = value;
            this.isSet19 = true;
        }

        public override double ijdt()
        {
            if (!this.isSet20)
                return this.fallback.ijdt();
            return this.value20;
        }

        public override void RjdL(double value)
        {
            this.value20 = value;
            this.isSet20 = true;
        }

        public override double ijdn()
        {
            if (!this.isSet21)
                return this.fallback.ijdn();
            return this.value21;
        }

        public override void Rjds(double value)
        {
            this.value21 = value;
            this.isSet21 = true;
        }

        public override GAIK YjbH()
        {
            PenaltySettingsOverlay copy = (PenaltySettingsOverlay)this.djda();
            GAIK.a(this, copy);
            copy.isSet1 = this.isSet1;
            copy.isSet2 = this.isSet2;
            copy.isSet3 = this.isSet3;
            copy.isSet4 = this.isSet4;
            copy.isSet5 = this.isSet5;
            copy.isSet6 = this.isSet6;
            copy.isSet7 = this.isSet7;
            copy.isSet8 = this.isSet8;
            copy.isSet9 = this.isSet9;
            copy.isSet10 = this.isSet10;
            copy.isSet11 = this.isSet11;
            copy.isSet12 = this.isSet12;
            copy.isSet13 = this.isSet13;
            copy.isSet14 = this.isSet14;
            copy.isSet15 = this.isSet15;
            copy.isSet16 = this.isSet16;
            copy.isSet17 = this.isSet17;
            copy.isSet18 = this.isSet18;
            copy.isSet19 = this.isSet19;
            copy.isSet20 = this.isSet20;
            copy.isSet21 = this.isSet21;
            return copy;
        }

        protected override GAIK djda()
        {
            return new PenaltySettingsOverlay(this.fallback);
        }
    }
}
