/*
 * Checks FieldBinaryDataFirstHigh, which reads big-endian values out of a byte array at a position
 * that each read moves on, and HexUtils' conversion of bytes to hex text.
 */
using EvtaDor.Others;
using Xunit;
using F = EvtaDor.FieldBinary.FieldBinaryDataFirstHigh;

namespace EvtaDor.Tests
{
    public class FieldAndHexTests
    {
        [Fact]
        public void ReadsARecordFieldByField()
        {
            // The record holds 1, 2, 4 and 8 bytes of numbers, then "ab" ended by a zero, one byte
            // to skip, and then "xyz".
            byte[] data = {
                0x7F, 0x12, 0x34, 0xFE, 0xDC, 0xBA, 0x98,
                0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08,
                (byte)'a', (byte)'b', 0, 0xEE, (byte)'x', (byte)'y', (byte)'z' };
            ushort pos = 0;
            Assert.Equal(0x7F, F.GetByte(ref data, ref pos));
            Assert.Equal(0x1234, F.GetUInt16(ref data, ref pos));
            Assert.Equal(0xFEDCBA98u, F.GetUInt32(ref data, ref pos));
            Assert.Equal(0x0102030405060708ul, F.GetUInt64(ref data, ref pos));
            // 1 + 2 + 4 + 8 bytes have been read, so the position is 15.
            Assert.Equal(15, pos);
            Assert.Equal("ab", F.GetString(ref data, ref pos));
            // The two letters and the ending zero move the position from 15 to 18.
            Assert.Equal(18, pos);
            F.GetSkip(ref data, ref pos, 1);
            // This overload takes the position by value and uses 21 as an exclusive end, so it
            // reads bytes 19 and 20 and leaves pos at 19.
            Assert.Equal("xy", F.GetString(ref data, pos, 21));
            Assert.Equal(19, pos);
        }

        [Fact]
        public void BytesToHexInEitherCase()
        {
            byte[] b = { 0x00, 0x0A, 0xFF };
            Assert.Equal("000AFF", HexUtils.BytesToHexString(b));
            // Passing false gives lowercase digits.
            Assert.Equal("000aff", HexUtils.BytesToHexString(b, false));
        }
    }
}
