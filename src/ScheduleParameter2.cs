    /*
     * Bundles the machines, the orders keyed by Id and the per-unit breakdowns that the simulator
     * reads.
     */
    using System.Collections.Generic;

namespace ralvoZa {
    public class ScheduleParameter2 {
        public List<TMachine> machines;
        public Dictionary<int, TOrder> orders;
        public SortedList<int, JobBreakdown> allSkus;
    }
}
