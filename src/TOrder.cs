/*
 * Plain data for the scheduling examples: orders with ready and delivery days and a quantity of
 * one-day units, machines with a first ready day, and records of a rate or a planned amount per
 * order and machine.
 */
namespace ralvoZa {
    public class TOrder {
        public int Id { get; set; }
        public string Name { get; set; }
        public int DeliveryDay { get; set; }
        public int ReadyToProcess { get; set; }
        /// <summary>
        /// Stored as double, but the examples cast it to int when splitting an order into units,
        /// dropping any fraction.
        /// </summary>
        public double Quantity { get; set; }
    }

    public class TMachine {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ReadyToProcess { get; set; }
        public double DailyCapacity { get; set; }
    }

    public class TProcessRate {
        public int OrderId { get; set; }
        public int MachineId { get; set; }
        public double DailyRate { get; set; }
    }

    public class TPlan {
        public int OrderId { get; set; }
        public int MachineId { get; set; }
        public int PeriodId { get; set; }
        public double Breakdown { get; set; }
    }
}
