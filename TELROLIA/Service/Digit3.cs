/*
 * Text helpers for the app: Digit groups a number string with a separator and trims trailing
 * fraction zeros, IsNumeric and JsonValue do plain character checks and string cutting,
 * StreamService keeps small dot-prefixed text files whose lines other code reads back (APIService
 * takes the first line of the file named Result as its bearer token), and Toast shows a styled
 * right-to-left toast. All members are static and keep no state between calls.
 */
using System;
using System.IO;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TELROLIA.Service
{
    static class Digit3
    {
        #region digit
        /// <summary>
        /// Works on the text alone, with no numeric parsing. Example with comma ",": "-1234567.500"
        /// gives fraction ".5", sign "-" and digits "1,234,567", so the result is "-1,234,567.5".
        /// Null or empty input becomes "0".
        /// </summary>
        internal static string Digit(string s, string comma)
        {
            string fraction = "";
            if (s == null || s == "")
            {
                s = "0";
            }

            if (s.IndexOf(".") != -1)
            {
                // The dot stays with the fraction; trailing zeros and then a bare dot are dropped,
                // so ".500" becomes ".5" and ".00" becomes empty.
                fraction = s.Substring(s.IndexOf("."), s.Length - s.IndexOf("."));
                s = s.Substring(0, s.IndexOf("."));
                while (fraction != "")
                {
                    if (fraction[fraction.Length - 1] != '0' && fraction[fraction.Length - 1] != '.')
                    {
                        break;
                    }
                    else
                    {
                        fraction = fraction.Substring(0, fraction.Length - 1);
                    }
                }
            }

            s = s.Trim();


            // Input with nothing before the dot, such as ".5", returns an empty string and drops
            // the fraction.
            if (s == "")
                return ("");
            string sign = "";


            // A leading minus is set aside so grouping and zero stripping see only digits.
            if (s.Substring(0, 1) == "-")
            {
                sign = "-";
                s = s.Substring(1, s.Length - 1);
            }

            s = s.Trim();
            int len = s.Length;
            // Positions come from the original length and go right to left, so earlier inserts
            // don't shift later ones: for length 7, i=1 inserts at 4 and i=2 at 1.
            for (int i = 1; i <= (len - 1) / 3; i++)
                s = s.Insert(len + 1 - (i * 3) - 1, comma);

            // Reads as (length above 1 and first char '0') or first char ','. "0001234" becomes
            // "0,001,234" and is trimmed to "1,234"; a lone "0" stays. Only ',' is stripped here,
            // whatever separator was passed.
            while (s.Length > 1 && s[0] == '0' || s[0] == ',')
                s = s.Substring(1, s.Length - 1).Trim();
            return (sign + s + fraction);
        }
        #endregion
    }

    public static class Numeric
    {
        /// <summary>
        /// True only when the trimmed text is non-empty and every char is a Unicode decimal digit,
        /// so signs, dots and separators give false while non-Latin digit forms pass.
        /// </summary>
        public static bool IsNumeric(this string number)
        {
            number = number.Trim();
            if (number.Length == 0)
                return false;
            for (int i = 0; i < number.Length; i++)
                if (!Char.IsDigit(number[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Cuts a value out of flat JSON text without parsing. Example: for
        /// {"token":"abc","id":"5"} and name "token", the slice token":"abc" loses the name, colons
        /// and quotes and gives abc. Returns "" when name is absent.
        /// </summary>
        public static string JsonValue(string txt, string name)
        {
            if (txt.IndexOf(name) == -1)
                return "";

            txt += ",";
            // Takes the first occurrence of name anywhere, even inside another key or a value.
            var start = txt.IndexOf(name);
            // The appended comma ensures a comma is always found; a value with its own comma is
            // cut there, and colons are removed from what remains, so "12:30" comes back as 1230.
            txt = txt.Substring(start, txt.IndexOf(",", start) - start);
            txt = txt.Replace(name, "");
            txt = txt.Replace(":", "");
            txt = txt.Replace("\\\"", "");
            txt = txt.Replace("\"", "");
            txt = txt.Replace(",", "");
            txt = txt.Replace("]", "");
            txt = txt.Replace("}", "");


            return txt;
        }
    }

    /// <summary>
    /// Both methods prefix the name with a dot before resolving it through AndroidPath.GetPath, so
    /// callers pass the bare name, such as "Result".
    /// </summary>
    static class StreamService
    {
        [Obsolete]
        public static string Writer(string fileName, string[] text, bool append = false)
        {
            fileName = "." + fileName;
            StreamWriter sw = null;

            try
            {
                // With append false the file is replaced; each array item becomes one UTF-8 line.
                sw = new StreamWriter(AndroidPath.GetPath(fileName), append, System.Text.Encoding.UTF8);

                foreach (string strText in text)
                {
                    sw.WriteLine(strText);
                }

                // Returns "OK" on success and otherwise the exception text, so callers must
                // compare against "OK" instead of catching.
                return "OK";

            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns (true, all lines) or (false, a list holding only the exception message); an
        /// empty file gives (true, empty list), so callers that index the first line must handle
        /// that.
        /// </summary>
        [Obsolete]
        public static (bool, System.Collections.ArrayList) Reader(string fileName)
        {
            fileName = "." + fileName;

            System.Collections.ArrayList strText = null;
            System.IO.StreamReader file = null;

            try
            {
                strText = new System.Collections.ArrayList();
                file = new StreamReader(AndroidPath.GetPath(fileName), System.Text.Encoding.UTF8);

                while (!file.EndOfStream)
                {
                    strText.Add(file.ReadLine());
                }


                return (true, strText);

            }
            catch (Exception ex)
            {
                strText.Clear();
                strText.Add(ex.Message);
                return (false, strText);
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                    file.Dispose();
                }
            }
        }
    }

    static class Toast
    {
        /// <summary>
        /// Shows a toast for timeSpan seconds on the given element; sender is expected to be a
        /// VisualElement, since the as-cast yields null for anything else.
        /// </summary>
        internal async static System.Threading.Tasks.Task ShowToast(string message, double timeSpan, object sender)
        {
            var OP = new Xamarin.CommunityToolkit.UI.Views.Options.ToastOptions
            {
                MessageOptions = new Xamarin.CommunityToolkit.UI.Views.Options.MessageOptions
                {
                    Message = message,
                    Foreground = Color.FromHex("#F2F3EE")
                },
                BackgroundColor = Color.FromHex("302B4F"),
                CornerRadius = 20,                                              //گوشه گرد
                Duration = TimeSpan.FromSeconds(timeSpan),                          //مدت زمان نمایش
                IsRtl = true
            };

            await (sender as VisualElement).DisplayToastAsync(OP);
        }

    }
}
