// Stand-in for the printer (a device) that the Crystal Reports engine prints to: printing writes the
// page to a text file under Printed\ in the working directory.
using System;
using System.IO;
using System.Text;

namespace CrystalDecisions.Shared
{
    public static class Printer
    {
        public static string Print(string documentName, string page)
        {
            Directory.CreateDirectory("Printed");
            string path = Path.Combine("Printed", string.Format("{0}_{1:yyyyMMdd_HHmmss_fff}.txt", documentName, DateTime.Now));
            File.WriteAllText(path, page, Encoding.UTF8);
            return path;
        }
    }
}
