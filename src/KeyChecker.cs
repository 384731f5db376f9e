/*
 * Wraps dictionary, console, file-system and path calls in generic methods that cast their
 * arguments to string and make the call only when two integer or char arguments XOR to a constant
 * set per method; otherwise each returns a fixed fallback. ComposeText rebuilds a string from the
 * static char table. The id and mask pick a start offset, a header there gives the length, and the
 * characters are XORed back against Key and stored in Cache so later calls for the same slot skip
 * decoding.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using KellermanSoftware.Common;

internal sealed class KeyChecker
{
	/// <summary>
	/// Returns true without any lookup unless code ^ marker is 86, and the cast to string throws if
	/// key is not a string.
	/// </summary>
	internal static bool HasKey<T0, T1>(T0 dictionary, T1 key, int code, char marker) where T0 : StringDictionary where T1 : class
	{
		// StringDictionary keys are case-insensitive, and a null key throws ArgumentNullException.
		return (code ^ marker) == 86 ? dictionary.ContainsKey((string)(object)key) : true;
	}

	internal sealed class StringTables
	{
		/// <summary>
		/// Must be non-empty, because ComposeText takes a modulo by its length.
		/// </summary>
		private static readonly char[] Key = "KEY_PLACEHOLDER".ToCharArray();

		/// <summary>
		/// Each encoded string is a run made of a seed char, a header char, a slot char, an
		/// optional length-extension char, and then the scrambled characters stored in reverse
		/// order.
		/// </summary>
		private static readonly char[] Table = new char[]{'\uFDED', '\uFDEC', '\uFDED', '퓒', '獕', '獔', '獔', '睿', '䱍', '䱌', '䱏', '敻', '꣓', 'ꢒ', '꣐', '것', '鸸', '钞', 'ꦈ', '臃', 'ꄧ', '遊', '벞', '곟', '鹼', '针', 'ꦓ', '膊', 'ꄠ', '遞', '벏', '곈', '鸨', '钞', 'ꦗ', '臋', 'ꄠ', '遚', '벋', '겍', '鸹', '钏', 'ꦛ', '臆', 'ꄢ', '遖', '벞', '곹', '럍', '럒', '량', '輋', 'ꎜ', '돇', '脲', '讈', '뚁', '麔', '븾', '轊', 'ꏅ', '돟', '脮', '讐', '뚊', '麔', '븿', '轌', 'ꏅ', '돛', '脶', '讄', '뚔', '麔', '븩', '轑', 'ꎄ', '돟', '脲', '讈', '뚁', '黠', 'ⵉ', 'ⵐ', 'ⵌ', 'ᅁ', 'ⱚ', 'ф', 'Ⓕ', 'ᗈ', '㤙', '⥒', '᯦', 'ᄕ', 'Ⰿ', 'ў', 'ⓨ', 'ᗒ', '㤄', '⥘', 'ᮢ', 'ᅁ', 'Ⰵ', 'ф', '⒩', 'ᗍ', '㤑', '⥚', 'ᮣ', 'ᄵ', '헠', '햡', '헦', '\uED26', '솬', '퇻', '\uE31D', '\uE9A1', '풼', 'ﳨ', '\uDC04', '\uED7A', '쇨', '퇭', '\uE306', '\uE9E8', '풻', 'ﳼ', '\uDC15', '\uED6D', '솥', '퇿', '\uE31D', '\uE9A9', '풹', 'ﲹ', '\uDC04', '\uED64', '송', '퇘', '\uE34F', '\uE9BC', '풼', 'ﳩ', '\uDC0F', '\uED41', '쳁', '쳝', '쳆', '\uD8C7', '죆', '墨', '\uF099', '춅', '\uE5DD', '애', '\uF45B', '\uD886', '좟', '諸', '\uF085', '춝', '\uE5D6', '애', '\uF45A', '\uD880', '좟', '飼', '\uF085', '춁', '\uE5FE', '애', '\uF45D', '\uD89C', '죏', '蘒', '\uF0A0', '禵', '禩', '禽', '緫', '伀', '䗩', '磯', '傥', '灌', '䄸', '涽', '綿', '何', '䗳', '碼', '傣', '灐', '䅽', '涴', '綸', '伒', '䗸', '磰', '傥', '灲', '䅽', '淩', '綾', '佊', '䗳', '磕', '⅒', 'ℕ', '⅛', 'ᦔ', '㔞', '╉', 'ឯ', 'ᴓ', '\u200E', '࡚', '⢶', 'ᧈ', '㕚', '╟', '\u17B4', 'ᵚ', '\u2009', 'ࡎ', '⢧', '᧟', '㔗', '╍', 'ឯ', 'ᴛ', '\u200B', 'ࠋ', '⢪', 'ᧈ', '㔕', '╘', 'ើ', 'ᴟ', '\u2009', 'ࡂ', '⢗', 'ᦚ', '㔎', '╙', 'ឭ', 'ᴎ', '\u200E', 'ࡤ', 'ސ', 'ߒ', 'ޚ', 'ㄱ', '㯁', 'ۍ', '⺙', '\u0E7C', '㼝', '᎘', 'Μ', 'ㅰ', '㮘', 'ە', '⺅', '\u0E64', '㼖', '᎘', 'Ν', 'ㅶ', '㮘', 'ۀ', '⺛', '\u0E7E', '㼌', 'Ꮫ', '\u038B', 'ㅭ', '㯑', '۽', '⻉', '\u0E65', '㼍', 'Ꮘ', 'Κ', 'ㅪ', '㯷', '癒', '瘓', '癙', '翳', '亀', '戎', '牟', '䂴', '䨂', '眞', '弋', '羧', '仕', '戔', '爌', '䂮', '䨟', '眔', '彏', '翳', '仃', '戈', '牃', '䂩', '䨙', '眞', '彙', '羺', '仾', '扚', '牘', '䂨', '䨊', '眏', '彞', '羜', '蓃', '蒋', '蓏', '룡', '藧', '귊', '贮', '뱎', '那', '肝', '눩', '뢅', '薃', '귶', '赢', '뱏', '邅', '胜', '눡', '뢆', '薅', '극', '赢', '뱙', '還', '胉', '눭', '뢙', '薏', '귔', '货', '뱬', '郋', '胉', '눿', '뢎', '薾', '궚', '贶', '뱂', '邅', '胨', '눂', '\uA4CE', 'ꒋ', '꓃', '飬', 'ꗪ', '跟', '괻', '鱇', '낶', 'ꂐ', '鈤', '颒', 'ꖆ', '跛', '괿', '鱋', '낃', 'ꃤ', '鉡', '飄', 'ꖔ', '跔', '굡', '鱃', '낒', 'ꃑ', '鈭', '颖', 'ꖊ', '跒', '괻', '鱟', '낋', 'ꃬ', '鉻', '颅', 'ꗅ', '越', '괻', '鰋', '켫', '콨', '켥', '\uE658', '욧', '\uF7A6', '\uDB6F', '쬼', '梨', '\uF323', '칶', '\uE627', '웚', '\uF7AD', '\uDB4A', '쭵', '閭', '\uF370', '칡', '\uE67C', '웏', '\uF7AF', '\uDB6A', '쬳', '類', '\uF376', '칲', '\uE63C', '웃', '\uF7BA', '\uDB6E', '쬉', '咽', '\uF360', '츠', '\uE66F', '워', '\uF7EE', '拠', '抩', '拯', '暔', '呢', '廂', '揄', '䯠', '欓', '婧', '皼', '曽', '吊', '庺', '掠', '䯝', '歁', '婼', '皽', '曮', '君', '庽', '掆', '䮹', '歃', '婻', '皼', '曰', '吊', '庥', '掼', '䯺', '欎', '婌', '盨', '曧', '吢', '应', '揳', '䯺', '歃', '娵', '皧', '暳', '\u0FF1', '\u0FF8', '\u0FE1', '⚲', '\u0603', '㝼', '᮵', '\u0BFF', '㤓', '㎸', 'ຠ', '⛍', '\uE4EA', '\uE460', '\uE4FB', '\uF0C8', '\uE099', '퉇', '\uD8B1', '\uE5B7', '췽', '\uED0E', '\uDC6F', '\uF0B7', '\uE0F7', '툊', '\uD886', '\uE5E3', '췪', '\uED26', '\uDC5E', '\uF0F8', '\uE0F7', '퉇', '\uD8FF', '\uE5AC', '춾', '\uED4B', '\uDC20', '\uF0B1', '\uE0F7', '퉋', '\uD8A7', '\uE5AF', '췺', '\uED0D', '\uDC76', '\uF0B7', '\uE0E4', '툋', '\uD8AB', '\uE5BA', '췾', '\uED37', '\uDC38', '\uF0A1', '\uE0B6', '퉘', '\uD8A4', '\uE5EE', '춳', '\uED49', '\uDC71', '\uF0A1', '\uE0BA', '툀', '\uD8B6', '\uE5A2', '췿', '\uED1B', '\uDC6F', '\uF0A7', '\uE0E0', '툜', '\uD8AF', '\uE59F', '충', '\uED08', '\uDC20', '\uF0FF', '\uE0E0', '퉈', '\uD8E2', '\uE5A7', '췾', '\uED08', '\uDC65', '\uF0B6', '\uE0FA', '㔝', '㖝', '㔏', 'ᱮ', '㲑', '\u0DD7', 'ⅆ', 'ㄗ', 'ϼ', 'ॐ', '㑙', 'ᰑ', '㳿', 'ක', 'ⅱ', 'ㅃ', 'ϫ', 'ॸ', '㑨', 'ᱞ', '㳿', '\u0DD7', '℈', 'ㄌ', 'ο', 'क', '㐖', 'ᰗ', '㳿', 'ෛ', '℟', 'ㄿ', 'Ψ', 'ॖ', '㐖', '᱙', '㳺', 'ෘ', 'ℕ', 'ㅁ', 'ϡ', 'ॖ', '㐚', 'ᰁ', '㳨', 'ඔ', '⅙', 'ㄓ', 'Ͽ', 'ॐ', '㑀', 'ᰝ', '㳱', 'ඩ', 'ℏ', '\u3100', 'ΰ', 'ई', '㑀', '᱉', '㲼', 'එ', '⅘', '\u3100', 'ϵ', 'ु', '㑚'};

		/// <summary>
		/// Holds one entry per slot; a slot read from the table outside 0 to 18 throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static readonly string[] Cache = new string[19];

		internal static string ComposeText(int id, int mask, byte unused)
		{
			// Both id and mask are XORed with the constant, so any pair whose XOR equals constant
			// ^ start reaches the same run.
			int start = id ^ 1513821034 ^ mask;
			// The slot comes from the run's third char XORed with the seed, so it is known before
			// any decoding.
			int slot = Table[start + 2] ^ Table[start];
			string text = Cache[slot];
			// The slot alone decides reuse: once filled, later calls return the stored text
			// without decoding.
			if (text != null)
			{
				return text;
			}

			int position = start;
			StringBuilder builder = new StringBuilder();
			char seed = Table[position];
			int header = Table[position + 1] ^ seed;
			// Steps past the seed, header and slot chars.
			position += 3;
			// Bit 5 of the header is a flag and not part of the length. For header 69: 69 & 31 =
			// 5, plus (64 >> 1) = 32, giving length 37, and bit 5 is clear, so no extension char
			// is read.
			int length = header & 31 | (header & 65472) >> 1;
			if ((header & 32) != 0)
			{
				// Because ^ binds tighter than |, the next char is XORed with the seed and fills
				// the low 15 bits, and position moves past it so the text starts after it.
				length = length << 15 | Table[position++] ^ seed;
			}
			for (int index = 1; index <= length; index++)
			{
				// Index 1 reads the run's last char and index length reads its first, which undoes
				// the reversed storage. Each char is XORed with the seed and a Key char chosen by
				// (index + position + 17) mod Key.Length.
				builder.Append((char)(seed ^ Table[position + length - index] ^ Key[(index + position + 17) % Key.Length]));
			}
			text = builder.ToString();
			Cache[slot] = text;
			return text;
		}

		internal static StringDictionary ExtractParameters<T0>(T0 arguments, int code, int marker) where T0 : CommandLineArguments
		{
			// Returns null unless code ^ marker is 104.
			return (code ^ marker) == 104 ? arguments.Parameters : null;
		}

		internal static void PrintLine<T0>(T0 text, short code, int marker) where T0 : class
		{
			// Writes only when marker ^ code is 112; otherwise the call does nothing.
			if ((marker ^ code) == 112)
			{
				Console.WriteLine((string)(object)text);
			}
		}
	}

	internal sealed class FileHelpers
	{
		internal static string GetValue<T0, T1>(T0 dictionary, T1 key, char code, int marker) where T0 : StringDictionary where T1 : class
		{
			// The indexer yields null for a missing key, and a wrong code pair also yields null,
			// so callers cannot tell the two apart.
			return (marker ^ code) == 43 ? dictionary[(string)(object)key] : null;
		}

		internal static string ExtractName<T0>(T0 path, char code, int marker) where T0 : class
		{
			// A result of 0 (XOR 69) picks ExtractPath, 1 (XOR 70) picks ExtractFileName, and
			// anything else returns null.
			switch ((code ^ marker) - 69)
			{
			case 0:
				return FileUtil.ExtractPath((string)(object)path);
			case 1:
				return FileUtil.ExtractFileName((string)(object)path);
			default:
				return null;
			}
		}

		internal sealed class FileQueries
		{
			internal static string[] GetFiles<T0, T1>(T0 directory, T1 pattern, int code, char marker) where T0 : class where T1 : class
			{
				// Directory.GetFiles throws for a missing or invalid directory, while a wrong code
				// pair returns null instead of an array.
				return (marker ^ code) == 31 ? Directory.GetFiles((string)(object)directory, (string)(object)pattern) : null;
			}

			internal static int CountEntries<T0>(T0 dictionary, char code, char marker) where T0 : StringDictionary
			{
				// A wrong code pair returns 7 rather than the real count.
				return (code ^ marker) == 36 ? dictionary.Count : 7;
			}

			internal static bool CheckPath<T0>(T0 path, int code, int marker) where T0 : class
			{
				// XOR 1 tests for null or empty, and XOR 2 asks File.Exists, which returns false
				// rather than throwing on bad paths. Any other value returns true.
				switch ((marker ^ code) - 1)
				{
				case 0:
					return string.IsNullOrEmpty((string)(object)path);
				case 1:
					return File.Exists((string)(object)path);
				default:
					return true;
				}
			}

			internal static string Combine<T0, T1>(T1 first, T0 second, short code, char marker) where T0 : class where T1 : class
			{
				// first comes before second even though its type parameter is T1, and
				// string.Concat treats a null part as empty.
				return (marker ^ code) == 5 ? string.Concat((string)(object)first, (string)(object)second) : null;
			}
		}
	}
}
