/*
 * Checks base32 encoding against the standard "foobar" vector, round-trips every padding length
 * through both alphabets, and appends and verifies Luhn and USPS mod-10 check digits.
 */
using System.Linq;
using Xunit;

namespace SolleVo.Utility.Tests
{
    public class EncodingTests
    {
        private static readonly byte[] byFoobar = System.Text.Encoding.ASCII.GetBytes("foobar");

        [Fact]
        public void EncodeBase32GivesKnownText()
        {
            // The second argument picks the alternative alphabet and the third adds "=" padding to
            // a multiple of eight characters; without it the trailing "=" are dropped.
            Assert.Equal("MZXW6YTBOI======", Encoding.encodeBase32(byFoobar, false, true));
            Assert.Equal("MZXW6YTBOI", Encoding.encodeBase32(byFoobar, false, false));
            // With the alternative alphabet a single byte no longer encodes to the standard "MY",
            // so the two alphabets differ.
            Assert.Equal("N2======", Encoding.encodeBase32(new byte[] { 0x66 }, true, true));
        }

        [Fact]
        public void DecodeBase32RoundTrips()
        {
            Assert.Equal(byFoobar, Encoding.decodeBase32("MZXW6YTBOI======", false));

            // Base32 works on 5-byte groups, so lengths 1 to 6 cover every remainder and hence
            // every padding amount.
            for (int iLength = 1; iLength <= 6; iLength++)
            {
                byte[] byInput = byFoobar.Take(iLength).ToArray();
                foreach (bool bSafeCharacters in new[] { false, true })
                {
                    string sEncoded = Encoding.encodeBase32(byInput, bSafeCharacters, true);
                    // Decoding has to use the same alphabet flag as encoding.
                    Assert.Equal(byInput, Encoding.decodeBase32(sEncoded, bSafeCharacters));
                }
            }
        }

        [Fact]
        public void LuhnCheckdigitIsAppendedAndVerified()
        {
            // "7992739871" with check digit 3 is the usual Luhn worked example.
            Assert.Equal("79927398713", Encoding.AppendLuhnCheckdigit("7992739871"));
            Assert.True(Encoding.VerifyLuhnCheckdigit("79927398713"));
            // Changing only the last digit must make verification fail.
            Assert.False(Encoding.VerifyLuhnCheckdigit("79927398714"));
        }

        [Fact]
        public void USPSPub199Mod10CheckdigitIsAppendedAndVerified()
        {
            // 5*3 + 4 + 3*3 + 2 + 1*3 = 33, so the check digit is 7.
            Assert.Equal("123457", Encoding.AppendUSPSPub199Mod10Checkdigit("12345"));
            // 5*3 + 5 = 20 is a multiple of ten, so the check digit is 0.
            Assert.Equal("550", Encoding.AppendUSPSPub199Mod10Checkdigit("55"));
            Assert.True(Encoding.VerifyUSPSPub199Mod10Checkdigit("123457"));
            Assert.False(Encoding.VerifyUSPSPub199Mod10Checkdigit("123458"));
        }
    }
}
