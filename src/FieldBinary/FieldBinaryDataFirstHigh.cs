/*
 * Static readers that decode big-endian fields from a byte array, advancing a shared UInt16 read
 * position passed by reference so consecutive calls walk through a record field by field.
 */
using System;
using System.Linq;
using System.Text;

namespace EvtaDor.FieldBinary
{
    public class FieldBinaryDataFirstHigh
    {
        
        public static byte GetByte(ref byte[] data , ref UInt16 pos)
        {
            return (data[pos++]);
        }
        public static UInt16 GetUInt16(ref byte[] data,ref UInt16 pos)
        {
            // C# evaluates operands left to right, so the first byte is the high one: bytes 0x12
            // 0x34 give 0x1234 and pos advances by 2.
            return (UInt16)(data[pos++] <<8 | data[pos++]);
        }
        public static UInt32 GetUInt32(ref byte[] data, ref UInt16 pos)
        {
            return (UInt32)(data[pos++] << 24 | data[pos++] << 16 | data[pos++] << 8 | data[pos++]);
        }
        public static UInt64 GetUInt64(ref byte[] data, ref UInt16 pos)
        {
            // The left call runs first, so the first four bytes form the high 32 bits; pos
            // advances by 8.
            return ((UInt64)GetUInt32(ref data, ref pos) << 32) | GetUInt32(ref data, ref pos);
        }
        public static void GetSkip(ref byte[] data, ref UInt16 pos,UInt16 count )
        {
            pos += count; 
        }
        public static string GetString(ref byte[] data, ref UInt16 pos)
        {
            StringBuilder dataTemp = new StringBuilder();
            // Reads a zero-terminated string, mapping each byte to the char with the same code;
            // the terminator byte is consumed but not returned.
            while (data[pos] != 0)
            {
                dataTemp.Append((char)data[pos++]);
            }
            pos++;
            return dataTemp.ToString();
        }
        public static string GetString(ref byte[] data, UInt16 pos,UInt16 length)
        {
            StringBuilder dataTemp = new StringBuilder();
            // length is an end index, not a count: pos 4 and length 8 read bytes 4 to 7, and the
            // caller's position does not move because pos is passed by value.
            for(;pos < length;pos++)
            {
                dataTemp.Append((char)data[pos]);
            }            
            return dataTemp.ToString();
        }

    }
}
