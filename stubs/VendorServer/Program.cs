// Stand-in for the app vendor's web servers (licensing, media, version and reporting),
// for local runs and tests only. Usage: VendorServer [port=8642] [dataFolder=program folder]

namespace VendorServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int iPort = 8642;
            if (args.Length > 0 && !int.TryParse(args[0], out iPort))
            {
                Console.Error.WriteLine("usage: VendorServer [port] [dataFolder]");
                return 2;
            }
            string sFolder = args.Length > 1 ? args[1] : AppContext.BaseDirectory;

            using var evStop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; evStop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => evStop.Set();

            using (Server.Start(iPort, sFolder))
            {
                Console.WriteLine("VendorServer listening on http://127.0.0.1:" + iPort + "/ data: " + Path.GetFullPath(sFolder));
                Console.Out.Flush();
                evStop.Wait();
            }
            return 0;
        }
    }
}
