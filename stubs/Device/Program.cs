/*
 * The phone stand-in's console: boots the app and reads commands from standard input, one a line,
 * printing the screen after each and what leaves the app as it happens. The phone's storage is
 * the folder given as the first argument, else MIRILIO_PHONE_STORAGE, else ./phone-data.
 */
using System;
using System.IO;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var storage = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("MIRILIO_PHONE_STORAGE") ?? "phone-data";
            var phone = new PhoneDevice(storage);
            phone.Output = line => Console.WriteLine("» " + line);
            Console.WriteLine(phone.Boot());
            var echo = Console.IsInputRedirected;
            string command;
            while (phone.Running && (command = Console.ReadLine()) != null)
            {
                if (command.Trim() == "")
                    continue;
                if (command.Trim() == "quit")
                    break;
                if (echo)
                    Console.WriteLine("> " + command);
                try
                {
                    Console.WriteLine(phone.Run(command));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("? " + ex.Message);
                }
            }
            if (!phone.Running)
                Console.WriteLine("(aplikacja zamknięta)");
            return 0;
        }
    }
}
