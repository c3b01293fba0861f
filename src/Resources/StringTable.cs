/*
 * Works like LocalStringTable over its own 36 slots. The id XOR 1539843558 selects a slot, and the
 * stored characters of that slot are XORed with a key derived from the executing assembly's public
 * key token. The result is cached. Other classes read fixed texts from it, such as the default and
 * fallback replacement texts and the error message format used by RecognitionHelper.
 */
using System;

namespace Resources
{
    internal sealed class StringTable
    {
        static StringTable()
        {
            byte[] arr = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
            int len = arr.Length;
            key = new char[len];
            for (int i = 0; i < len; i++)
            {
                // This is the same key rule as LocalStringTable, so both tables use one key for a
                // given assembly.
                key[i] = (char)((arr[i]) ^ ((arr[i] & 0xff) << 4));
            }
            // Sized to match the switch, for slots 0 to 35. Any id that maps outside that range
            // throws on the cache read.
            cache = new string[36];
        }

        private static readonly char[] key;
        private static readonly string[] cache;

        internal static string GetString(int id)
        {
            // Examples: 1539843556 gives slot 2, 1539843557 gives slot 3 and 1539843554 gives slot
            // 4, which are ids other classes pass in.
            int index = id ^ 1539843558;
            string result = cache[index];
            // A cached value is returned at once; null marks a slot that has not been computed
            // yet.
            if (result != null)
                return result;
            switch (index)
            {
                case 0: result = "ม\x0AD1౨ࠟഉय\u07ff႟\x0B3D"; break;
                case 1: result = "ृ\u0ad0௲\x0ADDକަ"; break;
                case 2: result = "¡༩ఀ"; break;
                case 3: result = "kઈ"; break;
                case 4: result = "ࡶ\x094dૢٌମ\x1af5"; break;
                case 5: result = "ଂೈ\u0c41\u0b59ೖՔ\u0bbd௩"; break;
                case 6: result = "௲\x0ADD"; break;
                case 7: result = "\u0b40ֻ\u0d71३Ⴐ੩ Ⴃ෪\u0B41"; break;
                case 8: result = "୍\u0ad3\x0b64ൢ"; break;
                case 9: result = "\x0d4dవ\u0bf8૨ੳà°†"; break;
                case 10: result = "\u0b84\t\u0AF5ഉ"; break;
                case 11: result = "\x0d4dࠦ\x9edऻ੼ൢध"; break;
                case 12: result = "ڸ\u0B4Aி\u0007૮"; break;
                case 13: result = "୬ய\u0016૧ൊ"; break;
                case 14: result = "࣓\u0DD7ڗୋ௶5૧ഈࣩැ"; break;
                case 15: result = "ක"; break;
                case 16: result = "Ý\u0d4d௱Մଢ़ଞܬ"; break;
                case 17: result = "૰੫ݺ෮߯Ӭ\u0d4dޡ"; break;
                case 18: result = "ଇ়ࢽ\x0ACD಼\x0B59 св"; break;
                case 19: result = "æಇଭ%ൄΪӳะ"; break;
                case 20: result = "ݤ\x5f7e᠞߲ੳ\u0d59\u0ac5\u0501"; break;
                case 21: result = "ഄీҲ\u0ad0ൕ୦%́\u0d4dஶ"; break;
                case 22: result = "௲ながะ"; break;
                case 23: result = "ण\u0d4dறൾଝ\u07df\u0DCD"; break;
                case 24: result = "ࢮ\x0019э\x09fe\x0B70\u08d0й\x0AC6"; break;
                case 25: result = "഻࣐\u0DFF"; break;
                case 26: result = "௶\u0010૧ഈࣳෟږୖ௶"; break;
                case 27: result = "ß஛ଂ୴ୈ஡ĥ\u0BCCళ\x0087\u06b3ಜ+"; break;
                case 28: result = "̽\x0B5Dଅ๢Ӯݜࢯ"; break;
                case 29: result = "ۅ\x0aee೩ʥ౪మ"; break;
                case 30: result = "૦ߋڦ\u0b40ँॾܡǤêঅ std::bad_array_new_length exception\t soundproof\u0080\u07fd೰óϹڻ\u09d1પ"; break;
                case 31: result = "ܽ\u0ADDೂջ\x0B41\x0AA8૾"; break;
                case 32: result = "ߦ೨ፓඩ\x167le ;ŝ*ोperiod\x0087V٪ढ़ڵਤ"; break;
                case 33: result = "ଊೌˀळ\x0C41Ƽǖ\u09ddங"; break;
                case 34: result = "\x0B4Dઢ"; break;
                case 35: result = "ಀ\u09fc๥౬௿\x0ACDಔढ"; break;
            }

            int len;
            char[] arr = new char[len = result.Length];
            char[] keyChars = key;
            int keyLen = keyChars.Length;
            // Character i uses key position (i + id) modulo the key length, so consecutive
            // characters step through the key from an offset set by the id.
            for (int i = 0; i < len; ++i)
                arr[i] = (char)(result[i] ^ keyChars[(i + id) % keyLen]);
            result = new String(arr);
            // Storing the result means the XOR pass runs once per slot.
            cache[index] = result;
            return result;
        }
    }
}
