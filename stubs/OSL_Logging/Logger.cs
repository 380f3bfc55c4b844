// Stand-in for the maker's OSL_Logging library: the levels and calls that Crash Scene Investigator uses,
// writing each line with its level to standard error.
using System;

namespace OSL_Logging
{
    // From the least detailed to the most detailed
    public enum LoggingLevels
    {
        ErrorsOnly,
        Warning,
        INFO,
        Detailed,
        VERBOSE,
        DEBUG,
        DiagnosticMessage2
    }

    public static class Logger
    {
        public static void LogMessage(LoggingLevels level, string text)
        {
            Console.Error.WriteLine("{0}: {1}", level, text);
        }

        public static void LogError(Exception exception, string text)
        {
            Console.Error.WriteLine("Error: {0} {1}", text, exception.Message);
        }
    }
}
