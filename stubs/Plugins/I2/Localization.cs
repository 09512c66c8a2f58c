// Stand-in for the I2 Localization plug-in: terms are translated from the game's plain terms file
// (src/terms.txt, shipped as terms.txt next to the program, one "Term=Text" a line); a term with
// no entry is returned as it is.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    /// <summary>
    /// Holds the translations of the one shipped language, read from the terms file on first use.
    /// </summary>
    public static class LocalizationManager
    {
        private static Dictionary<string, string> terms;

        /// <summary>
        /// The text of the term, or the term itself when the terms file has no entry for it.
        /// </summary>
        public static string GetTermTranslation(string Term)
        {
            if (Term == null)
            {
                return null;
            }
            string text;
            if (Terms().TryGetValue(Term, out text))
            {
                return text;
            }
            return Term;
        }

        private static Dictionary<string, string> Terms()
        {
            if (terms == null)
            {
                terms = Load(Path.Combine(AppContext.BaseDirectory, "terms.txt"));
            }
            return terms;
        }

        /// <summary>
        /// Reads "Term=Text" lines: the term ends at the first '=', "\n" in the text is a line
        /// break; blank lines and lines starting with '#' are skipped.
        /// </summary>
        private static Dictionary<string, string> Load(string file)
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(file))
            {
                UnityEngine.Debug.LogWarning("I2 Localization: no terms file at " + file);
                return result;
            }
            foreach (var line in File.ReadAllLines(file))
            {
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    continue;
                }
                result[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
            }
            return result;
        }
    }

    /// <summary>
    /// The script access to the terms.
    /// </summary>
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term);
        }
    }
}
