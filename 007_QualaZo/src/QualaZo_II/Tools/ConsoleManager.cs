/*
 * Writes a message to standard output after attaching to the parent process's console through the
 * Win32 AttachConsole call.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    internal class ConsoleManager
    {
        [DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processId);
        public static void WriteToConsole(String message)
        {
            AttachConsole(-1);
            System.Console.WriteLine(message);
        }
    }
}
