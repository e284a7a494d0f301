// Stand-in for the Android/iOS platform project and the phone's devices: the console program.
// Phone [--ios] [--location LAT,LNG]; commands come one a line on standard input.
namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int at = Array.IndexOf(args, "--location");
            var handset = new Handset(args.Contains("--ios"), at >= 0 && at + 1 < args.Length ? args[at + 1] : null);
            handset.Echo = Console.WriteLine;
            Console.WriteLine(handset.Start());
            string line;
            while (!handset.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                    handset.Do(line);
                    if (!handset.Quit)
                    {
                        Console.WriteLine(handset.Screen());
                    }
                }
            }
            return 0;
        }
    }
}
