/*
 * Pulls out each substring lying between a start marker and an end marker. It scans left to right
 * and cuts the consumed text off after every match. A null text throws to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaLor
{
    public static class MxStringExtensionMethods
    {
        public static List<string> ExtractFromString(this string text, string startString, string endString)
        {
            List<String> matched = new List<string>();
            int indexStart = 0, indexEnd = 0;
            bool exit = false;

            while (!exit)
            {
                indexStart = text.IndexOf(startString, StringComparison.Ordinal);
                indexEnd = indexStart == -1 ? -1 : text.IndexOf(endString, indexStart + startString.Length, StringComparison.Ordinal);

                // Equal markers switch to a split on that marker with empty pieces removed, so
                // text outside any pair is returned too: "x|a|b" with "|" gives x, a and b.
                if (startString.Equals(endString))
                {
                    matched = text.Split(new string[] { endString }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();
                    exit = true;
                }
                else if (indexStart != -1 && indexEnd != -1 && indexStart != indexEnd)
                {
                    matched.Add(text.Substring(indexStart + startString.Length, indexEnd - indexStart - startString.Length));
                    // Dropping everything through the end marker lets the next IndexOf find the
                    // following pair; without this step the first match would repeat forever.
                    text = text.Substring(indexEnd + endString.Length);
                }
                else
                {
                    exit = true;
                }
            }

            return matched;
        }
    }
}
