using System;
using System.IO;
using System.Reflection;

namespace ralvoZa.Tests
{
    /// <summary>
    /// Runs a part of the program by name the way its start does, with the console captured and
    /// Enter ready for the parts that wait for it.
    /// </summary>
    static class ProgramStart
    {
        public static string Run(params string[] args)
        {
            var program = typeof(GAProcessor2<>).Assembly.GetType("ralvoZa.Program");
            var flags = BindingFlags.Static | BindingFlags.NonPublic;
            var main = program.GetMethod("Main", flags);
            var output = new StringWriter();
            var oldOut = Console.Out;
            var oldIn = Console.In;
            Console.SetOut(output);
            Console.SetIn(new StringReader("\n\n\n"));
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
            return output.ToString();
        }
    }
}
