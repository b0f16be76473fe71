using System;
using SolleVo.Utility;

namespace Example
{
    /// <summary>
    /// Example caller: prints check digits, base32 and random text for a digit string.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string sDigits = args.Length > 0 ? args[0] : "7992739871";

            Console.WriteLine("Luhn:       " + Encoding.AppendLuhnCheckdigit(sDigits));
            Console.WriteLine("USPS:       " + Encoding.AppendUSPSPub199Mod10Checkdigit(sDigits));
            Console.WriteLine("Base32:     " + Encoding.encodeBase32(System.Text.Encoding.ASCII.GetBytes(sDigits), false, true));
            Console.WriteLine("Random:     " + Common.CryptoRandomString(16));
        }
    }
}
