// Stand-in of the phone: the start program. Starts the app on the phone folder given, then reads
// one command a line and prints the screen after each.
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var device = new Device(args.Length > 0 ? args[0] : "phone", Console.Out);
            Console.Write(device.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                device.Run(line);
                Console.Write(device.Screen());
            }
        }
    }
}
