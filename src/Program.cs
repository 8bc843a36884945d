using System;

namespace Mini_CalreRel
{
    /// <summary>
    /// The entry point that VB generates from My.MyApplication.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            My.MyProject.Application.Run(args);
        }
    }
}
