/*
 * One placed unit of an order, with its machine and start day.
 */
namespace ralvoZa {
    public class ScheduleItem2 {
        public int Id { get; set; }
        public TMachine selectedMachine { get; set; }
        public TOrder Order { get; set; }
        public int StartDate { get; set; }
    }
}
