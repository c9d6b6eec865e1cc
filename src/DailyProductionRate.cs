namespace ralvoZa {
    /// <summary>
    /// Rate per order and machine pair.
    /// </summary>
    internal class DailyProductionRate {
        public int OrderId { get; set; }
        public int MachineId { get; set; }
        public double Rate { get; set; }
    }
}
