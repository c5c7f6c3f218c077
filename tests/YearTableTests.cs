using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using inicls;
using dravalio.schoolmaster.hf_save_yeartable;
using Helper = dravalio.schoolmaster.g_siilsu_get.Form1;

// The tests share the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace hf_save_yeartable.Tests
{
    // A temporary copy of data/ (no .mdb, no saved document) as the working directory, its .mdb made from the .sql
    // and the given SQL by sqlite3.
    class Sample
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Sample(string yearTableSql = "", string smMdSql = "")
        {
            string data = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(data, "data", "sm_md.sql"))) { data = Path.GetDirectoryName(data); }
            data = Path.Combine(data, "data");
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".mdb") && !f.EndsWith(".hwp")))
            {
                string to = Path.Combine(dir, file.Substring(data.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            Sqlite("year_table", yearTableSql);
            Sqlite("sm_md", smMdSql);
            Environment.CurrentDirectory = dir;
        }

        void Sqlite(string db, string sql)
        {
            var start = new System.Diagnostics.ProcessStartInfo("sqlite3", db + ".mdb")
            { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true };
            using (var sqlite3 = System.Diagnostics.Process.Start(start))
            {
                sqlite3.StandardInput.Write(File.ReadAllText(Path.Combine(dir, db + ".sql")) + sql);
                sqlite3.StandardInput.Close();
                sqlite3.WaitForExit();
                Assert.Equal(0, sqlite3.ExitCode);
            }
        }

        public void Set(string ini, string key, string value)
        {
            string file = Path.Combine(dir, ini);
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "(?m)^" + key + "=.*$", key + "=" + value));
        }

        // Builds the document as the larger program does; Mono can't open it afterwards (README).
        public XmlDocument Build(string grade)
        {
            try { new Form1(grade); }
            catch (Win32Exception) { }
            return Saved();
        }

        // Loading throws unless the document is well-formed XML.
        public XmlDocument Saved()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "hwp", "연간시간표.hwp"));
            return doc;
        }

        // A term's table: the heading row, the week rows and the summary, each cell's paragraphs joined by '/'.
        public static string[][] Rows(XmlDocument doc, int term)
        {
            return doc.SelectNodes("//TABLE")[term].SelectNodes("ROW").Cast<XmlNode>()
                .Select(row => row.SelectNodes("CELL").Cast<XmlNode>()
                    .Select(cell => string.Join("/", cell.SelectNodes(".//CHAR").Cast<XmlNode>().Select(c => c.InnerText))).ToArray())
                .ToArray();
        }
    }

    public class YearTableTests
    {
        static string[] Weeks(string[][] rows) { return rows.Skip(1).Take(rows.Length - 2).Select(r => r[0]).ToArray(); }

        [Fact]
        public void Grade3_document_holds_the_sample_year()
        {
            XmlDocument doc = new Sample().Build("3");
            string[][] first = Sample.Rows(doc, 0), second = Sample.Rows(doc, 1);
            Assert.Equal(new[] { "1", "2", "3", "4" }, Weeks(first));
            Assert.Equal(new[] { "23", "24", "25" }, Weeks(second));
            Assert.Equal(new[] { "3.2~3.6", "5", "국", "수", "사", "과", "체", "창", "국" }, first[1].Skip(1).Take(9));
            // week 24: the Wednesday holiday leaves four school days, blank slots and its event
            Assert.Equal(new[] { "4", "", "9.9(수) 개교기념일" }, new[] { second[2][2], second[2][3 + 12], second[2].Last() });
            Assert.StartsWith("총 계 120: 국어 24, 사회 12,", first[5][0]);
            Assert.StartsWith("총 계 84 (204): 국어 17 (41), 사회 8 (20),", second[4][0]);
            Assert.Contains("한빛초등학교 3-1 담임 김하늘 (인)", doc.InnerText);
            Assert.DoesNotContain("토요방과후", doc.InnerText);
        }

        [Fact]
        public void Window_builds_the_typed_grade()
        {
            Sample sample = new Sample();
            using (Form1 form = new Form1())
            {
                form.Show();
                form.Controls["textBox1"].Text = "3";
                try { ((Button)form.Controls["button1"]).PerformClick(); }
                catch (Win32Exception) { }
            }
            string[][] second = Sample.Rows(sample.Saved(), 1);
            Assert.Equal(new[] { "23", "24", "25" }, Weeks(second));
            Assert.StartsWith("총 계 84 (204): 국어 17 (41), 사회 8 (20),", second[4][0]);
        }

        [Fact]
        public void Second_term_starting_on_Saturday_greys_the_weekdays_before_it()
        {
            string[][] second = Sample.Rows(new Sample(
                "UPDATE time_table SET st2 = 2200; INSERT INTO year_table VALUES (2251, 22, '토', '1', '', '9');",
                "INSERT INTO yptwo VALUES (22, '8.29');").Build("3"), 1);
            Assert.Equal("22", second[1][0]);
            Assert.Equal(Enumerable.Repeat("▒", 30), second[1].Skip(3).Take(30));
        }
    }
}
