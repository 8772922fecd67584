using System;

namespace Navigator
{
    /// <summary>
    /// Runs the service until Enter is pressed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Manager manager = new Manager();
            manager.Start();
            Console.WriteLine("Navigator is running. Press Enter to stop.");
            Console.ReadLine();
            manager.Stop();
        }
    }
}
