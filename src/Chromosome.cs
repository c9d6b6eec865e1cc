/*
 * Holds one candidate solution as a map from job id to a pair of float genes and turns it into a
 * job order by sorting on the key gene. Genes are added once per job; PrioritizedJobs builds its
 * list on first read and keeps it, so genes added or refactored after that read are not reflected.
 * Fitness starts at -1 and accepts only positive values, and CompareByFitness sorts chromosomes
 * ascending by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ralvoZa {
    internal class Chromosome {
        private Dictionary<int, DblGene> genes;
        private List<JobRes> prioritizedJobRes;
        /// <summary>
        /// Starts at -1, a value the setter rejects, so -1 can only be read before the first
        /// assignment.
        /// </summary>
        private double fitness = -1;

        public Chromosome(int numJobs) {
            genes = new Dictionary<int, DblGene>(numJobs);
        }

        public void AddGene(int jobId, float keyGene, float resGene) {
            // Each job id may appear once; a duplicate throws instead of replacing the gene
            // already stored.
            if (genes.ContainsKey(jobId)) {
                throw new Exception();
            }
            var dblGene = new DblGene(keyGene, resGene);
            genes.Add(jobId, dblGene);
        }

        public void AddGene(int jobId, DblGene dblGene) {
            if (genes.ContainsKey(jobId)) {
                throw new Exception();
            }
            genes.Add(jobId, dblGene);
        }

        public List<JobRes> PrioritizedJobs {
            get {
                if (prioritizedJobRes != null) {
                    return prioritizedJobRes;
                }
                prioritizedJobRes = new List<JobRes>();
                // Ascending key gene sets priority: keys 0.8, 0.2, 0.5 for jobs 1, 2, 3 give the
                // order 2, 3, 1. OrderBy is stable, so equal keys keep the dictionary's
                // enumeration order.
                var kpList = genes.OrderBy(kp => kp.Value.KeyGene).ToList();
                foreach (var kp in kpList) {
                    var jobRes = new JobRes(kp.Key, kp.Value.ResGene);
                    prioritizedJobRes.Add(jobRes);
                }
                return prioritizedJobRes;
            }
        }

        public DblGene GetGene(int jobId) {
            return genes[jobId];
        }

        public double Fitness {
            get {
                return fitness;
            }

            set {
                if (value <= 0) {
                    throw new Exception();
                }
                fitness = value;
            }
        }

        public static int CompareByFitness(Chromosome x, Chromosome y) {
            return x.Fitness.CompareTo(y.Fitness);
        }

        public void SetFactor(Dictionary<int, float> planFactor, int genAmount) {
            // An empty factor map returns early; genes whose job id is absent from the map keep
            // their key.
            if(planFactor.Count < 1) {
                return;
            }
            foreach (var orderRes in genes) {
                if (planFactor.ContainsKey(orderRes.Key)) {
                    orderRes.Value.SetFactor(planFactor[orderRes.Key], genAmount);
                }
            }
        }
    }
}
