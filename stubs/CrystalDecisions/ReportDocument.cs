// Stand-in for the Crystal Reports engine (a renderer, not rebuilt). A template (*.rpt) is plain
// text in this stand-in's own format:
//   ; a comment
//   [Name]                        starts an area;
//   name=text | name=text         each further line is a section of that area: its text objects,
//                                 each with its default text.
// The page is the text objects in order, a section to a line, then the rows of the data source.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        private ReportDefinition reportDefinition = new ReportDefinition();
        private string fileName = string.Empty;
        private object dataSource;

        public ReportDefinition ReportDefinition { get { return reportDefinition; } }

        public void Load(string filename)
        {
            reportDefinition = new ReportDefinition();
            fileName = filename;
            Area area = null;
            foreach (string line in File.ReadAllLines(filename))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith(";")) continue;
                if (text.StartsWith("["))
                {
                    area = new Area(text.Trim('[', ']'));
                    reportDefinition.Areas.Add(area);
                    continue;
                }
                Section section = new Section(area.Name + (area.Sections.Count + 1));
                foreach (string item in text.Split('|'))
                {
                    int separator = item.IndexOf('=');
                    section.ReportObjects.Add(new TextObject(item.Substring(0, separator).Trim(), item.Substring(separator + 1).Trim()));
                }
                area.Sections.Add(section);
            }
        }

        public void SetDataSource(DataSet dataSet) { dataSource = dataSet; }

        public void SetDataSource(DataTable dataTable) { dataSource = dataTable; }

        public void Close()
        {
            reportDefinition = new ReportDefinition();
            fileName = string.Empty;
            dataSource = null;
        }

        /// <summary>
        /// All four arguments are ignored in this stub, which writes one text file of the whole
        /// page, whereas Crystal Reports sends nCopies copies of the chosen page range to the
        /// printer.
        /// </summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            Printer.Print(Path.GetFileNameWithoutExtension(fileName.Replace('\\', '/')), Page());
        }

        internal string Page()
        {
            StringBuilder page = new StringBuilder();
            foreach (Area area in reportDefinition.Areas)
            {
                foreach (Section section in area.Sections)
                {
                    List<string> texts = new List<string>();
                    foreach (ReportObject reportObject in section.ReportObjects)
                    {
                        TextObject textObject = reportObject as TextObject;
                        if (textObject != null && !string.IsNullOrEmpty(textObject.Text)) texts.Add(textObject.Text);
                    }
                    if (texts.Count > 0) page.AppendLine(string.Join("  ", texts));
                }
            }
            List<DataTable> tables = new List<DataTable>();
            if (dataSource is DataSet) foreach (DataTable table in ((DataSet)dataSource).Tables) tables.Add(table);
            if (dataSource is DataTable) tables.Add((DataTable)dataSource);
            foreach (DataTable table in tables)
            {
                page.AppendLine();
                foreach (DataRow row in table.Rows)
                {
                    page.AppendLine(string.Join("\t", row.ItemArray));
                }
            }
            return page.ToString();
        }
    }

    public class ReportDefinition
    {
        private readonly List<Area> areas = new List<Area>();

        public List<Area> Areas { get { return areas; } }
    }

    public class Area
    {
        private readonly List<Section> sections = new List<Section>();

        public Area(string name) { Name = name; }

        public string Name { get; private set; }

        public List<Section> Sections { get { return sections; } }
    }

    public class Section
    {
        private readonly ReportObjects reportObjects = new ReportObjects();

        public Section(string name) { Name = name; }

        public string Name { get; private set; }

        public ReportObjects ReportObjects { get { return reportObjects; } }
    }

    /// <summary>
    /// A plain list in this stub, so objects are reached by position only, whereas the Crystal
    /// Reports ReportObjects collection can also be indexed by object name.
    /// </summary>
    public class ReportObjects : List<ReportObject>
    {
    }

    public class ReportObject
    {
        public ReportObject(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class TextObject : ReportObject
    {
        public TextObject(string name, string text) : base(name) { Text = text; }

        public string Text { get; set; }
    }
}
