/*
 * Checks CheckRepeaters, which matches the names of a protocol's candidates against the Customers
 * table of Data/ProtocolDB.db. The constructor writes archive rows 101 to 103 with exam dates 14,
 * 70 and 3 days before one captured now. The protocol holds two candidates named like the first
 * two archive rows plus one new name. Check saves and opens the protocol through Form1, then
 * compares a copy of its Customers table with the archive, using the depth flag from the test and
 * a depth of 5 weeks.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using ProtocolServer.Code;
using Xunit;

namespace ProtocolServer.Tests
{
    public class RepeatersTests
    {
        private readonly DateTime now = DateTime.Now;
        private readonly DataSet protocol = Protocols.Create();

        public RepeatersTests()
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=Data/ProtocolDB.db"))
            {
                connection.Open();
                // Clearing every ID from 100 up first keeps a rerun from inserting rows 101 to 103
                // a second time.
                new SqliteCommand("DELETE FROM Customers WHERE ID >= 100", connection).ExecuteNonQuery();
                Archive(connection, 101, "Архивов Первый", 14);
                Archive(connection, 102, "Архивов Второй", 70);
                Archive(connection, 103, "Чужой Третий", 3);
            }
            Protocols.AddCustomer(protocol, 1, "Архивов Первый");
            Protocols.AddCustomer(protocol, 2, "Архивов Второй");
            Protocols.AddCustomer(protocol, 3, "Новый Кандидат");
        }

        private void Archive(SqliteConnection connection, int id, string name, int daysAgo)
        {
            // The four question marks are bound by position, in the order the parameters are added
            // below: ID, name, birth date and exam date.
            SqliteCommand command = new SqliteCommand("INSERT INTO Customers VALUES (?, ?, ?, 'B', 'Автошкола', 'АШ', 'П5', 'ПОДГ.', ?, 0, 0)", connection);
            foreach (object value in new object[] { id, name, new DateTime(1990, 1, 1), now.AddDays(-daysAgo) })
            {
                command.Parameters.Add(new SqliteParameter { Value = value });
            }
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// An archive match has no ID in the result, so DBNull joins as empty text and the row
        /// reads "name|".
        /// </summary>
        private static string[] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(row => row["NAME"] + "|" + row["ID"]).ToArray();
        }

        private DataTable Check(bool depth)
        {
            Properties.Settings settings = new Properties.Settings();
            settings.radioBtnSetDepth = depth;
            settings.numericUpDownWeek1 = 5;
            Form1 form = new Form1();
            form.OpenProtocol(Protocols.Save(protocol, "repeaters.zpr"));
            return new CheckRepeaters().CheckCurrentProtocol(form.CurrentDS.Tables["Customers"].Copy(), settings, now);
        }

        [Fact]
        public void ArchiveEntriesFollowTheirCandidateWithBlankIds()
        {
            Assert.Equal(new[] { "Архивов Первый|1", "Архивов Первый|", "Архивов Второй|2", "Архивов Второй|", "Новый Кандидат|3" }, Rows(Check(false)));
        }

        [Fact]
        public void DepthLeavesOutEntriesOlderThanItsWeeks()
        {
            // With depth on, 5 weeks are 35 days: the entry 14 days old stays, the one 70 days old
            // is left out.
            Assert.Equal(new[] { "Архивов Первый|1", "Архивов Первый|", "Архивов Второй|2", "Новый Кандидат|3" }, Rows(Check(true)));
        }

        [Fact]
        public void ProtocolWithoutNamesHasNothingToCheck()
        {
            protocol.Clear();
            // A name of only a space leaves nothing to compare, and the check reports this by
            // throwing.
            Protocols.AddCustomer(protocol, 1, " ");

            Assert.Equal("Нечего сверять!", Assert.Throws<ApplicationException>(() => Check(false)).Message);
        }

        [Fact]
        public void RecentWeeksListOnlyTheArchiveInsideThem()
        {
            CheckRepeaters checkRepeaters = new CheckRepeaters();
            // Four weeks are 28 days, so the rows 3 and 14 days old are listed and the one 70 days
            // old is not.
            checkRepeaters.FillDataTable(4, now);

            string[] names = checkRepeaters.Table.Rows.Cast<DataRow>().Select(row => (string)row["NAME"]).ToArray();
            Assert.Contains("Архивов Первый", names);
            Assert.Contains("Чужой Третий", names);
            Assert.DoesNotContain("Архивов Второй", names);
        }
    }
}
