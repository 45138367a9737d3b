using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools.Validators;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Small helpers on strings, numbers, images and tables used across the client.
    /// </summary>
    public static class ExtensionMethods
    {
        private const string POLISH_CHARACTERS = "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ";

        /// <summary>
        /// True for null as well as for "".
        /// </summary>
        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// The rule of PhoneNumberValidationRule: 1 to 64 characters, digits and # * + p only.
        /// </summary>
        public static bool IsPhoneNumber(this string text)
        {
            return PhoneNumberValidationRule.CheckIsPhoneNumber(text);
        }

        /// <summary>
        /// Contains, blind to diacritics on either side, so "łódź" contains "lodz" and "lodz"
        /// contains "łódź". Letter case counts: the callers lower both sides first.
        /// </summary>
        public static bool Contains_Special(this string text, string value)
        {
            return WithoutDiacritics(text).Contains(WithoutDiacritics(value));
        }

        private static string WithoutDiacritics(string text)
        {
            StringBuilder plain = new StringBuilder(text.Length);
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    plain.Append(c);
                }
            }
            // Ł has no decomposed form.
            return plain.ToString().Replace('ł', 'l').Replace('Ł', 'L');
        }

        /// <summary>
        /// Likeness of two texts for ranking search hits: 1 - (Damerau-Levenshtein distance, an
        /// adjacent swap counting as one edit) / (longer length); 1 for equal texts, 0.75 for
        /// "abcd" and "abdc".
        /// </summary>
        public static double DamerauDistance(this string text, string other)
        {
            int[,] d = new int[text.Length + 1, other.Length + 1];
            for (int i = 0; i <= text.Length; i++)
            {
                d[i, 0] = i;
            }
            for (int j = 0; j <= other.Length; j++)
            {
                d[0, j] = j;
            }
            for (int i = 1; i <= text.Length; i++)
            {
                for (int j = 1; j <= other.Length; j++)
                {
                    int cost = text[i - 1] == other[j - 1] ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                    if (i > 1 && j > 1 && text[i - 1] == other[j - 2] && text[i - 2] == other[j - 1])
                    {
                        d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
                    }
                }
            }
            int longer = Math.Max(text.Length, other.Length);
            return longer == 0 ? 1.0 : 1.0 - (double)d[text.Length, other.Length] / longer;
        }

        /// <summary>
        /// The text between the first start marker and the next end marker after it, or "" when
        /// either is missing; e.g. "From: &lt;sip:101@host&gt;;tag=1".Between("&lt;sip:", "@") is "101".
        /// </summary>
        public static string Between(this string text, string start, string end)
        {
            int from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0)
            {
                return string.Empty;
            }
            from += start.Length;
            int to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? string.Empty : text.Substring(from, to - from);
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 00:00 UTC.
        /// </summary>
        public static long GetUnixEpoch(this DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Number of line breaks ('\n') in the text.
        /// </summary>
        public static int GetNewLineNumber(this string text)
        {
            return text.Count(c => c == '\n');
        }

        /// <summary>
        /// True when the text holds a Polish letter, which makes an SMS go out in 70-character
        /// (UCS-2) parts; false for null.
        /// </summary>
        public static bool ContainsPolishCharacter(this string text)
        {
            return text != null && text.IndexOfAny(POLISH_CHARACTERS.ToCharArray()) >= 0;
        }

        /// <summary>
        /// The translation of the text (I18N._).
        /// </summary>
        public static string _(this string text)
        {
            return I18N._(text);
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits: the same text gives the same name on
        /// every run (a folder name per user and exchange).
        /// </summary>
        public static string GetHash(this string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        public static string UppercaseFirstLetter(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Units digit: 23 gives 3.
        /// </summary>
        public static int GetLastDigit(this int number)
        {
            return number % 10;
        }

        /// <summary>
        /// Tens digit: 23 gives 2, 7 gives 0.
        /// </summary>
        public static int GetNextToLastDigit(this int number)
        {
            return number / 10 % 10;
        }

        /// <summary>
        /// Writes the image as PNG and gives the file the attributes; an existing file is replaced
        /// (Windows refuses to overwrite a hidden file, so its attributes are cleared first).
        /// </summary>
        public static void SaveToFile(this BitmapImage image, string path, FileAttributes attributes)
        {
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
            }
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
            File.SetAttributes(path, attributes);
        }

        /// <summary>
        /// The table as plain text: a header line, a dashed line, then one line per row, each
        /// column padded to its widest value and separated by " | ".
        /// </summary>
        public static string ToTextGrid(this DataTable table)
        {
            int[] widths = table.Columns.Cast<DataColumn>()
                .Select(c => table.Rows.Cast<DataRow>().Select(r => r[c].ToString().Length).Concat(new[] { c.ColumnName.Length }).Max())
                .ToArray();
            StringBuilder grid = new StringBuilder();
            grid.AppendLine(string.Join(" | ", table.Columns.Cast<DataColumn>().Select((c, i) => c.ColumnName.PadRight(widths[i]))));
            grid.AppendLine(new string('-', widths.Sum() + 3 * Math.Max(widths.Length - 1, 0)));
            foreach (DataRow row in table.Rows)
            {
                grid.AppendLine(string.Join(" | ", row.ItemArray.Select((v, i) => v.ToString().PadRight(widths[i]))));
            }
            return grid.ToString();
        }

        /// <summary>
        /// int for int?, the type itself otherwise.
        /// </summary>
        public static Type GetUnderlyingTypeIfNullable(this Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }
    }
}
