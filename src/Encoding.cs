using System;
using System.Linq;
using System.Text;

namespace SolleVo.Utility
{

    /// <summary>
    /// Methods to encode and decode text strings into various encodings
    /// </summary>
    public static class Encoding
    {

        /// <summary>
        /// convert a byte buffer to a base32 string (with optional safe characters and padding).
        /// </summary>
        /// <param name="byInput">byte input buffer</param>
        /// <param name="bSafeCharacters">true to use safer character set</param>
        /// <param name="bPad">true to pad output with '='</param>
        /// <returns>string base32 encoded buffer</returns>
        public static string encodeBase32(byte[] byInput, bool bSafeCharacters, bool bPad)
        {
            // The character order sets each 5-bit value; changing it breaks decoding of existing
            // output.
            const string STANDARD_CHARSET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            const string SAFER_CHARSET = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            // Base32 turns each 5 bytes into 8 characters, so 1.6 characters per byte is the
            // expected length.
            System.Text.StringBuilder output = new System.Text.StringBuilder((int)(byInput.Length * 1.6));
            string sCharSet = null;
            if (bSafeCharacters) sCharSet = SAFER_CHARSET; else sCharSet = STANDARD_CHARSET;

            byte[] workBuffer = new byte[8]; // rotating byte buffer used for working

            for (int i = 0; i < byInput.Length; i += 5)
            {

                // Get the # of bytes to be processed (at most 5)
                int numBytes = Math.Min(5, byInput.Length - i);

                // Copy the bytes from the input buffer used and reverse, then stick a 0 in the most significant position. this is done so that when we loop through
                // bit position from a 64 bit word, the correct bits are pulled for encoding.
                Array.Clear(workBuffer, 0, workBuffer.Length);
                // The group's bytes sit at the low end of the 8-byte buffer; after reversing they
                // become the top bytes of the 64-bit value read below, leaving the first input
                // byte at bits 63 to 56.
                Array.Copy(byInput, i, workBuffer, 0, numBytes);
                Array.Reverse(workBuffer);

                // convert to a 64-bit UInt int from the working buffer
                UInt64 quantum = BitConverter.ToUInt64(workBuffer, 0);

                // Loop through each position in the 64-bit word & use that bit pattern as an index into the charset used for this encoding. 
                // append this character to the resulting string.
                for (int l = 59; l > (59 - (numBytes * 8)); l -= 5)
                {
                    // Starting at bit 59 takes 5 bits at a time from bit 63 down. One input byte
                    // gives 2 characters, 2 give 4, 3 give 5, 4 give 7 and 5 give 8.
                    output.Append(sCharSet[(int)((quantum >> l) & 31)]);
                }
            }

            // pad with '=' characters.
            if (bPad && (output.Length % 8) != 0)
            {
                // Padding brings the length up to a multiple of 8, so 1 input byte becomes
                // "XX======".
                output.Append("".PadRight(8 - output.Length % 8, '='));
            }

            return output.ToString();
        }


        /// <summary>
        /// Decodes a string buffer that is in base32 encoding into a byte buffer.
        /// </summary>
        /// <param name="encoded">the base32 encoded string</param>
        /// <param name="bSafeCharacters">were safe characters used or not in the encoding</param>
        /// <returns>byte array of alphabet characters in the encoded string resulting from the decoding of the string</returns>
        public static byte[] decodeBase32(string encoded, bool bSafeCharacters)
        {
            // Must match the character sets in encodeBase32 exactly.
            const string STANDARD_CHARSET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            const string SAFER_CHARSET = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

            // Only "=" at either end is removed; whitespace and lower-case letters are not
            // handled and throw below.
            encoded = encoded.Trim(new char[] { '=' });
            // Gives 5 bytes per 8 characters, rounded down: the bits of a final partial character
            // are padding, so 2 characters give a 1-byte buffer.
            byte[] buffer = new byte[(int)Math.Floor(5 * ((double)encoded.Length / 8))];

            string sCharSet = null;
            if (bSafeCharacters) sCharSet = SAFER_CHARSET; else sCharSet = STANDARD_CHARSET;

            int pos_encoded = 8;
            int pos_buffer = 0;
            byte rollover = 0;

            foreach (char c in encoded)
            {
                // IndexOf returns -1 for a character outside the set, which would corrupt the output.
                int i = sCharSet.IndexOf(c);
                if (i < 0)
                    throw new FormatException("Input is not exclusively base32 characters, cannot decode it.");
                // pos_encoded counts the unfilled bits in the current byte; while more than 5
                // remain, the whole 5-bit value fits.
                if (pos_encoded > 5)
                {
                    rollover = (byte)(rollover | (i << (pos_encoded - 5)));
                    pos_encoded -= 5;
                }
                else
                {
                    rollover = (byte)(rollover | (i >> (5 - pos_encoded)));
                    buffer[pos_buffer] = rollover;
                    pos_buffer++;
                    // The leftover low bits of this value start the next byte.
                    rollover = (byte)(i << (3 + pos_encoded));
                    pos_encoded += 3;
                }
            }

            return buffer;
        }

        /// <summary>
        /// appends luhn mod 10 check-digit to a string buffer
        /// </summary>
        /// <param name="sInput">string buffer to append the luhn mod 10 check-digit to</param>
        /// <returns>string buffer with check-digit appended</returns>
        public static string AppendLuhnCheckdigit(string sInput)
        {

            int lngResult = 0;
            // Non-digit input throws through toIntArray.
            Int32[] arrInts = Common.toIntArray(sInput);
            Int32[] arrTwos = new Int32[arrInts.Length];

            Array.Copy(arrInts, arrTwos, arrInts.Length);

            // loop through each digit in the string.
            for (int lngCounter = (arrInts.Length - 1); lngCounter >= 0; lngCounter -= 2)
            {
                // Starting from the rightmost digit, every other digit is doubled and its digits
                // added, so 7 gives 14, which counts as 1 + 4 = 5.
                arrTwos[lngCounter] = Common.toIntArray((arrInts[lngCounter] * 2).ToString()).Sum();
            }

            // For "7992739871" the weighted sum is 67, which gives check digit 3.
            int wIntSum = arrTwos.Sum();

            // determine the value to add to the weighted total in order to 
            // get the string to evenly divide by ten.
            for (int intCounter = 0; intCounter < 10; intCounter++)
            {
                // The smallest value from 0 to 9 that makes the total a multiple of 10 is always
                // found.
                if ((wIntSum + intCounter) % 10 == 0)
                {
                    lngResult = intCounter;
                    break;
                }
            }

            // return the string + the mod 10 check-digit result for that string
            return sInput + lngResult.ToString();
        }

        /// <summary>
        /// Returns true if the check-digit on provided string is a proper verification of the preceeding segment of the string.
        /// </summary>
        /// <param name="sInput">string to test</param>
        /// <returns>true of false based on check</returns>
        public static bool VerifyLuhnCheckdigit(string sInput)
        {
            // An empty input throws because the length minus one is negative.
            return AppendLuhnCheckdigit(sInput.Substring(0, sInput.Length - 1)) == sInput;
        }


        /// <summary>
        /// appends USPS PUB199 Appendix B mod10 check-digit to a string buffer
        /// </summary>
        /// <param name="sInput">string buffer to append the mod 10 check-digit to</param>
        /// <returns>string buffer with check-digit appended</returns>
        /// <remark>
        /// (see USPS Publication 199.pdf) step-by-step appended mod 10 check-digit calculation:
        ///  1) Add all numbers on suffix bar code starting from the far right and performing calculation moving left
        ///  2) Use 3, 1, 3, 1, Etc as multipliers starting on the right and working left
        ///  3) Multiply each character by the corresponding multiplier to arrive at product
        ///  4) Add up the resulting products for the total 
        ///  5) Divide the sum of the products by 10
        ///  6) the check digit is 10 minus the remainder of the division
        /// </remark>
        public static string AppendUSPSPub199Mod10Checkdigit(string sInput)
        {
            // Weights 3 and 1 alternate from the rightmost digit, which gets weight 3.
            Int32 lngResult = 0;
            Int32[] arrInts = Common.toIntArray(sInput);

            // loop through each digit in the string.
            for (int lngCounter = (arrInts.Length - 1); lngCounter >= 0; lngCounter -= 2)
            {
                // step 2 from above remark
                arrInts[lngCounter] = arrInts[lngCounter] * 3;
            }

            // steps 4 and 5 from the remark above.
            int lngSum = arrInts.Sum();

            // step 6 from the remark above.
            lngResult = (10 - lngSum % 10) % 10;

            // return the string + the check digit result for that string
            return sInput + lngResult.ToString();
        }

        /// <summary>
        /// Returns true if the check-digit on provided string is a proper verification of the preceeding segment of the string.
        /// </summary>
        /// <param name="sInput">string to test</param>
        /// <returns>true of false based on check</returns>
        public static bool VerifyUSPSPub199Mod10Checkdigit(string sInput)
        {
            // The check digit is recomputed and the whole string compared; an empty input throws.
            return AppendUSPSPub199Mod10Checkdigit(sInput.Substring(0, sInput.Length - 1)) == sInput;
        }

    }

}
