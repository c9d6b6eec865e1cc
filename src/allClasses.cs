using System;
using System.Collections.Generic;
using System.Linq;

namespace ralvoZa
{
    public class GAProcessor2<P>
    {
        /// <summary>
        /// A fixed seed makes every run produce the same orderings.
        /// </summary>
        private const int iSeed = 34; //only for testing
        private Random ran = new Random(iSeed); //only for testing

        List<Chromosome> allChromosomes;
        GAOption option = new GAOption();
        double sumOfFitness;
        protected SortedList<int, JobBreakdown> AllSkus;
        List<KeyValuePair<Chromosome, double>> curChromFitness;
        IScheduleSimulator2<JobBreakdown, P> simulator;
        P scheduleParameter;


        public GAProcessor2(SortedList<int, JobBreakdown> allSkus, IScheduleSimulator2<JobBreakdown, P> simulator, P scheduleParameter)
            : base()
        {
            this.AllSkus = allSkus;
            this.simulator = simulator;
            this.scheduleParameter = scheduleParameter;
        }

        public GAOption Option
        {
            get { return option; }
        }
        #region private parts

        /// <summary>
        /// This function initiates the chromosomes 
        /// </summary>
        private List<Chromosome> Initiate()
        {
            this.allChromosomes = new List<Chromosome>(option.Population);

            for (int iPopulation = 0; iPopulation < option.Population; iPopulation++)
            {
                // Each gene holds two random keys per SKU. The chromosome turns these into a job
                // order through PrioritizedJobs.
                Chromosome singleChromosome = new Chromosome(AllSkus.Count);

                //these sku may be prioritized
                foreach (int SkuId in AllSkus.Keys)
                {
                    float sortKeyP = RandNumberValue();
                    float sortKeySD = RandNumberValue();
                    singleChromosome.AddGene(SkuId, sortKeyP, sortKeySD);
                }
                allChromosomes.Add(singleChromosome);
            }
            return allChromosomes;
        }

        private float RandNumberValue()
        {
            return (float)ran.NextDouble();
        }


        private void EvaluateFitness(int genAmount)
        {
            this.curChromFitness = new List<KeyValuePair<Chromosome, double>>(option.Population);
            this.sumOfFitness = 0;
            Console.Write(DateTime.Now.ToLongTimeString() + " - ");
            int i = 0;
            foreach (Chromosome c in allChromosomes)
            {
                i++;
                // A negative fitness means the chromosome has not been scored yet. Survivors,
                // children and immigrants already carry a fitness, so only the first generation
                // gets simulated here.
                if (c.Fitness < 0)
                {
                    double fitness;
                    JobRes[] orders = FormJobListFromChromosome(c);
                    simulator.AssignOrdersToLine(orders,scheduleParameter, out fitness);
                    c.Fitness = fitness;
                }

                curChromFitness.Add(new KeyValuePair<Chromosome, double>(c, c.Fitness));
                sumOfFitness += c.Fitness;
            }
            Console.Write(sumOfFitness + "; first: ");

            //Calculate the probability of being selected for crossover
            //according to formula 1 & 2 in the white texts.
            double accumulatedValue = 0;
            for (int i2 = 0; i2 < curChromFitness.Count; i2++)
            {
                Chromosome c = curChromFitness[i2].Key;
                // Rank-based share: a lower fitness gives a larger share, and the shares across
                // all chromosomes add up to 1. Example with fitness 2, 3 and 5: the sum is 10 and
                // the divisor is 10*2=20, giving 0.4, 0.35 and 0.25, accumulated to 0.4, 0.75 and
                // 1.0. With one chromosome the divisor is zero, and with a zero sum it is also
                // zero.
                double probValue = (sumOfFitness - curChromFitness[i2].Value) / (sumOfFitness * (curChromFitness.Count - 1));
                accumulatedValue = accumulatedValue + probValue;
                curChromFitness[i2] = new KeyValuePair<Chromosome, double>(c, accumulatedValue);
            }
            // MakeSelection binary-searches this list, so it has to be in ascending cumulative
            // order. The running sum already rises, so the sort does not change the order.
            curChromFitness.Sort(new CumulatedFitnessComparer());
        }

        private JobRes[] FormJobListFromChromosome(Chromosome chromosome)
        {
            // The job order handed to the simulator is whatever PrioritizedJobs yields for the
            // chromosome's keys.
            return chromosome.PrioritizedJobs.ToArray();
        }

        private List<Chromosome> Crossover()
        {

            List<Chromosome> selChroms = MakeSelection(option.NumCrossover);
            List<Chromosome> newChroms = new List<Chromosome>(option.NumCrossover);
            //The selected chromosomes are two by two.
            int selPairCount = option.NumCrossover / 2;
            for (int i = 0; i < selPairCount; i++)
            {
                Chromosome parent1 = selChroms[i];
                // Pairs are formed from the first and second halves of the selection. With an odd
                // NumCrossover the last selected chromosome is not used.
                Chromosome parent2 = selChroms[i + selPairCount];
                Chromosome child1 = new Chromosome(AllSkus.Count);
                Chromosome child2 = new Chromosome(AllSkus.Count);

                //construct a new chromosome
                //these sku may be prioritized
                foreach (int skuId in AllSkus.Keys)
                {
                    //random mixed by parent
                    float prob = RandNumberValue();
                    DblGene i1 = parent1.GetGene(skuId);
                    DblGene i2 = parent2.GetGene(skuId);
                    // Uniform crossover: each SKU's gene is swapped between the children with
                    // probability CrossoverProb, and otherwise it is copied straight from the
                    // parent.
                    if (prob < option.CrossoverProb)
                    {
                        child1.AddGene(skuId, i2);
                        child2.AddGene(skuId,  i1);
                    }
                    else
                    {
                        child1.AddGene(skuId,  i1);
                        child2.AddGene(skuId,  i2);
                    }
                }


                //calculate fitness
                double fitness;
                JobRes[] orders = FormJobListFromChromosome(child1);
                simulator.AssignOrdersToLine(orders, scheduleParameter, out fitness);
                child1.Fitness = fitness;

                orders = FormJobListFromChromosome(child2);
                simulator.AssignOrdersToLine(orders, scheduleParameter, out fitness);
                child2.Fitness = fitness;

                double[] fitnessValues = new double[4];
                Chromosome[] chromos = new Chromosome[4];
                fitnessValues[0] = parent1.Fitness;
                fitnessValues[1] = parent2.Fitness;
                fitnessValues[2] = child1.Fitness;
                fitnessValues[3] = child2.Fitness;
                chromos[0] = parent1;
                chromos[1] = parent2;
                chromos[2] = child1;
                chromos[3] = child2;

                // Parents and children are sorted by ascending fitness, and the two lowest go to
                // the next generation. A parent can therefore survive in place of its offspring.
                Array.Sort<double, Chromosome>(fitnessValues, chromos);
                newChroms.Add(chromos[0]);
                newChroms.Add(chromos[1]);
            }
            return newChroms;
        }

        /// <summary>
        /// MakeSelection
        /// </summary>
        private List<Chromosome> MakeSelection(int numToSelect)
        {
            // Selection needs fewer picks than there are scored chromosomes, otherwise it throws.
            if (numToSelect >= curChromFitness.Count)
                throw new ArgumentException();
            List<Chromosome> ans = new List<Chromosome>(numToSelect);
            CumulatedFitnessComparer comparer = new CumulatedFitnessComparer();
            int maxSearchPosition = curChromFitness.Count;
            for (int i = 0; i < numToSelect; i++)
            {
                float ranValue = RandNumberValue();
                int pos = curChromFitness.BinarySearch(new KeyValuePair<Chromosome, double>(null, ranValue), comparer);
                if (pos >= 0)
                { //the randome value happens to be equal to one of the value
                    ans.Add(curChromFitness[pos].Key);
                }
                else
                {
                    //the result of binary search is XOR'ed '~' 
                    //so as to identify the lower position
                    int lowerPos = ~pos;
                    // The complement of a negative BinarySearch result is the first entry greater
                    // than the random value. Its band, above the cumulative value before it, holds
                    // the value, so it is picked; a value past the last entry takes the last.
                    pos = lowerPos < maxSearchPosition ? lowerPos : maxSearchPosition - 1;
                    ans.Add(curChromFitness[pos].Key);
                }
            }
            return ans;
        }

        /// <summary>
        /// Reproduction operation based on fitness values' global sorting
        /// This type of reproduction operation is very easy to cause premature problem!
        /// </summary>
        private Chromosome ReproductionFirst()
        {
            List<Chromosome> tmpList = new List<Chromosome>();
            foreach (Chromosome C in allChromosomes)
            {
                tmpList.Add(C);
            }

            tmpList.Sort(new Comparison<Chromosome>(Chromosome.CompareByFitness));
            if (tmpList.Count > 0)
                return tmpList[0];
            else return null;
        }

        /// <summary>
        /// Reproduction operation based on fitness values' global sorting.
        /// Replacement-on-a-block, and the other half is newly generated individuals.
        /// This type of reproduction ensure the quality of the individuals 
        /// </summary>
        private List<Chromosome> Reproduction()
        {
            List<Chromosome> tmpList = new List<Chromosome>();
            tmpList.AddRange(this.allChromosomes);

            // This keeps the first NumReproduction entries. Solve sorts allChromosomes by fitness
            // just before this call, so these are the best ones.
            if (tmpList.Count > option.NumReproduction)
                tmpList.RemoveRange(option.NumReproduction, tmpList.Count - option.NumReproduction);
            return tmpList;
        }

        /// <summary>
        /// 移民操作
        /// </summary>
        private List<Chromosome> Immigration()
        {
            // Immigrants are fresh random chromosomes that are scored right away. They add
            // diversity in place of gene-level mutation.
            List<Chromosome> immi = new List<Chromosome>(option.NumMutation);

            for (int iPopulation = 0; iPopulation < this.option.NumMutation; iPopulation++)
            {
                Chromosome singleChromosome = new Chromosome(AllSkus.Count);

                //these sku may be prioritized
                foreach (int skuId in AllSkus.Keys)
                {
                    float sortKeyP = RandNumberValue();
                    float sortKeySD = RandNumberValue();
                    singleChromosome.AddGene(skuId, sortKeyP, sortKeySD);
                }

                double f;

                JobRes[] orders = FormJobListFromChromosome(singleChromosome);
                this.simulator.AssignOrdersToLine(orders, scheduleParameter, out f);
                singleChromosome.Fitness = f;

                immi.Add(singleChromosome);
            }
            return immi;
        }

        #endregion

        /// <summary>
        /// Implementation of GA : Implementation is based on A Decomposition Based Self-adapting Genetic Algorithm for
        /// Production Scheduling
        /// Note that there are some modifications in the detailed algorithm steps
        /// Namely, we have used parent-offspring selection and select the best individual from newly created/ mutated ones in reproduction.
        /// </summary>
        public JobRes[] Solve()
        {
            try
            {
                Initiate();

                for (int g = 0; g < option.Generation; g++)
                {
                    EvaluateFitness(g + 1);

                    // Lower fitness is treated as better. Reproduction depends on this sort having
                    // happened before it runs.
                    allChromosomes.Sort(Chromosome.CompareByFitness);
                    // This prints the best fitness of the generation that was just evaluated. An
                    // empty population would throw here.
                    Console.WriteLine(allChromosomes.FirstOrDefault().Fitness);

                    // The next population is survivors, then crossover winners (NumCrossover/2
                    // pairs giving two each), then immigrants. Its size equals Population only if
                    // the option values add up to it.
                    List<Chromosome> newChroms = Reproduction();
                    newChroms.AddRange(Crossover());

                    List<Chromosome> mutate = Immigration();
                    newChroms.AddRange(mutate);
                    this.allChromosomes = newChroms;
                }

                // The last generation is built after the final evaluation. Every member already
                // has a fitness from reproduction, crossover or immigration, so they can be
                // compared without scoring again.
                Chromosome finalBest = allChromosomes.OrderBy(x => x.Fitness).FirstOrDefault();
                return FormJobListFromChromosome(finalBest);
            }
            catch (Exception ex)
            {
                // Only the message is kept. The original exception type and stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

    }

    /// <summary>
    /// 
    /// For data type T: General class that will be applied to GA. 
    /// For P: typle for schedule parameters
    /// </summary>

    public interface IScheduleSimulator2<T, P>
    {
        /// <summary>
        /// This function provides a systematic evaluation measure(fitness) of the sequence of activies in the framework of some meta-heuristics
        /// </summary>
        ScheduleItem2[] AssignOrdersToLine(JobRes[] orders, P scheduleParameter, out double fitness);
    }
}
