using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace SolleVo.Utility
{
    /// <summary>
    /// Generic utility methods used across multiple projects
    /// </summary>
    public static class Common
    {

        /// <summary>
        /// Resize an array. This Redim Preserve equivelent function allows you to pass in the original array and the new required size.
        /// If the new size is smaller than the previous size it will be truncated.  All new elements will be initialized to their default value 
        /// as determined by the element data type
        /// </summary>
        /// <param name="aOrig">The original array that you would like to Resize</param>
        /// <param name="iNewSize">The new size of the original array</param>
        /// <returns>
        /// A new array of size iNewSize with all values from aOrig preserved.
        /// </returns>
        /// <remarks>
        /// SAMPLE:
        /// In this instance we have an integer array with 100 elements.  We will resize it to 150 elements while maintaining all values.
        /// 
        /// int[] intMyArray = new int[100];
        /// 
        /// intMyArray = (int[])ResizeArray(intMyArray, 150);
        /// </remarks>
        public static Array ResizeArray(Array aOrig, int iNewSize)
        {

            // create the dynamically sized array
            Array aDest = Array.CreateInstance(aOrig.GetType().GetElementType(), iNewSize);

            // set the count to the smallest of the two array sizes
            int iCopyLen = Math.Min(aOrig.Length, iNewSize);

            // only copy the array when at least one item exists
            if (iCopyLen > 0)
                // append the original items to the new array
                Array.Copy(aOrig, aDest, iCopyLen);

            // The result is always a new array, even when iNewSize equals the old length, so
            // callers must assign the return value; a negative iNewSize makes CreateInstance
            // throw.
            return aDest;
        }

        /// <summary>
        /// Determines whether the given string is a number, similar to VB6 IsNumeric function
        /// </summary>
        /// <param name="sTest">The string to test.</param>
        /// <returns>true / false indicating test of whether the string contains only numerics.</returns>
        /// <remarks>
        /// THIS FUNCTION WILL ONLY TEST WHETHER THE STRING IS ALL NUMERIC, WITH AT MOST ONE DECIMAL POINT.
        /// </remarks>
        public static bool IsNumeric(string sTest)
        {
            // Only one "." is allowed, so "1.2.3" fails while ".5" and "5." both pass; signs,
            // exponents and separators other than "." are rejected.
            bool blnDecimal = false;

            // loop through the string & check each character
            foreach (char c in sTest)
            {

                // char.IsNumber also accepts non-ASCII digits and numeric symbols such as
                // fractions, so a true result does not guarantee the text parses with int or
                // double methods.
                if (!char.IsNumber(c))
                {

                    // if the character is a "." then its the decimal char
                    if (c == '.')
                    {
                        // make sure this is the first decimal we've encountered
                        if (!blnDecimal)
                            // first decimal encountered, set the bool
                            blnDecimal = true;
                        else
                            // this is not the first decimal, return false
                            return false;
                    }
                    else
                        // this is NOT a number, return false
                        return false;

                }
            }

            // the string has passed all the tests
            // make sure the string isn't empty before we return true
            if (sTest.Length == 0)
                return false;
            else
                // can reasonably assume from above tests that this is a number
                return true;
        }

        /// <summary>
        /// Determines whether the given string is an integer, similar to VB6 IsNumeric function
        /// </summary>
        /// <param name="sTest">The string to test.</param>
        /// <returns>true / false indicating test of whether the string contains only numeric whole integers.</returns>
        /// <remarks>
        /// ONLY RETURNS TRUE IF THE STRING CONTAINS AN INTEGER (Whole number like -1, or 3)
        /// </remarks>
        public static bool IsInteger(string sTest)
        {
            // remove any "-" such that we can test to see if we have a negative number
            if ((sTest.StartsWith("-") && sTest.Length > 1))
                sTest = sTest.Substring(1, sTest.Length - 1);

            // loop through the string & check each character
            foreach (char c in sTest)
            {

                // Only one leading "-" is stripped; a lone "-" is left as is and fails here, and a
                // "+" sign is rejected.
                if (!char.IsNumber(c))
                {
                    // this is NOT an integer, return false
                    return false;
                }
            }

            // the string has passed all the tests
            // make sure the string isn't empty before we return true
            if (sTest.Length == 0)
                return false;
            else
                // can reasonably assume from above tests that this is a number
                return true;
        }

        /// <summary>
        /// waits the specified number of seconds
        /// </summary>
        /// <param name="intSeconds">an integer value for how many seconds you would like your program to wait.</param>
        public static void WaitTimer(int intSeconds)
        {
            // wait for the specified number of seconds
            Thread.Sleep(intSeconds * 1000);

        }

        /// <summary>
        /// Retruns the calling method as an a string in the form namespace.class.method
        /// </summary>
        /// <returns>class name and method name, dotted, like namespace.class.method</returns>
        /// <remarks>
        /// SAMPLE:
        /// This method, Common.GetCallingMethod would be called in a method called from another method in namespace mynamespace
        /// in a class called myclass.  The function would return "mynamespace.myclass.mymethod" where mymethod is the name of 
        /// the method that called Common.GetCallingMethod.
        /// 
        /// </remarks>
        public static string GetCallingMethod()
        {
            //get the current stack trace
            StackTrace stackTrace = new StackTrace(true);

            // Stays null when every frame above this one belongs to the type compared below, for
            // example if nothing outside it is on the stack.
            string sMethodName = null;

            // Frame 0 is this method itself, so the walk starts at its caller.
            for (int lngCounter = 1; lngCounter < stackTrace.FrameCount; lngCounter++)
            {
                // The comparison uses the literal type name, not typeof(Common); the type's name
                // must match it exactly for frames from this class to be skipped. A method without
                // a declaring type would throw here.
                if (stackTrace.GetFrame(lngCounter).GetMethod().DeclaringType.ToString() == "SolleVo.Utility.Common")
                {
                    // skip all the stack entries for this object, we are only interested in the 
                    // calling method 
                }
                else
                {
                    // build the output string from the full namespace & object name + the calling method
                    sMethodName = stackTrace.GetFrame(lngCounter).GetMethod().DeclaringType.ToString()
                                        + "." + stackTrace.GetFrame(lngCounter).GetMethod().Name;
                    // Only the first frame from another type is reported, giving
                    // "Namespace.Class.Method".
                    break;
                }
            }

            return sMethodName;
        }

        /// <summary>
        /// converts a string to an array of integers one for each digit
        /// </summary>
        /// <param name="sInput">a string value to convert to an array of integers.</param>
        /// <remarks>
        /// The input string *MUST* contain only digits 0 to 9.  An exception will be thrown if a character other 
        /// than a digit are passed.
        /// </remarks>
        public static Int32[] toIntArray(string sInput)
        {
            // Sized to the input length, which the loop fills completely because any non-digit
            // throws before a slot is left unused. An empty string gives an empty array.
            int[] arrInts = new int[sInput.Length];

            int intCount = 0;

            foreach (char c in sInput)
            {

                // char.IsDigit accepts any Unicode decimal digit, not just '0' to '9'.
                if (char.IsDigit(c))
                {
                    // Each digit becomes its value, for example "407" gives {4, 0, 7}.
                    arrInts[intCount] = Convert.ToInt32(c.ToString());
                    intCount += 1;
                }
                else
                    throw new Exception("Input is not exclusively digits, cannot create an integer array.");

            }

            return arrInts;

        }

        /// <summary>
        /// creates a string of cryptographically strong random text
        /// </summary>
        /// <param name="iNumChars">the number of characters in the resulting string</param>
        /// <param name="bInsensitive">true to return only base32 characters (for insensitive character sets), false for mixed case</param>
        /// <returns>string of random characters from the source character set</returns>
        public static string CryptoRandomString(int iNumChars, bool bInsensitive = true)
        {

            // Zero or negative lengths return an empty string rather than throwing.
            if (iNumChars <= 0) return "";
            const string SENSITIVE_CHARSET = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ@#%!^*-$.abcdefghikmnpqrstuvwxyz";
            // With bInsensitive only the first 32 characters are used, which hold digits 2 to 9
            // and upper-case letters, so the result can be read back without regard to case.
            int modcount = 32;
            if (!bInsensitive) modcount = SENSITIVE_CHARSET.Length;
            var rnd = new byte[iNumChars];
            // Each random byte selects one character; the byte value modulo modcount is the index,
            // for example 200 % 32 = 8 picks 'A'.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(rnd);
            String sRndStr = "";
            for (int i = 0; i < iNumChars; i++) sRndStr = sRndStr + SENSITIVE_CHARSET[rnd[i] % modcount];
            return sRndStr;

        }


    }
}
