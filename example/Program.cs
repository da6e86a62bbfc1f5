/*
 * Reads a salt, key and optional file name from the command line, checks them with ValidateService
 * and prints the true or false result.
 */
using System;

namespace Dorvenex.Utils.Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var service = new ValidateService();
            // A third argument is passed as the file name; otherwise the two-argument overload is
            // used.
            var valid = args.Length > 2 ? service.ValidateKey(args[0], args[1], args[2]) : service.ValidateKey(args[0], args[1]);
            Console.WriteLine(valid);
        }
    }
}
