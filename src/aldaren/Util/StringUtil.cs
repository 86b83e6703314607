/*
 * Lowercases text and replaces each run of non-alphanumeric characters with one underscore.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace aldaren.Util
{
    public class StringUtil
    {
        public static string ConvertStringToNonHuman(string s)
        {
            // "Hello, World!" becomes "hello_world_".
            return Regex.Replace(s.ToLower(), @"[^0-9a-zA-Z]+", "_");
        }
    }
}
