// Stand-in for the shell's Tracer (ReflectionStudio.Core is not part of this project):
// it writes the message and the exception to the error output.
using System;

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        public static void Error(string message, Exception exc)
        {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(exc);
        }
    }
}
