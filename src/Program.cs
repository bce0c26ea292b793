/*
 * Chains SHA-512 hashes over a date, a dash-free NIP and a bank account taken from the command
 * line, then writes the resulting hex text to a file named from those values and prints it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PlikPlaski
{
    class Program
    {
        private static string _nip = "";
        private static string _bankAccount = "";
        private static string _date = "";
        /// <summary>
        /// Main overwrites both config defaults before they are used.
        /// </summary>
        private static int _transformations = Convert.ToInt32(ConfigurationManager.AppSettings["Transformations"]);
        private static string _outputDir = ConfigurationManager.AppSettings["FolderZapisu"];
        
        static void Main(string[] args)
        {
            // With fewer than four arguments the program exits without output.
            if (args.Length < 4) return;
            _nip = args[0].Replace("-", "");
            _bankAccount = args[1];
            _transformations = Convert.ToInt32(args[2]);
            _outputDir = args[3];
            // File names are appended directly, so the folder must end in a backslash.
            if (!_outputDir.EndsWith(@"\")) _outputDir += @"\";
            _date = args.Length > 4 ? args[4].Replace("-", "") : $"{DateTime.Now.Date:yyyyMMdd}";

            var input = _date + _nip + _bankAccount;
            Console.WriteLine(input);

            var sb = new StringBuilder(128);
            using (SHA512 sha = new SHA512Managed())
            {
                var hashValue = sha.ComputeHash(Encoding.UTF8.GetBytes(input));

                // Each round hashes the lowercase hex of the prior hash. sb keeps the last round's
                // input, so one round writes the first hash's hex and zero rounds write an empty
                // line.
                for (var i = 0; i < _transformations; i++)
                {   // SHA512(lowercase(hex(HashValue)))
                    sb.Clear();
                    // Hex digits by using format specifier "X2" for each byte
                    foreach (var b in hashValue) 
                        sb.Append(b.ToString("X2"));
                    // Convert hex value to lowercase and hash it
                    hashValue = sha.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString().ToLower()));
                }  
            }

            using (var sw = new StreamWriter(_outputDir + _nip + "-" + _bankAccount + "-" + _date + ".txt"))
            {
                sw.WriteLine(sb.ToString().ToLower());
            }

            Console.WriteLine(sb.ToString().ToLower());
        }
    }
}
