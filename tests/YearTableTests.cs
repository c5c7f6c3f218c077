/*
 * End-to-end tests build the yearly timetable from a fresh copy of the sample data and inspect the
 * saved XML, and unit tests check getIni and two helper methods. Sample copies data/ to a random
 * temporary folder and rebuilds both .mdb files with sqlite3 from the .sql scripts plus extra SQL.
 * It can rewrite INI keys, and it then makes that folder the working directory, so a test must
 * create its Sample before building. Build runs the command-line path, ignores the Win32Exception
 * from opening the document and reloads the saved file as XML. Rows flattens one term's table into
 * cell texts for the assertions.
 */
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
            // .mdb and .hwp files are skipped so the databases are rebuilt and no earlier saved
            // document can satisfy Saved.
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".mdb") && !f.EndsWith(".hwp")))
            {
                string to = Path.Combine(dir, file.Substring(data.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            Sqlite("year_table", yearTableSql);
            Sqlite("sm_md", smMdSql);
            // Switched only after both databases exist, because the builder opens its files by
            // relative path.
            Environment.CurrentDirectory = dir;
        }

        void Sqlite(string db, string sql)
        {
            // Needs sqlite3 on the PATH; it creates the database file inside the sample folder.
            var start = new System.Diagnostics.ProcessStartInfo("sqlite3", db + ".mdb")
            { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true };
            using (var sqlite3 = System.Diagnostics.Process.Start(start))
            {
                // The extra SQL runs after the base script, so UPDATE and DELETE statements act on
                // the loaded sample rows.
                sqlite3.StandardInput.Write(File.ReadAllText(Path.Combine(dir, db + ".sql")) + sql);
                // Closing standard input ends sqlite3's script so WaitForExit can return.
                sqlite3.StandardInput.Close();
                sqlite3.WaitForExit();
                // Any failing SQL statement fails the test here.
                Assert.Equal(0, sqlite3.ExitCode);
            }
        }

        public void Set(string ini, string key, string value)
        {
            string file = Path.Combine(dir, ini);
            // Replaces whole lines that start exactly with "key=", matched case-sensitively; if no
            // line matches, the file is left unchanged.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "(?m)^" + key + "=.*$", key + "=" + value));
        }

        // Builds the document as the larger program does; Mono can't open it afterwards (README).
        public XmlDocument Build(string grade)
        {
            // Only Win32Exception is swallowed; any other exception from building fails the test.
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
            // term indexes TABLE elements in document order, so 0 is the first term and 1 the
            // second; a cell without text becomes "".
            return doc.SelectNodes("//TABLE")[term].SelectNodes("ROW").Cast<XmlNode>()
                .Select(row => row.SelectNodes("CELL").Cast<XmlNode>()
                    .Select(cell => string.Join("/", cell.SelectNodes(".//CHAR").Cast<XmlNode>().Select(c => c.InnerText))).ToArray())
                .ToArray();
        }
    }

    public class YearTableTests
    {
        /// <summary>
        /// Drops the heading and summary rows and keeps column 0, the week number.
        /// </summary>
        static string[] Weeks(string[][] rows) { return rows.Skip(1).Take(rows.Length - 2).Select(r => r[0]).ToArray(); }

        [Fact]
        public void Grade3_document_holds_the_sample_year()
        {
            XmlDocument doc = new Sample().Build("3");
            string[][] first = Sample.Rows(doc, 0), second = Sample.Rows(doc, 1);
            Assert.Equal(new[] { "1", "2", "3", "4" }, Weeks(first));
            Assert.Equal(new[] { "23", "24", "25" }, Weeks(second));
            // Cell 1 is the date range, cell 2 the school-day count and lesson slots start at cell
            // 3, each showing one character.
            Assert.Equal(new[] { "3.2~3.6", "5", "국", "수", "사", "과", "체", "창", "국" }, first[1].Skip(1).Take(9));
            // week 24: the Wednesday holiday leaves four school days, blank slots and its event
            Assert.Equal(new[] { "4", "", "9.9(수) 개교기념일" }, new[] { second[2][2], second[2][3 + 12], second[2].Last() });
            // Row 5 is the summary, following the heading row and four week rows.
            Assert.StartsWith("총 계 120: 국어 24, 사회 12,", first[5][0]);
            // The parenthesised figure adds the first term's count: 84 + 120 = 204, and for the
            // first subject 17 + 24 = 41.
            Assert.StartsWith("총 계 84 (204): 국어 17 (41), 사회 8 (20),", second[4][0]);
            Assert.Contains("한빛초등학교 3-1 담임 김하늘 (인)", doc.InnerText);
            // Stays out with the default settings; the settings test turns toyoil on and sees it.
            Assert.DoesNotContain("토요방과후", doc.InnerText);
        }

        [Fact]
        public void Window_builds_the_typed_grade()
        {
            Sample sample = new Sample();
            using (Form1 form = new Form1())
            {
                // Showing the form makes the button visible, which PerformClick needs before it
                // raises Click.
                form.Show();
                form.Controls["textBox1"].Text = "3";
                try { ((Button)form.Controls["button1"]).PerformClick(); }
                catch (Win32Exception) { }
            }
            // The Sample was made before the form, so the button built from the sample copy.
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
            // The 30 greyed cells are five weekdays × six periods, starting at cell 3 before the
            // Saturday slots.
            Assert.Equal(Enumerable.Repeat("▒", 30), second[1].Skip(3).Take(30));
        }

        /// <summary>
        /// Copies Monday periods 1-4 as Saturday lessons; Period7 copies every period-6 lesson to
        /// period 7, with ano shifted to new keys.
        /// </summary>
        const string Saturday = "INSERT INTO year_table SELECT ano + 50, aweekt, '토', achasi, '음', '1' FROM year_table WHERE aday = '월' AND achasi < '5';";
        const string Period7 = "INSERT INTO year_table SELECT ano + 1, aweekt, aday, '7', '음', '1' FROM year_table WHERE achasi = '6';";

        /// <summary>
        /// Slot counts trace as 5 × 6 + 4 = 34, 5 × 7 = 35 and 6 × 7 = 42, with the last lesson at
        /// 5 × 7 + 4 = 39; each ColSpan is the slot count plus four.
        /// </summary>
        [Theory]
        // Saturday lessons at periods 1-4 select 6_4; weekday lessons at period 7 select 7_0; both together, 7_7
        [InlineData(Saturday, 34, 34, "38")]
        [InlineData(Period7, 35, 35, "39")]
        [InlineData(Period7 + Saturday, 42, 39, "46")]
        public void Lessons_select_the_layout(string lessons, int slots, int lastLesson, string colSpan)
        {
            XmlDocument doc = new Sample(lessons).Build("3");
            string[] week = Sample.Rows(doc, 0)[2];
            // Row cells are week, date range and day count, then the slots, then one remarks cell.
            Assert.Equal(3 + slots + 1, week.Length);
            Assert.Equal("음", week[3 + lastLesson - 1]);
            // Two matches: one spanning cell in each term's table.
            Assert.Equal(2, doc.SelectNodes("//CELL[@ColSpan='" + colSpan + "']").Count);
        }

        [Fact]
        public void Term_whose_first_week_has_no_lessons_is_still_built()
        {
            // Removing every lesson of week 23, the second term's first week, must not drop the
            // week.
            Assert.Equal(new[] { "23", "24", "25" }, Weeks(Sample.Rows(new Sample("DELETE FROM year_table WHERE aweekt = 23;").Build("3"), 1)));
        }

        [Theory]
        [InlineData("1", "3.2(월) 입학식", "총 계 56: 국어 24, 수학 20, 바른생활 0, 슬기로운생활 0, 즐거운생활 0, 창체 12")]
        [InlineData("5", "", "총 계 120: 국어 24, 사회 12, 도덕 4, 수학 20, 과학 12, 실과 0, 체육 12, 음악 8, 미술 8, 영어 8, 창체 12")]
        public void Grade_selects_its_events_and_subject_summary(string grade, string week1, string summary)
        {
            // The inserted event row appears in neither expected remarks column, and grade alone
            // changes week 1's event and the subject list.
            string[][] first = Sample.Rows(new Sample("", "INSERT INTO huhangsa VALUES (20260314, 2, '', '토', '', '1', '1', '1', '1', '1', '1', '1');").Build(grade), 0);
            Assert.Equal(week1, first[1].Last());
            // one text on following days joins as start-end; another text starts a new line; a row without a date keeps both
            Assert.Equal("3.10(화)-11(수) 현장체험학습/3.13(금) 학부모총회", first[2].Last());
            Assert.Equal(summary, first[5][0]);
        }

        [Fact]
        public void Settings_chang_st2week_and_toyoil()
        {
            // Lessons are renamed so that only the chang setting can bring the original first
            // character back.
            Sample sample = new Sample("UPDATE year_table SET asubj = '자' WHERE asubj = '창';");
            sample.Set("printhml.ini", "chang", "1");
            sample.Set("sett.ini", "st2week", "1");
            sample.Set("sett.ini", "toyoil", "1");
            XmlDocument doc = sample.Build("3");
            string[][] first = Sample.Rows(doc, 0);
            Assert.Equal("창", first[1][3 + 5]);
            // st2week restarts numbering at 1 in the second term.
            Assert.Equal(new[] { "1", "2", "3" }, Weeks(Sample.Rows(doc, 1)));
            Assert.Equal("3.21(토) 토요방과후", first[3].Last());
        }

        [Fact]
        public void Bangno_numbers_only_the_weeks_with_school_days()
        {
            // Code '9' is not one of the codes conv_bangsisu counts, so week 3 gets "" and the
            // numbering continues 1, 2, "", 3, then 4, 5, 6.
            Sample sample = new Sample("UPDATE year_table SET ailsu = '9' WHERE aweekt = 3;");
            sample.Set("sett.ini", "bangno", "1");
            XmlDocument doc = sample.Build("3");
            Assert.Equal(new[] { "1", "2", "", "3" }, Weeks(Sample.Rows(doc, 0)));
            Assert.Equal(new[] { "4", "5", "6" }, Weeks(Sample.Rows(doc, 1)));
        }

        [Fact]
        public void GetIni_matches_names_without_case_and_gives_empty_when_missing()
        {
            string file = Path.GetTempFileName();
            // Key case and spacing differ from the lookups, and bangno lies under [other], not
            // [Set].
            File.WriteAllText(file, "[Set]\n TOYOIL = 1 \n[other]\nbangno=2\n");
            Assert.Equal("1", IniControl.getIni(file, "set", "toyoil"));
            Assert.Equal("", IniControl.getIni(file, "set", "bangno"));
            Assert.Equal("", IniControl.getIni(file, "none", "toyoil"));
            Assert.Equal("", IniControl.getIni(file + ".none", "set", "toyoil"));
        }

        [Fact]
        public void Helper_escapes_remarks_and_counts_wrapped_lines()
        {
            // The int constructor does no work, so the helpers are tested without a window.
            Helper gsf = new Helper(1);
            Assert.Equal("<P ParaShape=\"11\"><TEXT CharShape=\"8\"><CHAR>A &amp; B &lt;1&gt;</CHAR></TEXT></P>"
                + "<P ParaShape=\"11\"><TEXT CharShape=\"8\"><CHAR>C</CHAR></TEXT></P>", gsf.get_tag2("8", "11", "A & B <1>\r\nC"));
            using (Font font = new Font("굴림", 7))
            {
                // Empty text still counts as one line; the long text must wrap at 130 wide.
                Assert.Equal(1, gsf.get_boxlines("", 130, font));
                Assert.True(gsf.get_boxlines("a school trip to the museum and the park by the river", 130, font) > 1);
            }
        }
    }
}
