using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Cn.Ixronor.Broadcast.Core
{
    /// <summary>
    /// Compares the typed dictation with the original word by word and gives the comparison as
    /// HTML: the original's words in order, those the input missed marked, and the input's words
    /// that the original lacks marked apart.
    /// </summary>
    public class Merger
    {
        private const string MissedFormat = "<span style=\"color:#FFFFFF; background:#D9534F; padding:0 2px;\">{0}</span>";
        private const string AddedFormat = "<span style=\"color:#999999; text-decoration:line-through;\">{0}</span>";

        private readonly List<string> _input;
        private readonly List<string> _original;

        public Merger(string input, string original)
        {
            _input = Words(input);
            _original = Words(original);
        }

        /// <summary>
        /// Splits on white space; punctuation around a word and case are shown but not compared.
        /// </summary>
        private static List<string> Words(string text)
        {
            var words = new List<string>();
            foreach (string word in text.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (Key(word).Length > 0)
                {
                    words.Add(word);
                }
            }
            return words;
        }

        private static string Key(string word)
        {
            int start = 0;
            int end = word.Length;
            while (start < end && !char.IsLetterOrDigit(word[start]))
            {
                start++;
            }
            while (end > start && !char.IsLetterOrDigit(word[end - 1]))
            {
                end--;
            }
            return word.Substring(start, end - start).ToLowerInvariant();
        }

        public string merge()
        {
            // Longest common subsequence of the two word lists, by their keys.
            int n = _original.Count;
            int m = _input.Count;
            var common = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    common[i, j] = Key(_original[i]) == Key(_input[j])
                        ? common[i + 1, j + 1] + 1
                        : System.Math.Max(common[i + 1, j], common[i, j + 1]);
                }
            }

            var html = new StringBuilder();
            int o = 0;
            int k = 0;
            while (o < n || k < m)
            {
                if (o < n && k < m && Key(_original[o]) == Key(_input[k]))
                {
                    Append(html, "{0}", _original[o++]);
                    k++;
                }
                else if (k < m && (o == n || common[o, k + 1] >= common[o + 1, k]))
                {
                    Append(html, AddedFormat, _input[k++]);
                }
                else
                {
                    Append(html, MissedFormat, _original[o++]);
                }
            }
            return html.ToString();
        }

        private static void Append(StringBuilder html, string format, string word)
        {
            if (html.Length > 0)
            {
                html.Append(' ');
            }
            html.AppendFormat(format, HttpUtility.HtmlEncode(word));
        }
    }
}
