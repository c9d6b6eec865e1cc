/*
 * Pairs a key gene, which sets a job's priority, with a resource gene that picks its machine; only
 * the key gene can change after construction, through SetFactor.
 */
using System;

namespace ralvoZa {
    public class DblGene {
        private float keyGene;
        private float resGene;
        public DblGene(float keyGene, float resGene) {
            this.keyGene = keyGene;
            this.resGene = resGene;
        }

        public float KeyGene {
            get {
                return keyGene;
            }
        }

        public float ResGene {
            get {
                return resGene;
            }
        }

        public void SetFactor(float factor, int gen) {
            // Only generations 0 to 5 overwrite the key with the factor; from 6 on, 6 / 5 exceeds
            // 1 and the call does nothing.
            if (Convert.ToDouble(gen) / 5d > 1) {
                return;
            } else {
                keyGene = factor;
            }
        }
    }
}
