using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProtocolServer.Tests
{
    /// <summary>
    /// Protocol files as the server writes them: the DataSet of Data\Customers.xsd with its schema.
    /// </summary>
    static class Protocols
    {
        public static DataSet Create()
        {
            DataSet ds = new DataSet();
            ds.ReadXmlSchema(Path.Combine("Data", "Customers.xsd"));
            return ds;
        }

        public static void AddCustomer(DataSet ds, int id, string name, string result = "", string decision = "")
        {
            ds.Tables["Customers"].Rows.Add(id, name, new DateTime(1990, 5, 14), "B", "Автошкола", "АШ " + id,
                                            result, decision, DateTime.Today, 605, 0);
        }

        /// <summary>
        /// Answers to questions "card_number" with 2 as the correct answer; the first errors are wrong.
        /// </summary>
        public static void AddAnswers(DataSet ds, int id, int count, int errors)
        {
            for (int i = 0; i < count; i++)
            {
                ds.Tables["Details"].Rows.Add(id, string.Format("{0}_{1}", i / 20 + 1, i % 20 + 1), i < errors ? 3 : 2, 2);
            }
        }

        public static string Save(DataSet ds, string name)
        {
            Directory.CreateDirectory(Path.Combine("Data", "Protocols"));
            string path = Path.GetFullPath(Path.Combine("Data", "Protocols", name));
            ds.WriteXml(path, XmlWriteMode.WriteSchema);
            return path;
        }

        /// <summary>
        /// The page that the printer stand-in wrote last for the report.
        /// </summary>
        public static string LastPrinted(string report)
        {
            return File.ReadAllText(new DirectoryInfo("Printed").GetFiles(report + "_*.txt")
                .OrderBy(file => file.Name).Last().FullName);
        }
    }
}
