/*
 * One unit of an order's quantity, tagged with its block id and the order's ready and delivery
 * days.
 */
namespace ralvoZa {
    public class JobBreakdown {
        public int BlockId { get; set; }
        public int JobId { get; set; }
        public int DeliveryDay { get; set; }
        public int ReadyToProcess { get; set; }
    }
}
