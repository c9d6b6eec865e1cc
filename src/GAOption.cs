/*
 * Holds the tuning values for a genetic algorithm run, with defaults in the field initializers.
 * Population is not stored but summed from the reproduction, crossover and mutation counts, 125 +
 * 370 + 5 = 500 by default, so it follows any change to them. Setters store what they are given
 * except two: the crossover count is rounded up to even and the facility random count is kept at
 * least 1.
 */
namespace ralvoZa {
    public class GAOption {
        private int maxGen = 95567;
        /// <summary>
        /// 0.7f is a float literal widened to double, so the stored default is the float nearest
        /// 0.7 rather than the double 0.7.
        /// </summary>
        private double crossoverProb = 0.7f;
        private int numReproduction = 125;
        private int numCrossover = 370;
        private int numMutation = 5;
        private int generation = 80000;
        private double breakVal;
        private bool isInterfere = true;
        private int facilityRandomCount = 1;

        public int Population {
            get { return numReproduction + numCrossover + numMutation; }
        }

        public int MaxGen {
            get {
                return maxGen;
            }
            set {
                maxGen = value;
            }
        }

        public double CrossoverProb {
            get {
                return crossoverProb;
            }
            set {
                crossoverProb = value;
            }
        }

        public int NumReproduction {
            get {
                return numReproduction;
            }
            set {
                numReproduction = value;
            }
        }

        public int NumCrossover {
            get {
                return numCrossover;
            }
            set {
                int val = value;
                // Odd counts go up by one, 371 becoming 372; a negative odd such as -3 gives -3 %
                // 2 = -1 and is stored unchanged.
                if (val % 2 > 0) {
                    val++;
                }
                numCrossover = val;
            }
        }

        public int NumMutation {
            get {
                return numMutation;
            }
            set {
                numMutation = value;
            }
        }

        public int Generation {
            get {
                return generation;
            }
            set {
                generation = value;
            }
        }

        public double BreakVal {
            get {
                return breakVal;
            }
            set {
                breakVal = value;
            }
        }

        public bool IsInterfere {
            get {
                return isInterfere;
            }
            set {
                isInterfere = value;
            }
        }

        public int FacilityRandomCount {
            get {
                return facilityRandomCount;
            }
            set {
                if (value < 1) {
                    facilityRandomCount = 1;
                } else {
                    facilityRandomCount = value;
                }
            }
        }
    }
}
