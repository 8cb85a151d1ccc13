// The phone stand-in's start (see Platform.cs): sets up the platform, creates the app and starts
// it as a phone's LoadApplication would, then shows each page as text and reads typed lines.
using System;
using System.IO;
using Enterprise;

namespace Phone
{
    public static class Program
    {
        /// <summary>
        /// The folder of this phone's saved properties and credentials: ENTERPRISE_PHONE_DATA, or
        /// .enterprise-phone in the home folder.
        /// </summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("ENTERPRISE_PHONE_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".enterprise-phone");

        /// <summary>Starts the app on a phone whose files are in dataFolder.</summary>
        public static Screen Start(string dataFolder)
        {
            var loop = PhonePlatform.Init(dataFolder);
            loop.ForgetOperations();
            var app = loop.Invoke(() =>
            {
                var created = new App();
                created.SendStart();
                return created;
            });
            var screen = new Screen(loop, app);
            screen.Settle();
            return screen;
        }

        public static void Main()
        {
            var screen = Start(DataFolder);
            Console.WriteLine("Type \"N text\" to type into or pick with control N, \"tap N\", \"back\" or \"quit\".");
            while (true)
            {
                Console.WriteLine();
                Console.WriteLine(screen.Render());
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || !screen.Execute(line)) break;
            }
        }
    }
}
