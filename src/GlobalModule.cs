/*
 * Keeps one process-wide list of strings in a static field.
 */
using System.Collections.Generic;
using Microsoft.VisualBasic;

namespace Mini_CalreRel
{
    internal static class GlobalModule
    {
        /// <summary>
        /// Starts empty; as a public field, callers can modify or replace it.
        /// </summary>
        public static List<string> ignoreList = new List<string>();
    }

}
