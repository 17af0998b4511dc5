/*
 * Fills a caller-supplied result with the negated vector.l7() value from the source, multiplied by
 * CEYG.a of parameters.nc() and the exponent. A nested subclass reuses that computation and then
 * passes its weight to result.TSv2 when source.ld() holds. Create picks between the two classes.
 */
namespace sPgj {
    using Irt4;
    
    
    class PowerScaledTerm : QETy {
        
        /// <summary>
        /// Starts at 1 and is passed with parameters.nc() to CEYG.a on every call.
        /// </summary>
        private int exponent = 1;
        
        public static PowerScaledTerm Create(bool weighted) {
            if (weighted) {
                // The nested subclass's weight also starts at 1 until SetWeight changes it.
                return new WeightedTerm();
            }
            return new PowerScaledTerm();
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual int GetExponent() {
            return exponent;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual void SetExponent(int value) {
            exponent = value;
        }
        
        public virtual sPgj.KEmw lSv0(sPgj.PED7 source, sPgj.FETz parameters, sPgj.BEmc result) {
            sPgj.KEmw vector = source.lj();
            // Writes into the given result and returns that same object rather than allocating
            // one.
            result.m8((-vector.l7() * CEYG.a(parameters.nc(), exponent)));
            return result;
        }

        public class WeightedTerm : PowerScaledTerm {
            
            private double weight = 1;
            
            [System.Runtime.CompilerServices.SpecialName()]
            public virtual double GetWeight() {
                return weight;
            }
            
            [System.Runtime.CompilerServices.SpecialName()]
            public virtual void SetWeight(double value) {
                weight = value;
            }
            
            public override sPgj.KEmw lSv0(sPgj.PED7 source, sPgj.FETz parameters, sPgj.BEmc result) {
                // Runs the base computation first, so TSv2 acts on the value it already wrote.
                base.lSv0(source, parameters, result);
                // When ld() is false, the result keeps the base value and the weight is never
                // used.
                if (source.ld()) {
                    result.TSv2(weight);
                }
                return result;
            }
        }
    }
}
