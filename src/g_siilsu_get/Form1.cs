/*
 * Stateless helpers for the timetable builder. They read a template file, measure how many lines
 * text wraps to, place a day's first slot, shorten subjects, turn remark text into paragraph
 * markup, and number the weeks that have school days. Only conv_bangsisu touches data: it opens
 * both databases, reads each term's week numbers from sm_md and counts qualifying lessons per week
 * in year_table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using System.Data.OleDb;

namespace dravalio.schoolmaster.g_siilsu_get
{
    /// <summary>
    /// Another form of the program, used by hf_save_yeartable as a helper. Form1(int) builds no window.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Both data sources are relative file names, so they resolve against the process working
        /// directory, which the tests point at their sample copy.
        /// </summary>
        string ConStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
        string ConStr2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sm_md.mdb";

        /// <summary>
        /// Does nothing and creates no window handle, so the helpers can be called without showing
        /// a form.
        /// </summary>
        public Form1(int mode)
        {
        }

        // 템플릿 파일 읽기
        public string get_fromfile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        // 주어진 폭에서 글이 차지하는 줄 수 (빈 글은 1줄)
        public int get_boxlines(string text, float width, Font font)
        {
            // The 1x1 bitmap only supplies a Graphics to measure with; nothing is drawn.
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                int chars, lines;
                // The 100000 height keeps height from limiting the layout, so lines reports every
                // wrapped line at the given width.
                g.MeasureString(text, font, new SizeF(width, 100000), StringFormat.GenericDefault, out chars, out lines);
                // MeasureString reports no lines for empty text, so the minimum of 1 makes an
                // empty remark take one line.
                return Math.Max(lines, 1);
            }
        }

        // 요일의 첫 칸: 월화수목금토 순서 × 하루 교시 수
        public void set_firstday(string day, ref int emptyday, int availyoil)
        {
            // With six periods a day, the third name in the list (index 2) gives emptyday 2 × 6 =
            // 12.
            int yoil = Array.IndexOf(new string[] { "월", "화", "수", "목", "금", "토" }, day);
            // An unknown day leaves emptyday as the caller set it.
            if (yoil > -1) { emptyday = yoil * availyoil; }
        }

        // 칸에는 과목의 첫 글자 하나
        public string conv_subj(string subj)
        {
            // Strings of zero or one character come back unchanged.
            return subj.Length > 1 ? subj.Substring(0, 1) : subj;
        }

        // 비고 칸의 문단: 한 줄에 한 문단
        public string get_tag2(string charShape, string paraShape, string text)
        {
            StringBuilder tag = new StringBuilder();
            // Only CRLF splits paragraphs, and StringSplitOptions.None keeps empty lines as empty
            // paragraphs.
            foreach (string line in text.Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                // "&" is replaced first so the "&lt;" and "&gt;" made afterwards are not escaped
                // again.
                tag.Append("<P ParaShape=\"" + paraShape + "\"><TEXT CharShape=\"" + charShape + "\"><CHAR>"
                    + line.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "</CHAR></TEXT></P>");
            }
            return tag.ToString();
        }

        // 반별 주 번호: 수업일이 있는 주만 1부터 두 학기에 걸쳐 번호를 매기고, 없는 주는 ""
        public List<string>[] conv_bangsisu()
        {
            // Index 0 holds the ypone weeks and index 1 the yptwo weeks, one entry per row.
            List<string>[] weekno = { new List<string>(), new List<string>() };
            string[] tables = { "ypone", "yptwo" };
            OleDbConnection conn = new OleDbConnection(ConStr2);
            conn.Open();
            OleDbConnection conn2 = new OleDbConnection(ConStr);
            conn2.Open();
            // Declared outside the term loop so numbering carries on into the second term instead
            // of restarting.
            int bangno = 0;
            for (int t = 0; t < tables.Length; t++)
            {
                OleDbDataReader reader = new OleDbCommand("Select pw From " + tables[t] + " order by pw", conn).ExecuteReader();
                while (reader.Read())
                {
                    // A week counts when it has at least one first-period row whose ailsu is one
                    // of the listed codes.
                    OleDbCommand comm = new OleDbCommand("Select count(ano) From year_table Where aweekt = ?"
                        + " and achasi = '1' and ailsu in ('1', '4', '5', '6', '71')", conn2);
                    comm.Parameters.AddWithValue("?", reader[0].ToString());
                    // The (int) unboxing needs the count to arrive as Int32.
                    if ((int)comm.ExecuteScalar() > 0)
                    {
                        bangno++;
                        weekno[t].Add(bangno.ToString());
                    }
                    else { weekno[t].Add(""); }
                }
                // Each term's reader is closed before the next term's query runs on the same
                // connection.
                reader.Close();
            }
            conn.Close();
            conn2.Close();
            return weekno;
        }
    }
}
