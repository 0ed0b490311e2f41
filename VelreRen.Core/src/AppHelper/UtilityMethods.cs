using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace AppHelper
{
    public static class UtilityMethods
    {
        /// <summary>
        /// The query parameters of the URL, unescaped, by name.
        /// </summary>
        public static Dictionary<string, string> DecodeQueryParameters(Uri uri)
        {
            var query = HttpUtility.ParseQueryString(uri.Query);
            var parameters = new Dictionary<string, string>();
            foreach (string key in query.AllKeys)
            {
                if (key != null)
                {
                    parameters[key] = query[key];
                }
            }
            return parameters;
        }

        /// <summary>
        /// Letters (any script), spaces, dots, hyphens and apostrophes; not empty.
        /// </summary>
        public static bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && Regex.IsMatch(name.Trim(), @"^[\p{L} .'-]+$");
        }

        public static bool IsValidEmailId(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// An optional leading '+' and 7 to 15 digits.
        /// </summary>
        public static bool IsValidInternationNumber(string number)
        {
            return !string.IsNullOrWhiteSpace(number) && Regex.IsMatch(number.Trim(), @"^\+?[0-9]{7,15}$");
        }

        /// <summary>
        /// True when the text holds no Arabic letter.
        /// </summary>
        public static bool IsEnglish(string text)
        {
            return !Regex.IsMatch(text, @"\p{IsArabic}");
        }

        public static byte[] ToByteArray(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
