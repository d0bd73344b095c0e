using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using WpfControlLibrary;
using Xunit;

namespace ProtocolServer.Tests
{
    /// <summary>
    /// The main window shown (it starts the server) with a protocol whose rows are not in ID order.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly Form1 Form = new Form1();

        public ServerFixture()
        {
            DataSet ds = Protocols.Create();
            // Rows go in out of ID order. Candidate 2 gets the result "С0" and candidate 4 the
            // decision "ОТКАЗ", and the lookup test expects both to give an empty name.
            foreach (int id in new int[] { 3, 1, 5, 2, 6, 4 })
            {
                Protocols.AddCustomer(ds, id, "Кандидат " + id, id == 2 ? "С0" : "", id == 4 ? "ОТКАЗ" : "");
            }
            Form.Show();
            Form.OpenProtocol(Protocols.Save(ds, "server.zpr"));
        }

        public void Dispose()
        {
            Form.Close();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("Server")]
    public class ServerTests
    {
        private readonly ServerFixture fixture;

        public ServerTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A terminal's request: one DataTransport there, one back.
        /// </summary>
        private static DataTransport Send(DataTransport data)
        {
            // The loop makes up to 51 attempts 100 ms apart, about five seconds, while the server
            // is not yet listening; the failure on the 51st attempt is rethrown.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", 12000))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(client.GetStream(), data);
                        return (DataTransport)formatter.Deserialize(client.GetStream());
                    }
                }
                catch (SocketException)
                {
                    if (attempt == 50) throw;
                    Thread.Sleep(100);
                }
            }
        }

        private static Hashtable Customer(int id)
        {
            return Send(new DataTransport { Command = Command.GetRowCustomer, IdCustomer = id }).HashTable;
        }

        private List<Hashtable> FillTasks(Categor categor)
        {
            return Send(new DataTransport { Command = Command.FillTasks, Categor = categor }).FillTasks;
        }

        [Fact]
        public void StartShowsMainWindowAndServerAnswersExamInfo()
        {
            Assert.True(fixture.Form.Visible);
            Assert.False(((DataTag)fixture.Form.Tag).Reg);

            DataTransport reply = Send(new DataTransport { Command = Command.GetExamInfo });

            Assert.Equal(Command.GetExamInfo, reply.Command);
            Assert.Equal(true, reply.HashTable["RADIOEXAMMSKFLAG"]);
        }

        [Fact]
        public void GetRowCustomerGivesTheCandidateOfTheIdOnly()
        {
            Hashtable customer = Customer(1);

            Assert.Equal("Кандидат 1", customer["NAME"]);
            Assert.Equal(1, customer["ID"]);
            // Besides the row, the reply carries the open protocol's file name and the session
            // flags checked below.
            Assert.Equal(fixture.Form.CurrentFile, customer["FILENAME"]);
            Assert.Equal(0, customer["TIMEOUTESC"]);
            Assert.Equal(false, customer["SOUND"]);
            Assert.Equal(true, customer["CURRENTCHECKERROR"]);
            Assert.Equal(true, customer["RADIOEXAMMSKFLAG"]);
            Assert.Equal("Кандидат 3", Customer(3)["NAME"]);
            // unknown, already examined, refused
            Assert.Equal(string.Empty, Customer(99)["NAME"]);
            Assert.Equal(string.Empty, Customer(2)["NAME"]);
            Assert.Equal(string.Empty, Customer(4)["NAME"]);
        }

        [Fact]
        public void GetSchemaGivesTheDetailsStructure()
        {
            DataTable details = Send(new DataTransport { Command = Command.GetSchema }).Table;

            Assert.Equal(new[] { "ID", "QUESTION", "ANSWER", "CORRECT" }, details.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(typeof(int), details.Columns["ANSWER"].DataType);
        }

        [Fact]
        public void FillTasksGivesDemoTasksOfTheCategoryAndOrder()
        {
            List<Hashtable> tasks = FillTasks(Categor.AB);
            // For category AB the 20 tasks come numbered 1 to 20 in order, each from one of cards
            // 1 to 3.
            Assert.Equal(Enumerable.Range(1, 20), tasks.Select(t => (int)t["NUMBERS_IN_CARD"]));
            Assert.All(tasks, t => Assert.InRange((int)t["CARD"], 1, 3));
            Assert.All(tasks, t => Assert.Equal("AB", t["TASK_TYPE"]));

            // card 1 has CD variants: the category chooses them
            tasks = FillTasks(Categor.CD);
            // Card 1 is not in every set, so the request is repeated up to 20 more times until it
            // appears; in that set only card 1 tasks carry the CD type.
            for (int i = 0; i < 20 && !tasks.Any(t => (int)t["CARD"] == 1); i++) tasks = FillTasks(Categor.CD);
            Assert.All(tasks, t => Assert.Equal((int)t["CARD"] == 1 ? "CD" : "AB", t["TASK_TYPE"]));

            ((DataTag)fixture.Form.Tag).NewOrder = true;
            // NewOrder gives 40 tasks instead of 20, and the flag is set back in finally because
            // the form is shared with the other tests.
            try
            {
                tasks = FillTasks(Categor.AB);
            }
            finally
            {
                ((DataTag)fixture.Form.Tag).NewOrder = false;
            }
            Assert.Equal(40, tasks.Count);
            Assert.All(tasks, t => Assert.InRange((int)t["CARD"], 1, 3));
        }

        [Fact]
        public void GetTaskGivesTheTaskFieldsAndServerGoesOn()
        {
            // Task 61 is a CD task of card 1.
            DataTransport reply = Send(new DataTransport { Command = Command.GetTask, Id_task = 61 });

            Assert.Equal(Command.GetTask, reply.Command);
            Assert.Equal("CD", reply.Record["TASK_TYPE"]);
            Assert.Equal(1, reply.Record["CARD"]);
            Assert.Equal("Ответ 1", reply.Record["ANSWER1"]);
            // A further request shows the server still accepts connections after GetTask.
            Assert.Equal(Command.GetExamInfo, Send(new DataTransport { Command = Command.GetExamInfo }).Command);
        }

        [Fact]
        public void SetResultWritesTheCandidateToTheProtocol()
        {
            // The answers table comes from the server's schema, so its columns match; once it sits
            // in a DataSet, AddAnswers finds it by the name Details.
            DataTable answers = Send(new DataTransport { Command = Command.GetSchema }).Table;
            DataSet sent = new DataSet();
            sent.Tables.Add(answers);
            Protocols.AddAnswers(sent, 5, 20, 2);
            Hashtable info = new Hashtable { { "FILENAME", fixture.Form.CurrentFile }, { "ELAPSED1", 700 }, { "ELAPSED2", 0 }, { "BIRTH", DBNull.Value } };

            // Candidate 5 has 2 wrong of 20 and a pass, so it is written as "С2" with decision
            // "B"; the file is then read back from disk.
            DataTransport reply = Send(new DataTransport { Command = Command.SetResult, IdCustomer = 5, Table = answers, HashTable = info, Result = ExamResult.Pass });

            Assert.Equal(true, reply.HashTable["ISSETRESULT"]);
            DataSet written = new DataSet();
            written.ReadXml(fixture.Form.CurrentFile);
            // Rows.Find needs the primary key that the written schema carries.
            DataRow row = written.Tables["Customers"].Rows.Find(5);
            Assert.Equal("С2", row["RESULT_PDD"]);
            Assert.Equal("B", row["DECISION"]);
            Assert.Equal(700, row["ELAPSED1"]);
            // Candidate 3 is left unchanged by the write for candidate 5.
            Assert.Equal("", written.Tables["Customers"].Rows.Find(3)["RESULT_PDD"]);
            Assert.Equal(20, written.Tables["Details"].Select("ID = 5").Length);

            // Clearing the table leaves only candidate 6's answers in the second request.
            answers.Clear();
            Protocols.AddAnswers(sent, 6, 20, 5);
            Send(new DataTransport { Command = Command.SetResult, IdCustomer = 6, Table = answers, HashTable = info, Result = ExamResult.Fail });
            // Five wrong with a fail give "П5" and "ПОДГ." in the form's own DataSet.
            Assert.Equal("П5", fixture.Form.CurrentDS.Tables["Customers"].Rows.Find(6)["RESULT_PDD"]);
            Assert.Equal("ПОДГ.", fixture.Form.CurrentDS.Tables["Customers"].Rows.Find(6)["DECISION"]);

            // the main window shows the result
            DataGridView grid = fixture.Form.Controls.OfType<DataGridView>().Single();
            for (int i = 0; i < 30 && ((DataTable)grid.DataSource).Rows.Find(6) == null || ((DataTable)grid.DataSource).Rows.Find(6)["RESULT_PDD"].ToString() == ""; i++)
            {
                // DoEvents lets the form handle the pending grid update on this thread while the
                // test waits.
                Application.DoEvents();
                Thread.Sleep(100);
            }
            Assert.Equal("П5", ((DataTable)grid.DataSource).Rows.Find(6)["RESULT_PDD"]);
        }

        [Fact]
        public void UnknownCommandGetsErrorAndServerGoesOn()
        {
            // Command.Error is not a request the server serves, so the reply comes back as Error.
            Assert.Equal(Command.Error, Send(new DataTransport { Command = Command.Error }).Command);
            Assert.Equal(Command.GetExamInfo, Send(new DataTransport { Command = Command.GetExamInfo }).Command);
        }

        [Fact]
        public void ForeignTypesAndTerminalsLeavingEarlyDoNotStopTheServer()
        {
            // a type that no terminal message holds is not read: no answer
            Hashtable foreign = new Hashtable { { "URI", new Uri("http://localhost/") } };
            // ThrowsAny accepts any SystemException subtype the client raises when no reply
            // arrives.
            Assert.ThrowsAny<SystemException>(() => Send(new DataTransport { Command = Command.GetExamInfo, HashTable = foreign }));

            // the terminal leaves before the reply
            using (TcpClient client = new TcpClient("127.0.0.1", 12000))
            {
                // Disposing the client right after sending closes the connection before any task
                // list is read.
                new BinaryFormatter().Serialize(client.GetStream(), new DataTransport { Command = Command.FillTasks });
            }
            // A normal request still gets its answer afterwards.
            Assert.Equal(Command.GetExamInfo, Send(new DataTransport { Command = Command.GetExamInfo }).Command);
        }
    }
}
