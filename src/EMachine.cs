namespace ralvoZa {
    /// <summary>
    /// Machine with a double start day.
    /// </summary>
    public class EMachine {
        public int Id { get; set; }
        public double ReadyToStartDay { get; set; }
    }
}
