/*
 * Orders strings in natural order, case-insensitively under the invariant culture. Each string is
 * split into runs of digits and runs of other characters, and the runs are compared pairwise.
 * Digit runs compare by numeric value, so "file2" sorts before "file10".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BackupService.ExpressionFilterer
{
    public class StrComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // The pattern splits "ab12c" into "ab", "12", "c"; each match has at least one
            // character, so First() below always finds one.
            var v1 = Regex.Matches(x, "(\\d+)|(\\D+)");
            var v2 = Regex.Matches(y, "(\\d+)|(\\D+)");
            var maxParts = v1.Count < v2.Count ? v1.Count : v2.Count;
            var cmp = StringComparer.Create(CultureInfo.InvariantCulture, true);
            for (var i = 0; i < maxParts; i++)
            {
                int diff;
                if (char.IsDigit(v1[i].Value.First()) && char.IsDigit(v2[i].Value.First()))
                {
                    // The shorter digit run gets leading zeros so the string compare follows
                    // numeric order: "2" against "10" becomes "02" against "10", which is
                    // negative.
                    if (v1[i].Value.Length > v2[i].Value.Length)
                        diff = cmp.Compare(v1[i].Value, new string('0', v1[i].Value.Length - v2[i].Value.Length) + v2[i].Value);
                    else if (v1[i].Value.Length < v2[i].Value.Length)
                        diff = cmp.Compare(new string('0', v2[i].Value.Length - v1[i].Value.Length) + v1[i].Value, v2[i].Value);
                    else
                        diff = cmp.Compare(v1[i].Value, v2[i].Value);
                }
                else
                    diff = cmp.Compare(v1[i].Value, v2[i].Value);
                if (diff != 0)
                    return diff;
            }
            // If every shared run ties, the string with more runs sorts later; equal counts fall
            // back to an ordinal, case-sensitive compare.
            if (v1.Count > v2.Count)
                return 1;
            return v1.Count < v2.Count ? -1 : string.CompareOrdinal(x, y);
        }
    }
}
