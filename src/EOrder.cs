namespace ralvoZa {
    /// <summary>
    /// Order with day fields kept as doubles.
    /// </summary>
    internal class EOrder {
        public int Id { get; set; }
        public string Name { get; set; }
        public double Quantity { get; set; }
        public double ReadyToStartDay { get; set; }
        public double DeliveryDay { get; set; }
    }
}
