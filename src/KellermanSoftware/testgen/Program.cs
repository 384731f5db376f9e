/*
 * Runs a command-line test generator: the arguments are parsed into a keyed parameter set,
 * ValidateParameters checks that the required entries are present and point at existing files or
 * folders, and only then does Main expand a wildcard pattern into a file list and hand it to
 * Generate.GenerateTests. Validation problems are printed each on its own line, and any failure,
 * whether from validation or a thrown exception, gives exit code 1, while success gives 0. Every
 * switch name and message is produced at run time by KeyChecker.StringTables.ComposeText.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using KellermanSoftware.Common;
using KellermanSoftware.NUnitTestGenerator;

namespace KellermanSoftware.testgen
{
    sealed class Program
    {

        private static bool _trialMode = true;
        private static bool _expired = false;
        static int Main(string[] args)
        {
            CommandLineArguments theArgs = new CommandLineArguments(args);

            // Parameters is a StringDictionary, whose keys are case-insensitive, so switch lookups
            // do not depend on how the user capitalized them.
            StringDictionary parameters = theArgs.Parameters;

            try
            {
                // An invalid command line returns 1, as does a thrown exception.
                if (ValidateParameters(parameters))
                {
                    Generate gen = new Generate();

                    // Path.GetFullPath is applied before GetDirectoryName so that a relative
                    // pattern is resolved against the current working folder.
                    var filesToGenerate = new List<string>();

                    // The pattern is split into its folder and its file-name part so that
                    // wildcards in the file name are expanded by Directory.GetFiles, and only the
                    // matches are passed to the generator. A bare file name stands in the current folder.
                    filesToGenerate.AddRange(Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(parameters[KeyChecker.StringTables.ComposeText(1513821034, 0, 15)])),
                                                   Path.GetFileName(parameters[KeyChecker.StringTables.ComposeText(1513821036, 6, 30)])));

                    // The two further parameter values are passed through as given, and the two
                    // Boolean flags are the same on every run.
                    gen.GenerateTests(false, true, filesToGenerate,
                                                   parameters[KeyChecker.StringTables.ComposeText(1513821039, 1, 7)],
                                                   parameters[KeyChecker.StringTables.ComposeText(1513821025, 3, 19)]);

                }
                else
                {
                    return 1;
                }

                return 0;

            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes to standard output rather
                // than standard error.
                Console.WriteLine(ex.ToString());
                return 1;
            }

        }

        /// <summary>
        /// Validate the arguments
        /// </summary>
        /// <param name="parms"></param>
        /// <returns></returns>
        private static bool ValidateParameters(StringDictionary parms)
        {
            // Each of the three parameter groups below is checked in turn. A failed check clears
            // result but lets the later groups run, so the user sees every problem at once. Within
            // a group the else-if chain stops at the first failure, in the order missing key, then
            // empty value, then missing target.
            bool result = true;

            // With fewer than two parameters, the usage text replaces the individual messages and
            // nothing else is checked.
            if (parms.Count < 2)
            {
                ShowUsage();
                return false;
            }

            if (!parms.ContainsKey(KeyChecker.StringTables.ComposeText(1513821035, 5, 4)))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821027, 5, 8));

                result = false;
            }
            else if (StringUtil.IsNullOrEmpty(parms[KeyChecker.StringTables.ComposeText(1513821030, 8, 15)]))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821017, 3, 22));

                result = false;
            }
            else if (!File.Exists(parms[KeyChecker.StringTables.ComposeText(1513821032, 6, 19)]))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513820986, 2, 21) + parms[KeyChecker.StringTables.ComposeText(1513821030, 8, 27)]);
                result = false;
            }

            if (!parms.ContainsKey(KeyChecker.StringTables.ComposeText(1513821026, 8, 12)))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513820935, 3, 27));

                result = false;
            }
            else if (StringUtil.IsNullOrEmpty(parms[KeyChecker.StringTables.ComposeText(1513821035, 1, 26)]))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821183, 7, 4));

                result = false;
            }
            else if (!File.Exists(parms[KeyChecker.StringTables.ComposeText(1513821033, 3, 9)])
                && (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(parms[KeyChecker.StringTables.ComposeText(1513821032, 2, 1)])))
                    || Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(parms[KeyChecker.StringTables.ComposeText(1513821032, 2, 1)])),
                                      Path.GetFileName(parms[KeyChecker.StringTables.ComposeText(1513821039, 5, 24)])).Length == 0))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821148, 7, 5) + parms[KeyChecker.StringTables.ComposeText(1513821026, 8, 27)]);
                result = false;
            }

            if (!parms.ContainsKey(KeyChecker.StringTables.ComposeText(1513821026, 0, 24)))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821113, 3, 11));

                result = false;
            }
            else if (string.IsNullOrEmpty(parms[KeyChecker.StringTables.ComposeText(1513821034, 8, 0)]))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513821073, 1, 31));

                result = false;
            }
            else if (!Directory.Exists(parms[KeyChecker.StringTables.ComposeText(1513821026, 0, 19)]))
            {
                Console.WriteLine(KeyChecker.StringTables.ComposeText(1513820787, 6, 6) + parms[KeyChecker.StringTables.ComposeText(1513821029, 7, 28)]);
                // Returning here instead of clearing result gives the same outcome, since this is
                // the last check.
                return false;
            }

            return result;
        }

        /// <summary>
        /// All the switches
        /// </summary>
        static void ShowUsage()
        {
            // The usage text is built from seven pieces joined with no separator, so any line
            // breaks must come from the pieces themselves. It is then written in a single call.
            string usage = KeyChecker.StringTables.ComposeText(1513820717, 4, 6) +
                        KeyChecker.StringTables.ComposeText(1513820672, 4, 11) +
                        KeyChecker.StringTables.ComposeText(1513820921, 5, 9) +
                        KeyChecker.StringTables.ComposeText(1513820886, 0, 17) +
                        KeyChecker.StringTables.ComposeText(1513820804, 6, 14) +
                        KeyChecker.StringTables.ComposeText(1513820825, 7, 11) +
                        KeyChecker.StringTables.ComposeText(1513820451, 8, 27);

            Console.WriteLine(usage);
        }
    }
}
