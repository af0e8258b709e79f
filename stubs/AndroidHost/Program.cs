// The device's console: reads commands from standard input, prints the screen after each (part of the Android stand-in's host).
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // The screen goes to standard output; the app's own Console output goes to the device's logcat, as on Android.
            var screen = Console.Out;
            Console.SetOut(Android.StandIn.DeviceHost.LogcatWriter());
            // "--network off": the phone is switched on with its network off (as in airplane mode).
            int network = Array.IndexOf(args, "--network");
            if (network >= 0 && network + 1 < args.Length) Xamarin.Essentials.StandIn.DeviceState.SetNetwork(args[network + 1] != "off");
            using (var device = new AndroidDevice())
            {
                Console.Error.WriteLine("device folder: " + device.DeviceDir);
                screen.WriteLine("commands: type TARGET TEXT | tap TARGET | enter | pull LIST | back | network off|on | notifications off|on | push JSON | open-notification N | scan PNGFILE | launch | screen | quit");
                // Each screen ends with a line "----", so a program typing the commands knows where it ends.
                screen.Write(device.Start());
                screen.WriteLine("----");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line == "quit" || line == "exit") break;
                    if (line.Length == 0) continue;
                    try { screen.Write(device.Execute(line)); }
                    catch (Exception e) { screen.WriteLine("error: " + (e.InnerException ?? e).Message); screen.Write(device.Screen()); }
                    screen.WriteLine("----");
                }
            }
            return 0;
        }
    }
}
