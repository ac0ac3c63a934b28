/*
 * Checks the EncryptedIO helpers: text written to a file reads back unchanged even with separator
 * characters and accented letters, Encrypt and Decrypt undo each other, and bytes convert to
 * hexadecimal text and back.
 */
using System;
using Welvevio.CryptIO;
using Xunit;

namespace Welvevio.Tests
{
    public class EncryptedIOTests
    {
        [Fact]
        public void WriteDataThenReadDataGivesEachFileItsText()
        {
            EncryptedIO.WriteData("test1.dat", "first text");
            // The | and ^ here are the characters the places file uses as separators, so they must
            // survive the round trip.
            EncryptedIO.WriteData("test2.dat", "second|text^");
            Assert.Equal("first text", EncryptedIO.ReadData("test1.dat"));
            Assert.Equal("second|text^", EncryptedIO.ReadData("test2.dat"));
            Assert.Equal("", EncryptedIO.ReadData("never-written.dat"));
            EncryptedIO.WriteData("test3.dat", "Café Zoë");
            Assert.Equal("Café Zoë", EncryptedIO.ReadData("test3.dat"));
        }

        [Fact]
        public void DecryptGivesBackWhatEncryptWrote()
        {
            byte[] encrypted = EncryptedIO.Encrypt("Lunch at noon");
            // The encrypted bytes must differ from the plain encoded text.
            Assert.NotEqual(EncryptedIO.Encoding.GetBytes("Lunch at noon"), encrypted);
            Assert.Equal("Lunch at noon", EncryptedIO.Decrypt(encrypted));
            Assert.Equal("Crème", EncryptedIO.Decrypt(EncryptedIO.Encrypt("Crème")));
        }

        [Fact]
        public void ByteStringIsUpperCaseHexThatStringBytesReads()
        {
            byte[] bytes = new byte[] { 0x0A, 0xFF, 0x00 };
            // Each byte becomes two upper-case hex digits and keeps its leading zero: 0x0A, 0xFF
            // and 0x00 give 0A, FF and 00.
            Assert.Equal("0AFF00", EncryptedIO.ByteString(bytes));
            Assert.Equal(bytes, EncryptedIO.StringBytes(EncryptedIO.ByteString(bytes)));
            // Letters outside hexadecimal must raise FormatException.
            Assert.Throws<FormatException>(delegate { EncryptedIO.StringBytes("ZZ"); });
        }
    }
}
