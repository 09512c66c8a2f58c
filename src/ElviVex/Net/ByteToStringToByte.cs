/*
 * Converts between byte arrays and Base64 text with the framework's Convert class; decoding input
 * that is not valid Base64 throws FormatException.
 */
using System;

namespace ElviVex.Net
{
    public static class ByteToStringToByte
    {
        public static byte[] StringToByteArray(string str)
        {
            return Convert.FromBase64String(str);
        }

        public static string ByteArrayToString(byte[] arr)
        {

            return Convert.ToBase64String(arr);
        }
    }
}
