/*
 * Serves fixed strings by numeric id, computing each on first request and caching it. The static
 * constructor builds a character key from the executing assembly's public key token. GetString
 * turns the id into a slot and XORs each stored character of that slot with a key character. The
 * results therefore depend on the token the assembly carries.
 */
using System;

namespace Resources
{
    internal sealed class LocalStringTable
    {
        static LocalStringTable()
        {
            byte[] arr = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
            int len = arr.Length;
            key = new char[len];
            for (int i = 0; i < len; i++)
            {
                // Each key character is the byte XORed with itself shifted four bits left.
                // Example: 0x12 gives 0x12 ^ 0x120 = 0x132.
                key[i] = (char)((arr[i]) ^ ((arr[i] & 0xff) << 4));
            }
            // Holds one cache entry per switch case, for slots 0 to 27.
            cache = new string[28];
        }

        private static readonly char[] key;
        private static readonly string[] cache;
        internal static string GetString(int id)
        {
            // The slot is the id XOR 1539843558; for example, 1539843559 gives slot 1. An id that
            // maps outside slots 0 to 27 makes the cache read throw IndexOutOfRangeException.
            int index = id ^ 1539843558;
            string result = cache[index];
            if (result != null)
                return result;
            switch (index)
            {
                case 0: result = "ࠈࡪ\x001cಣಿश"; break;
                case 1: result = "ಌತ\x0018ଧડ"; break;
                case 2: result = "କഭ\x001cஜᠰड\u05ec"; break;
                case 3: result = "\x0A3E\u0c70\x0C22\u0b0A=ࠄ"; break;
                case 4: result = "ࠒജѺब୯ଵॸ"; break;
                case 5: result = "\x0ADD\u0feegକల\u0c7bಞࡱऒ"; break;
                case 6: result = "\x0C41\u0cd4஠|ലബय"; break;
                case 7: result = "ຝ\u02bfߋਤ஦ൢ"; break;
                case 8: result = "୧Ѿᠷ੥\x0CF4සબ"; break;
                case 9: result = "໙\u0d65୭ді\u0d52\x0AF8Ⴧ"; break;
                case 10: result = "ࠋಀࠑॿ\x0ADD؜ੁ\x0b5d"; break;
                case 11: result = "ଗ\x0cf4ࠒ࠲\u09d8\x0a75)"; break;
                case 12: result = "\x0bd7ૺ<\x094e\x0aa0\u0afcୀ"; break;
                case 13: result = "୬ய\u0016૧ോ"; break;
                case 14: result = "࣓ීڋ\u0B51ர"; break;
                case 15: result = "ความ"; break;
                case 16: result = "ᠶ০ѐಶ௴ज"; break;
                case 17: result = "ດଘ\u0769\u08f6\u0bf2Ӵ\u0ad0ॾ"; break;
                case 18: result = "௲ಀ\x0AD9ഢࠢू\x0C41"; break;
                case 19: result = "+૭ഞࣵේڜଘ"; break;
                case 20: result = "᠒ऺ௲\x0cc4૦ଵ\u07d9\x0d52"; break;
                case 21: result = "૦क\x0087ӽ\x0bcb=\x0ADF\x0AA0଄"; break;
                case 22: result = "શಁ५௹ӶӸ\u109cଇ\u0b4e"; break;
                case 23: result = "૨೫\x0cf1଱ଐभ৷ᠷꡅ"; break;
                case 24: result = "ࠐ\x08d1඾ක\x0bc8ࠃ\x0c4d"; break;
                case 25: result = "๶ᠾ\u0deb\u09ea\u0768\u05c4࠱ଟ\x0AC1"; break;
                case 26: result = "\x0A4A៛ৱߦढ௮ۯ\u0b40\x0cd5"; break;
                case 27: result = "এॾЀ๷Ԫࡲ"; break;
            }
            int len;
            char[] arr = new char[len = result.Length];
            char[] keyChars = key;
            int keyLen = keyChars.Length;
            // The key position starts from the raw id rather than the slot and then steps forward
            // one key character per text character, wrapping at the key length.
            for (int i = 0; i < len; ++i)
                arr[i] = (char)(result[i] ^ keyChars[(i + id) % keyLen]);
            result = new String(arr);
            // Each slot is computed once and then returned from the cache. The cache has no lock,
            // so concurrent first calls may each compute and store the same value.
            cache[index] = result;
            return result;
        }
    }
}
