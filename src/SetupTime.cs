/*
 * Holds the setup time, in hours, of one order on one machine.
 */
namespace ralvoZa {
    internal class SetupTime {
        public int OrderId { get; set; }
        public int MachineId { get; set; }
        public double SetupTimeInHours { get; set; }
    }
}
