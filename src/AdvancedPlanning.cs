using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ralvoZa;

namespace LostNFoundServer
{
    [ServiceContract]
    public interface IAdvancedPlanning
    {
        [OperationContract]
        ScheduleItem2[] Schedule(TOrder[] orders, TMachine[] machines);
    }

    /// <summary>
    /// Plans the orders sent on the machines sent the way Program's GA runs do: each order is
    /// split into unit blocks, GAProcessor2 orders them and RenleTraSimulator places them.
    /// </summary>
    public class AdvancedPlanning : IAdvancedPlanning
    {
        public ScheduleItem2[] Schedule(TOrder[] orders, TMachine[] machines)
        {
            var para = new ScheduleParameter2 {
                orders = orders.ToDictionary(order => order.Id),
                machines = machines.ToList(),
                allSkus = new SortedList<int, JobBreakdown>()
            };
            foreach (var order in orders) {
                for (int i = 0; i < (int)order.Quantity; i++) {
                    var blockId = para.allSkus.Count;
                    para.allSkus.Add(blockId, new JobBreakdown { BlockId = blockId, JobId = order.Id, DeliveryDay = order.DeliveryDay, ReadyToProcess = order.ReadyToProcess });
                }
            }
            var simulator = new RenleTraSimulator();
            var gaProcessor = new GAProcessor2<ScheduleParameter2>(para.allSkus, simulator, para);
            double fitness;
            return simulator.AssignOrdersToLine(gaProcessor.Solve(), para, out fitness);
        }
    }
}
