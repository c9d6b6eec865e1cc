namespace ralvoZa.Tests
{
    public class GeneticAlgorithmTests
    {
    }
}
