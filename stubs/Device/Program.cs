// The phone's console (stand-in for a handset): points the library at a server, starts the app's launcher
// activity on AndroidStub.Device, then reads one command a line from standard input and prints the screen
// after each, until `quit` or the end of input.
using System;
using AndroidStub;

namespace FenriniaDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = "http://127.0.0.1:5080/";
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--server")
                {
                    server = args[i + 1].EndsWith("/") ? args[i + 1] : args[i + 1] + "/";
                }
            }
            Fenrinia.Core.App.Instance.ChangeBaseUrl(server);
            Fenrinia.Core.App.Instance.ChangeCytelixUrl(server + "cytelix/");

            using var device = new Device(typeof(Fenrinia.Droid.BaseActivity).Assembly);
            Console.Write(device.Start());
            string line;
            while (!device.Ended && !device.Killed && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "")
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Console.Write(device.Execute(line));
            }
            return 0;
        }
    }
}
