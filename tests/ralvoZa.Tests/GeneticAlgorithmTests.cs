/*
 * Exercises the genetic scheduler three ways: a short run of the solver on a fixed nine-order
 * sample, a hand-built three-block plan scored by the simulator, and the private roulette
 * selection reached through reflection. Parameter splits every order into one schedulable block
 * per unit of quantity, and the simulator's AssignOrdersToLine turns a block sequence into a
 * dated, machine-assigned plan plus a cost, where a lower value is better. The assertions check
 * that the plan is complete and free of clashes, and that the cost matches hand-traced numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ralvoZa.Tests
{
    public class GeneticAlgorithmTests
    {
        // The orders and machines of Program.RunRealTalsaRixProb.
        static readonly Dictionary<int, TOrder> Orders = new Dictionary<int, TOrder> {
            { 0, new TOrder { Id = 0, Name = "J002", ReadyToProcess = 0, DeliveryDay = 3, Quantity = 15 } },
            { 1, new TOrder { Id = 1, Name = "J003", ReadyToProcess = 0, DeliveryDay = 17, Quantity = 15 } },
            { 2, new TOrder { Id = 2, Name = "J007", ReadyToProcess = 5, DeliveryDay = 5, Quantity = 1 } },
            { 3, new TOrder { Id = 3, Name = "J008", ReadyToProcess = 6, DeliveryDay = 6, Quantity = 1 } },
            { 4, new TOrder { Id = 4, Name = "J009", ReadyToProcess = 7, DeliveryDay = 7, Quantity = 1 } },
            { 5, new TOrder { Id = 5, Name = "J010", ReadyToProcess = 7, DeliveryDay = 11, Quantity = 6 } },
            { 6, new TOrder { Id = 6, Name = "J011", ReadyToProcess = 7, DeliveryDay = 16, Quantity = 11 } },
            { 7, new TOrder { Id = 7, Name = "J012", ReadyToProcess = 10, DeliveryDay = 16, Quantity = 12 } },
            { 8, new TOrder { Id = 8, Name = "J006", ReadyToProcess = 4, DeliveryDay = 5, Quantity = 1 } },
        };

        /// <summary>
        /// Builds the input with machineCount machines of daily capacity one and one JobBreakdown
        /// per unit of an order's Quantity, each keyed by and numbered with its running position;
        /// the sample Orders total 15+15+1+1+1+6+11+12+1 = 63 blocks, numbered 0 to 62.
        /// </summary>
        static ScheduleParameter2 Parameter(Dictionary<int, TOrder> orders, int machineCount)
        {
            var para = new ScheduleParameter2 {
                orders = orders,
                machines = Enumerable.Range(0, machineCount).Select(i => new TMachine { Id = i, Name = "300" + (i + 1), DailyCapacity = 1 }).ToList(),
                allSkus = new SortedList<int, JobBreakdown>()
            };
            foreach (var order in orders.Values)
                for (int i = 0; i < (int)order.Quantity; i++)
                    para.allSkus.Add(para.allSkus.Count, new JobBreakdown { BlockId = para.allSkus.Count, JobId = order.Id, DeliveryDay = order.DeliveryDay, ReadyToProcess = order.ReadyToProcess });
            return para;
        }

        [Fact]
        public void GeneticAlgorithmPlansEveryBlockOnceWithoutClashes()
        {
            var para = Parameter(Orders, 4);
            var simulator = new RenleTraSimulator();
            var ga = new GAProcessor2<ScheduleParameter2>(para.allSkus, simulator, para);
            ga.Option.Generation = 5;
            // Solve prints its progress to the console, so the output is captured in order to read
            // back each generation's best; the finally block restores the real console even if
            // Solve throws.
            var progress = new StringWriter();
            var console = Console.Out;
            Console.SetOut(progress);
            JobRes[] best;
            try { best = ga.Solve(); }
            finally { Console.SetOut(console); }

            double fitness;
            var plan = simulator.AssignOrdersToLine(best, para, out fitness);

            // The sorted ids of the returned sequence must equal the sorted block keys, so every
            // block appears exactly once, with none dropped or repeated.
            Assert.Equal(para.allSkus.Keys.OrderBy(k => k), best.Select(b => b.Id).OrderBy(k => k));
            foreach (var order in Orders.Values)
                Assert.Equal((int)order.Quantity, plan.Count(p => p.Order.Id == order.Id));
            Assert.All(plan, p => Assert.True(p.StartDate >= p.Order.ReadyToProcess));
            // Each machine has a daily capacity of one, so no machine may take two blocks on the
            // same day and every (machine, start day) pair must be unique.
            Assert.Equal(plan.Length, plan.Select(p => Tuple.Create(p.selectedMachine.Id, p.StartDate)).Distinct().Count());

            // The best survive each generation, so the best fitness printed never rises.
            var bests = progress.ToString().Split('\n').Where(l => l.Contains("first: "))
                .Select(l => double.Parse(l.Substring(l.IndexOf("first: ") + 7))).ToList();
            // There is one progress line per generation, because Generation was set to 5.
            Assert.Equal(5, bests.Count);
            // A list that equals its own descending sort is non-increasing.
            Assert.Equal(bests.OrderByDescending(b => b), bests);
            // The cost of the final plan may not exceed the best of the last generation.
            Assert.True(fitness <= bests.Last());
        }

        [Fact]
        public void SimulatorCostsChangeoversIdleDaysAndLateBlocks()
        {
            var orders = new Dictionary<int, TOrder> {
                { 0, new TOrder { Id = 0, ReadyToProcess = 0, DeliveryDay = 0, Quantity = 2 } },
                { 1, new TOrder { Id = 1, ReadyToProcess = 4, DeliveryDay = 9, Quantity = 1 } },
            };
            // Two machines and three blocks: blocks 0 and 1 belong to order 0, which is due on day
            // 0, and block 2 belongs to order 1, which is ready on day 4.
            var para = Parameter(orders, 2);
            double fitness;
            // Both blocks of order 0 go to machine 0 (one changeover, the second block a day
            // late), order 1 goes to machine 1 and waits four idle days.
            var plan = new RenleTraSimulator().AssignOrdersToLine(
                new[] { new JobRes(0, 0.1f), new JobRes(1, 0.4f), new JobRes(2, 0.9f) }, para, out fitness);

            Assert.Equal(new[] { 0, 1, 4 }, plan.Select(p => p.StartDate));
            Assert.Equal(new[] { 0, 0, 1 }, plan.Select(p => p.selectedMachine.Id));
            // The expected cost is the sum of three terms, 2 + 10 + 8 = 20.
            Assert.Equal(2 + 10 + 4 * 2, fitness);
        }

        [Fact]
        public void SelectionPicksTheChromosomeWhoseBandHoldsTheDraw()
        {
            // Fitness 2, 3 and 5 accumulate to the shares 0.4, 0.75 and 1.0 (EvaluateFitness), so
            // the bands are [0, 0.4], (0.4, 0.75] and (0.75, 1]. The seeded Random draws 0.489 and
            // 0.794 first: the second and the third chromosome.
            var ga = new GAProcessor2<object>(null, null, null);
            // curChromFitness is private, so its list type, and the pair type inside that list,
            // are read from the field itself; the first type argument of the pair is the
            // chromosome type, created here with the single argument 0.
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var field = ga.GetType().GetField("curChromFitness", flags);
            var shares = (IList)Activator.CreateInstance(field.FieldType);
            var pair = field.FieldType.GetGenericArguments()[0];
            var chromosomes = new[] { 0.4, 0.75, 1.0 }.Select(share => {
                var c = Activator.CreateInstance(pair.GetGenericArguments()[0], 0);
                // Each pair holds a chromosome and its cumulative share; the shares are set
                // directly instead of being computed by running EvaluateFitness.
                shares.Add(Activator.CreateInstance(pair, c, share));
                return c;
            }).ToList();
            field.SetValue(ga, shares);

            var picked = (IList)ga.GetType().GetMethod("MakeSelection", flags).Invoke(ga, new object[] { 2 });
            // IndexOf maps each picked object back to its position in the list built above.
            Assert.Equal(new[] { 1, 2 }, picked.Cast<object>().Select(c => chromosomes.IndexOf(c)));
        }
    }
}
