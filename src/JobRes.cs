/*
 * Pairs a job id with the resource gene taken from a chromosome; the simulator reads a list of
 * these in priority order.
 */
namespace ralvoZa {
    public class JobRes {
        private int id;
        private float resGene;

        public JobRes(int Id, float resGene) {
            id = Id;
            ResGene = resGene;
        }

        /// <summary>
        /// Holds the chromosome's dictionary key, which RenleTraSimulator looks up as a block id in
        /// allSkus.
        /// </summary>
        public int Id {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        public float ResGene {
            get {
                return resGene;
            }

            set {
                resGene = value;
            }
        }
    }
}
