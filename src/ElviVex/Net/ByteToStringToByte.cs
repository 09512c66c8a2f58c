using System;

namespace ElviVex.Net
{
    public static class ByteToStringToByte
    {
        public static byte[] StringToByteArray(string str)
        {
            byte[] bytes = Convert.FromBase64String(str);
            return bytes;
        }

        public static string ByteArrayToString(byte[] arr)
        {

            string str = Convert.ToBase64String(arr);
            return str;
        }
    }
}
