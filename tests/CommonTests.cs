/*
 * xUnit facts for the static helpers in Common: array resizing, numeric and integer text checks, a
 * timed wait, naming the caller, splitting digits and random strings. Each test builds its own
 * inputs, so they can run in any order; only the wait test depends on real elapsed time.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Xunit;

namespace SolleVo.Utility.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ResizeArrayPadsAndTruncates()
        {
            int[] aOrig = { 1, 2, 3 };

            // Growing pads the new slots with the element default, 0 for int, and shrinking keeps
            // the leading elements. The result is cast back because ResizeArray returns a general
            // array.
            Assert.Equal(new[] { 1, 2, 3, 0, 0 }, (int[])Common.ResizeArray(aOrig, 5));
            Assert.Equal(new[] { 1, 2 }, (int[])Common.ResizeArray(aOrig, 2));
        }

        [Fact]
        public void IsNumericAllowsOneDecimalPoint()
        {
            Assert.True(Common.IsNumeric("12.5"));
            // A second decimal point makes the text non-numeric, and empty text counts as
            // non-numeric rather than zero.
            Assert.False(Common.IsNumeric("1.2.3"));
            Assert.False(Common.IsNumeric(""));
            Assert.False(Common.IsNumeric("abc"));
        }

        [Fact]
        public void IsIntegerAllowsLeadingMinusOnly()
        {
            Assert.True(Common.IsInteger("-12"));
            Assert.False(Common.IsInteger("1.5"));
            // A minus sign needs at least one digit after it.
            Assert.False(Common.IsInteger("-"));
            Assert.False(Common.IsInteger(""));
        }

        [Fact]
        public void WaitTimerWaitsTheSeconds()
        {
            Stopwatch swTimer = Stopwatch.StartNew();

            Common.WaitTimer(1);

            // The bound sits a little under one second to leave room for clock resolution.
            Assert.True(swTimer.Elapsed.TotalSeconds >= 0.99);
        }

        [Fact]
        public void GetCallingMethodNamesTheCaller()
        {
            // The expected name is the namespace-qualified class plus method of the immediate
            // caller, here this test method itself.
            Assert.Equal("SolleVo.Utility.Tests.CommonTests.GetCallingMethodNamesTheCaller", Common.GetCallingMethod());
        }

        [Fact]
        public void ToIntArraySplitsDigitsAndRejectsOthers()
        {
            Assert.Equal(new[] { 4, 0, 7 }, Common.toIntArray("407"));
            // Assert.Throws matches the exact type, so toIntArray must throw Exception itself and
            // not a subclass.
            Assert.Throws<Exception>(() => Common.toIntArray("4a7"));
        }

        [Fact]
        public void CryptoRandomStringUsesTheChosenCharacterSet()
        {
            const string SENSITIVE_CHARSET = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ@#%!^*-$.abcdefghikmnpqrstuvwxyz";
            string sInsensitive = Common.CryptoRandomString(200);
            string sSensitive = Common.CryptoRandomString(200, false);

            Assert.Equal(200, sInsensitive.Length);
            // The first 32 characters are digits 2 to 9 and upper-case letters, so the default
            // call uses no lower-case letters or symbols.
            Assert.True(sInsensitive.All(c => SENSITIVE_CHARSET.Substring(0, 32).IndexOf(c) >= 0));
            Assert.Equal(200, sSensitive.Length);
            Assert.True(sSensitive.All(c => SENSITIVE_CHARSET.IndexOf(c) >= 0));
            // This relies on 200 draws being enough to hit at least one character past the first
            // 32.
            Assert.Contains(sSensitive, c => SENSITIVE_CHARSET.IndexOf(c) >= 32);
            Assert.Equal("", Common.CryptoRandomString(0));
        }
    }
}
