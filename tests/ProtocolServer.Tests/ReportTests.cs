/*
 * Builds one protocol of three candidates, saves it as reports.zpr and opens it in a fresh Form1
 * for each test. The tests check the decision text and the pages that ReportDetails and
 * ReportCustomers print. Candidate 2 has 3 wrong answers of 20, candidate 1 has one wrong of 20
 * and candidate 3 has none of 40. Each page is read back as the last text file by name under
 * Printed whose name starts with the report name.
 */
using System.Data;
using Xunit;

namespace ProtocolServer.Tests
{
    public class ReportTests
    {
        private readonly Form1 form = new Form1();

        public ReportTests()
        {
            DataSet ds = Protocols.Create();
            Protocols.AddCustomer(ds, 2, "Сидоров  Пётр Ильич", "П3", "ПОДГ.");
            Protocols.AddCustomer(ds, 1, "Петров Иван Сергеевич", "С1", "B");
            Protocols.AddCustomer(ds, 3, "Иванова Анна", "С0", "B");
            Protocols.AddAnswers(ds, 2, 20, 3);
            Protocols.AddAnswers(ds, 1, 20, 1);
            Protocols.AddAnswers(ds, 3, 40, 0);
            form.OpenProtocol(Protocols.Save(ds, "reports.zpr"));
        }

        [Fact]
        public void DecisionForPassFailAndFortyQuestions()
        {
            Assert.Equal("Петров Иван Сергеевич:  СДАЛ (ошибок 1)", ReportDetails.Decision(form.CandidateResult(1)));
            // The stored name holds a double space, and the decision line shows it with one.
            Assert.Equal("Сидоров Пётр Ильич:  НЕ СДАЛ (ошибок 3)", ReportDetails.Decision(form.CandidateResult(2)));

            DataSet forty = form.CandidateResult(3);
            // Forty answers give a result table of 41 columns.
            Assert.Equal(41, forty.Tables["ResultTable"].Columns.Count);
            Assert.Equal("Иванова Анна:  СДАЛ НА ОТЛИЧНО (ошибок 0)", ReportDetails.Decision(forty));

            new ReportDetails(forty, false).PrintToPrinter();
            string page = Protocols.LastPrinted("ReportDetails");
            Assert.Contains("Результат:  ДОПОЛНИТЕЛЬНЫЙ БЛОК", page);
            Assert.Contains("СДАЛ НА ОТЛИЧНО (ошибок 0)", page);
            // The two replacements bring LF and CRLF pages to CRLF: "\r\n" becomes "\r\r\n" and
            // then "\r\n" again, and a bare "\n" becomes "\r\n". The expected pair is the 20th
            // answer and the first one after it, both correct and marked "*".
            Assert.Contains("20  2  *\r\n1  2  *", page.Replace("\n", "\r\n").Replace("\r\r", "\r"));
        }

        [Fact]
        public void CandidateReportPageHoldsItsTextObjects()
        {
            new ReportDetails(form.CandidateResult(1), false).PrintToPrinter();

            string page = Protocols.LastPrinted("ReportDetails");
            Assert.Contains("Фамилия:  ПЕТРОВ", page);
            Assert.Contains("Имя:  ИВАН", page);
            Assert.Contains("Отчество:  СЕРГЕЕВИЧ", page);
            // AddCustomer stores 605 for each candidate, and 605 seconds are 10 minutes and 5
            // seconds.
            Assert.Contains("Время:  10 мин. 5 сек.", page);
            Assert.Contains("Результат:  СДАЛ (ошибок 1)", page);
            Assert.Contains("Экзаменатор:  Старший инспектор, Районное отделение регистрации", page);
            Assert.Contains("Подписи:  Петров П.П.  Петров И.С.", page);
            // Question 1 was answered 3 against the correct 2, while a correct answer shows "*" in
            // place of the correct number.
            Assert.Contains("1  3  2", page);
            Assert.Contains("2  2  *", page);
            Assert.DoesNotContain("Query", page);
        }

        [Fact]
        public void ProtocolReportPageHoldsSettingsAndCandidates()
        {
            new ReportCustomers(form.CurrentDS.Tables["Customers"].Copy(), false).PrintToPrinter();

            string page = Protocols.LastPrinted("ReportCustomers5");
            Assert.Contains("ПРОТОКОЛ №  1", page);
            Assert.Contains("приёма теоретического экзамена от  11.03.2011", page);
            Assert.Contains("Районное отделение регистрации", page);
            Assert.Contains("Автошкола:  EvtaRel", page);
            Assert.Contains("Экзаменатор:  / Старший инспектор, майор, Петров Пётр Петрович /", page);
            Assert.Contains("Петров Иван Сергеевич", page);
            Assert.Contains("АШ 1\tАШ 1", page);
        }
    }
}
