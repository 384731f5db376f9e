using System.Collections.Specialized;

namespace KellermanSoftware.Common
{
    /// <summary>
    /// Parses the switches of a command line
    /// </summary>
    public class CommandLineArguments
    {
        /// <summary>
        /// Each switch by its name, with its value (empty where it has none)
        /// </summary>
        public StringDictionary Parameters { get; } = new StringDictionary();

        /// <summary>
        /// Reads every argument that starts with / or -; its name runs to the first : or =, and
        /// the rest of the argument is its value. Other arguments are ignored.
        /// </summary>
        /// <param name="args"></param>
        public CommandLineArguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.Length == 0 || (arg[0] != '/' && arg[0] != '-'))
                {
                    continue;
                }

                int separator = arg.IndexOfAny(new[] { ':', '=' });

                if (separator < 0)
                {
                    Parameters[arg.Substring(1)] = string.Empty;
                }
                else
                {
                    Parameters[arg.Substring(1, separator - 1)] = arg.Substring(separator + 1);
                }
            }
        }
    }
}
