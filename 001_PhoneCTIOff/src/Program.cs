/*
 * Forcibly ends every running process with the looked-up name, then exits.
 */
using System.Diagnostics;

namespace PhoneCTIOff
{
  internal class Program
  {
    private static void Main(string[] args)
    {
      Process individualProcess;
      Process[] processes = Process.GetProcessesByName("QualaZo");
      int i = 0;
      // With no match the array is empty, so nothing is killed.
      while (i < processes.Length)
      {
        individualProcess = processes[i];
        individualProcess.Kill();
        i++;
      }
    }
  }
}
