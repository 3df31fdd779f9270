/*
 * Removes the first culture-sensitive match of textToRemove; if it is absent, IndexOf returns -1
 * and Remove throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Utility
{
    public static class StringExtensions
    {
        public static string RemoveFirstOccurence(this string text, string textToRemove)
        {
            int position = text.IndexOf(textToRemove, 0);
            return text.Remove(position, textToRemove.Length);
        }
    }
}
