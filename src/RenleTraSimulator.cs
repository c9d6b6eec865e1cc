/*
 * Decodes a priority-ordered list of genes into a schedule and scores it; fitness only grows, so
 * lower is better. Genes are placed in list order, each on the machine its resource gene selects,
 * at the later of that machine's next free day and the order's ready day. Fitness adds 1 whenever
 * a machine switches to a different order (its first order included), 2 per day a machine waits,
 * and 10 for each unit starting after its delivery day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ralvoZa {
    public class RenleTraSimulator : IScheduleSimulator2<JobBreakdown, ScheduleParameter2> {
        public ScheduleItem2[] AssignOrdersToLine(JobRes[] orders, ScheduleParameter2 scheduleParameter, out double fitness) {
            var machines = scheduleParameter.machines;
            var orderMap = scheduleParameter.orders;
            var skuMap = scheduleParameter.allSkus;
            var machineReadyToProcessMap = new Dictionary<int, int>();
            var machineStyleMap = new Dictionary<int, int>();
            foreach (var machine in machines) {
                machineReadyToProcessMap.Add(machine.Id, machine.ReadyToProcess);
                machineStyleMap.Add(machine.Id, -1);
            }
            var nMachines = machines.Count;
            var resEachMachine = 1f / nMachines;
            var sols = new List<ScheduleItem2>();
            var solCount = 0;
            fitness = 0;
            foreach (var order in orders) {
                var skuIdInGene = order.Id;
                var skuId = skuMap[skuIdInGene].JobId;
                var targetOrder = orderMap[skuId];
                // Splits [0, 1) evenly: with 4 machines each covers 0.25, so 0.6 gives floor(2.4)
                // = 2. The resource gene must be below 1 to land on a machine.
                var machineIndex = (int)Math.Floor(order.ResGene / resEachMachine);
                var machine = machines[machineIndex];
                if (machineStyleMap[machine.Id] != targetOrder.Id) {
                    machineStyleMap[machine.Id] = targetOrder.Id;
                    fitness++;
                }
                var sol = new ScheduleItem2();
                sol.Id = solCount;
                sol.Order = targetOrder;
                sol.selectedMachine = machine;
                sols.Add(sol);
                if (targetOrder.ReadyToProcess <= machineReadyToProcessMap[machine.Id]) {
                    sol.StartDate = machineReadyToProcessMap[machine.Id]++;
                } else {
                    // Machine free on day 3, order ready on day 7: adds (7 - 3) * 2 = 8, starts on
                    // 7, and the machine is next free on 8.
                    fitness += (targetOrder.ReadyToProcess - machineReadyToProcessMap[machine.Id]) * 2;
                    sol.StartDate = targetOrder.ReadyToProcess;
                    machineReadyToProcessMap[machine.Id] = targetOrder.ReadyToProcess + 1;
                }
                if (sol.StartDate > targetOrder.DeliveryDay) {
                    fitness += 10;
                }
                solCount++;
            }
            return sols.ToArray();
        }
    }
}
