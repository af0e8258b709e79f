// The device's console: reads commands from standard input, prints the screen after each (part of the Android stand-in's host).
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using (var device = new AndroidDevice())
            {
                Console.Error.WriteLine("device folder: " + device.DeviceDir);
                Console.Write(device.Start());
                Console.WriteLine("commands: type TARGET TEXT | tap TARGET | back | network off|on | push JSON | open-notification N | scan PNGFILE | launch | screen | quit");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line == "quit" || line == "exit") break;
                    if (line.Length == 0) continue;
                    Console.WriteLine("----");
                    try { Console.Write(device.Execute(line)); }
                    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); Console.Write(device.Screen()); }
                }
            }
            return 0;
        }
    }
}
