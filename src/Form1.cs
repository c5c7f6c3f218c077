/*
 * Builds the yearly timetable document for one grade from two Jet databases, writes it to
 * .\hwp\연간시간표.hwp and opens it. The button handler and the one-argument constructor both call
 * save_year_table_hml2_f. That method reads the semester week lists and events from sm_md.mdb,
 * chooses a grid layout from the periods and Saturday lessons found in year_table, and sizes each
 * week row from its event text. It then fills template text from gsf.get_fromfile by replacing レ
 * placeholders, first for the first semester into add_str and then for the second into strA2, with
 * per-subject lesson totals after each. conv_changche can fold several subjects into one before
 * they are printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;

using System.Data.OleDb;

using inicls;

using dravalio.schoolmaster.g_siilsu_get;

namespace dravalio.schoolmaster.hf_save_yeartable
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds year_table.mdb, opened later as conn2 for the lesson rows of year_table and the
        /// st2 value of time_table, which fill the grid and the subject totals.
        /// </summary>
        string ConStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
        /// <summary>
        /// Holds sm_md.mdb, opened as conn for the semester week lists (ypone, yptwo), the basesmmd
        /// boundary and the huhangsa events; conn is closed once all event text has been read.
        /// </summary>
        string ConStr2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sm_md.mdb";

        /// <summary>
        /// Designer constructor: builds button1 and textBox1 so a grade can be typed and printed by
        /// hand.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs the whole generation at once for the given grade without calling
        /// InitializeComponent, so this instance has no controls.
        /// </summary>
        public Form1(String ayear)
        {
            save_year_table_hml2_f(ayear);
        }
        //#################################
        // 출력 버튼
        //#################################
        private void button1_Click(object sender, EventArgs e)
        {
            // The wait cursor is set before the long run. textBox1.Text must parse as an integer,
            // or int.Parse in the generator throws.
            Cursor.Current = Cursors.WaitCursor;
            save_year_table_hml2_f(textBox1.Text);
        }
        //################################################################
        //연간시간표  : 연간시간표 출력  <==== HTML =================(201,1000)
        private void save_year_table_hml2_f(String yyear)
        {
            // 개체 생성
            g_siilsu_get.Form1 gsf = new g_siilsu_get.Form1(1);

            // When printhml.ini [set] chang is "1", every printed subject goes through
            // conv_changche before gsf.conv_subj.
            string changche = IniControl.getIni(".\\printhml.ini", "set", "chang");

            // With sett.ini [set] bangno = "1", week labels come from gsf.conv_bangsisu(): index 0
            // serves the first semester and index 1 the second, each indexed by week position.
            // Otherwise weekreturn stays null and is never read, because every use is guarded by
            // weeknotmine.
            List<string>[] weekreturn;
            bool weeknotmine = false;
            if (IniControl.getIni(".\\sett.ini", "set", "bangno") == "1")
            {
                weeknotmine = true;
                weekreturn = gsf.conv_bangsisu();
            }
            else { weekreturn = null; }//반별로 출력시 변경

            // The first-semester lists run in parallel, one entry per ypone row in pw order. h1up
            // holds the week key used in every year_table and huhangsa query, h1downgubun holds
            // the pd text for レ기간, and h1heukeup holds the lesson count for レ학.
            List<string> h1up = new List<string>(30);// 상반기 기준주
            List<string> h1downgubun = new List<string>(30); // "월화수목금토" : 전반기 일반주 기간
            List<string> h1heukeup = new List<string>(30);

            // The second-semester lists follow yptwo in the same way. h2up keeps the raw pw for
            // queries, h2downgubun the renumbered week, h2heukegubun the pd text, and h2down
            // whichever week label is printed.
            List<string> h2up = new List<string>(30); // 하반기 기준주
            List<string> h2down = new List<string>(30);
            List<string> h2downgubun = new List<string>(30);
            List<string> h2heukeup = new List<string>(30);
            List<string> h2heukegubun = new List<string>(30); // 후반기 기간


            // Each entry is one week's joined event text. It is printed through gsf.get_tag2
            // unless weekdays run to 8 periods.
            List<string> h1b = new List<string>(30);
            List<string> h2b = new List<string>(30);

            // h1resize and h2resize keep the line count of each week's event text. resh1line and
            // resh2line keep the row height derived from it, which the levelling step below then
            // grows to fill the page.
            List<int> h1resize = new List<int>(30);
            List<int> h2resize = new List<int>(30);
            List<int> resh1line = new List<int>(30);
            List<int> resh2line = new List<int>(30);

            int resh1sum = 0;
            int resh2sum = 0;

            // Selects the huhangsa column that flags events for this grade; for example "03" gives
            // "y3". A non-numeric grade throws here, before any database is opened.
            string dbyear = "y" + int.Parse(yyear);
            String toyoil = "";
            // Unless sett.ini toyoil is "1", events with huha '7' are filtered out of both event
            // queries.
            if (IniControl.getIni(".\\sett.ini", "set", "toyoil") != "1")
            { toyoil = " and huha <> '7'"; }

            // When sett.ini st2week is "1", second-semester weeks are printed counting from 1
            // instead of by their stored pw.
            bool st2week = true;
            if (IniControl.getIni(".\\sett.ini", "set", "st2week") != "1")
            { st2week = false; }

            // conn stays open through both event loops and is closed only after every value needed
            // from sm_md.mdb has been gathered.
            OleDbConnection conn = new OleDbConnection(ConStr2);
            conn.Open();
            //#### DB 관련 ######################################################################
            string query = "Select pw, pd From ypone order by pw"; //전반기 
            // Both columns are read as text, and the pw order of the rows sets the order of every
            // first-semester list.
            OleDbCommand comm = new OleDbCommand(query, conn);
            OleDbDataReader reader = comm.ExecuteReader();
            while (reader.Read())
            {
                h1up.Add(reader[0].ToString());
                h1downgubun.Add(reader[1].ToString());
            }
            reader.Close();
            //################################################################################
            query = "Select pw, pd From yptwo order by pw"; //후반기
            comm = new OleDbCommand(query, conn);

            // startishu is one less than the first pw, so subtracting it turns that pw into 1. The
            // extra reader runs the same yptwo query only to read its first row.
            int startishu = 0;
            if (st2week)
            {
                OleDbDataReader firstreader = comm.ExecuteReader();
                firstreader.Read();
                startishu = firstreader.GetInt32(0) - 1;
                firstreader.Close();
            }
            
            reader = comm.ExecuteReader();
            while (reader.Read())
            {
                // Example: pw values 20, 21, 22 with startishu 19 give shown weeks 1, 2, 3.
                // Without st2week, startishu stays 0 and the numbers are unchanged.
                int shownweek = reader.GetInt32(0) - startishu;
                h2downgubun.Add(shownweek.ToString());
                h2up.Add(reader[0].ToString());
                h2heukegubun.Add(reader[1].ToString());
            }
            reader.Close();
            // h2down refers to one of the two lists rather than a copy; it is what fills レ주 for
            // the second semester.
            if (st2week)
            {
                h2down = h2downgubun;
            }
            else h2down = h2up;

            // conn2 stays open for all lesson queries. It is closed either at the empty-semester
            // check or after the last totals.
            OleDbConnection conn2 = new OleDbConnection(ConStr);
            conn2.Open();

            // availyoil is the number of weekday periods in the grid (6, 7 or 8) and availsunday
            // the number of Saturday periods (0, 4, 7 or 8). Only lessons with ailsu 1, 4, 5 or 71
            // and a non-empty subject count as used.
            int availyoil = 6;
            int availsunday = 0;

            ////요일 갯수 계산 1 : 토요일 기준
            query = "Select count(ano) From year_table " +
                "Where ailsu in ('1', '4', '5', '71') and achasi = '8' and aday <> '토'"
                + " and asubj <> '' and asubj is not null";
            comm = new OleDbCommand(query, conn2);
            int intemp = (int)comm.ExecuteScalar();
            // Any weekday lesson at period 8 forces an 8-period weekday; the period-7 check runs
            // only when this one finds nothing.
            if (intemp > 0)
            { availyoil = 8; }
            if (availyoil == 6)
            {
                query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5', '71') and achasi = '7' and aday <> '토'"
                    + " and asubj <> '' and asubj is not null";
                comm = new OleDbCommand(query, conn2);
                intemp = (int)comm.ExecuteScalar();
                if (intemp > 0)
                { availyoil = 7; }
            }
            // A period-8 Saturday lesson forces the 8-8 layout outright, overriding the weekday
            // result.
            query = "Select count(ano) From year_table " +
                "Where ailsu in ('1', '4', '5', '71') and achasi in ('8') and aday = '토'"
                + " and asubj <> '' and asubj is not null";
            comm = new OleDbCommand(query, conn2);
            intemp = (int)comm.ExecuteScalar();
            if (intemp > 0)
            {
                availsunday = 8;
                availyoil = 8;
            }
            //요일 갯수 계산 2 : 토요일 기준 없음
            if (availsunday == 0)
            {
                // Without a period-8 Saturday lesson, Saturday lessons at periods 5–7 give a
                // 7-period Saturday, or 8 if weekdays already have 8. Failing that, any lesson at
                // periods 1–4 gives a 4-period Saturday, or the 7-7 grid if weekdays have 7, as
                // there is no 7-4 layout. With none, availsunday stays 0 and Saturday stays out of
                // the grid.
                query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5', '71') and achasi in ('5', '6', '7') and aday = '토'"
                    + " and asubj <> '' and asubj is not null";
                comm = new OleDbCommand(query, conn2);
                intemp = (int)comm.ExecuteScalar();
                if (intemp > 0)
                {
                    availsunday = 7;
                    if (availyoil==8) { availsunday = 8; }
                }
                else
                {
                    query = "Select count(ano) From year_table " +
                        "Where ailsu in ('1', '4', '5', '71') and achasi in ('1', '2', '3', '4') and aday = '토'"
                        + " and asubj <> '' and asubj is not null";
                    comm = new OleDbCommand(query, conn2);
                    intemp = (int)comm.ExecuteScalar();
                    if (intemp > 0)
                    {
                        availsunday = 4;
                        if (availyoil == 7) { availsunday = 7; }
                    }
                }
            }
            // filepath picks the template set for the chosen layout and is replaced in each branch
            // below. ilsu_loow always keeps the 6_0 set, which supplies the subject-total
            // fragments and the closing 4tail for every layout.
            String filepath = ".\\prt_db\\year_table\\yt_pfdb_6_0_";
            String ilsu_loow = ".\\prt_db\\year_table\\yt_pfdb_6_0_";
            ////////////////////////////
            string subj2beron = "11";
            // subj2beron is passed to gsf.get_tag2 for the event cell, and total_num replaces
            // ColSpan="34" in the total fragments. Both start at the 6-0 values, and each branch
            // below sets its own pair.
            string total_num = "34";
            // Lessons are kept only when achasi is below this character, compared as text: "7"
            // keeps periods 1–6, "8" keeps up to 7 and "9" keeps up to 8.
            string char_temoksu = "7";
            // This day is excluded from the lesson and count queries. It stays 토 while Saturday
            // has no grid columns. Layouts with Saturday set it to 막, which matches no Saturday
            // row, so those rows are kept.
            string cutday_siheom = "토";
            ////////////////////////////

            //월화수목금 요일 배열
            string[] ailsu_temok =
            {   "월1", "월2", "월3", "월4", "월5", "월6"
             ,  "화1", "화2", "화3", "화4", "화5", "화6"
             ,  "수1", "수2", "수3", "수4", "수5", "수6"
             ,  "목1", "목2", "목3", "목4", "목5", "목6"
             ,  "금1", "금2", "금3", "금4", "금5", "금6"};
            // Each day prefix is combined with 보1–보3 to name three style placeholders per day
            // column. ailsu_yoil gives the matching aday value at the same index.
            string[] ailsu_seoung =
            {   "レ월", "レ화", "レ수", "レ목", "レ금"};
            string[] ailsu_yoil =
            {   "월", "화", "수", "목", "금"};

            // The branches pick grid slots, day arrays and template files for each reachable pair,
            // and 6-0 keeps the defaults above. The Saturday fallback already turns 7-4 into 7-7
            // and 8-7 into 8-8, so those pairs have no branch of their own.
            if (availyoil == 6 && availsunday == 4)
            {// 6-4
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6"
                , "화1", "화2", "화3", "화4", "화5", "화6"
                , "수1", "수2", "수3", "수4", "수5", "수6"
                , "목1", "목2", "목3", "목4", "목5", "목6"
                , "금1", "금2", "금3", "금4", "금5", "금6"
                , "토1", "토2", "토3", "토4"};
                ailsu_seoung = new string[]{
                "レ월", "レ화", "レ수", "レ목", "レ금", "レ토"};
                ailsu_yoil = new string[]{"월", "화", "수", "목", "금", "토"};
                cutday_siheom = "막";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_6_4_";
                subj2beron = "12"; total_num = "38";
            }
            else if (availyoil == 7 && availsunday == 0)
            {//7-0
                // 7-0 widens only the slot list. The day arrays and cutday_siheom keep their
                // weekday-only defaults, so Saturday rows stay excluded.
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6", "월7"
                , "화1", "화2", "화3", "화4", "화5", "화6", "화7"
                , "수1", "수2", "수3", "수4", "수5", "수6", "수7"
                , "목1", "목2", "목3", "목4", "목5", "목6", "목7"
                , "금1", "금2", "금3", "금4", "금5", "금6", "금7"};
                char_temoksu = "8";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_7_0_";
                subj2beron = "12"; total_num = "39";
            }
            else if (availsunday == 7)
            {//7-7
                // This branch is reached whenever availsunday is 7, which can also happen with a
                // 6-period weekday. availyoil is then raised to 7, so later checks treat the grid
                // as 7 periods.
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6", "월7"
                , "화1", "화2", "화3", "화4", "화5", "화6", "화7"
                , "수1", "수2", "수3", "수4", "수5", "수6", "수7"
                , "목1", "목2", "목3", "목4", "목5", "목6", "목7"
                , "금1", "금2", "금3", "금4", "금5", "금6", "금7"
                , "토1" ,"토2" ,"토3" ,"토4" ,"토5" ,"토6" ,"토7"};
                ailsu_seoung = new string[]{
                "レ월", "レ화", "レ수", "レ목", "レ금", "レ토"};
                ailsu_yoil = new string[]{"월", "화", "수", "목", "금", "토"};
                cutday_siheom = "막";
                char_temoksu = "8";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_7_7_";
                subj2beron = "12"; total_num = "46";
                availyoil = 7;
            }
            else if (availyoil == 8 && availsunday == 0)
            {//8-0
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6", "월7", "월8"
                , "화1", "화2", "화3", "화4", "화5", "화6", "화7", "화8"
                , "수1", "수2", "수3", "수4", "수5", "수6", "수7", "수8"
                , "목1", "목2", "목3", "목4", "목5", "목6", "목7", "목8"
                , "금1", "금2", "금3", "금4", "금5", "금6", "금7", "금8"};
                ailsu_seoung = new string[]{
                "レ월", "レ화", "レ수", "レ목", "レ금"};
                ailsu_yoil = new string[]{"월", "화", "수", "목", "금"};
                char_temoksu = "9";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_8_0_";
                subj2beron = "12"; total_num = "44";
            }
            else if (availyoil == 8 && availsunday == 4)
            {//8-4
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6", "월7", "월8"
                , "화1", "화2", "화3", "화4", "화5", "화6", "화7", "화8"
                , "수1", "수2", "수3", "수4", "수5", "수6", "수7", "수8"
                , "목1", "목2", "목3", "목4", "목5", "목6", "목7", "목8"
                , "금1", "금2", "금3", "금4", "금5", "금6", "금7", "금8"
                , "토1" ,"토2" ,"토3" ,"토4"};
                ailsu_seoung = new string[]{
                "レ월", "レ화", "レ수", "レ목", "レ금", "レ토"};
                ailsu_yoil = new string[]{"월", "화", "수", "목", "금", "토"};
                cutday_siheom = "막";
                char_temoksu = "9";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_8_4_";
                subj2beron = "12"; total_num = "48";
            }
            else if (availyoil == 8 && availsunday == 8)
            {//8-8
                ailsu_temok = new string[]{
                "월1", "월2", "월3", "월4", "월5", "월6", "월7", "월8"
                , "화1", "화2", "화3", "화4", "화5", "화6", "화7", "화8"
                , "수1", "수2", "수3", "수4", "수5", "수6", "수7", "수8"
                , "목1", "목2", "목3", "목4", "목5", "목6", "목7", "목8"
                , "금1", "금2", "금3", "금4", "금5", "금6", "금7", "금8"
                , "토1" ,"토2" ,"토3" ,"토4" ,"토5" ,"토6" ,"토7" ,"토8"};
                ailsu_seoung = new string[]{
                "レ월", "レ화", "レ수", "レ목", "レ금", "レ토"};
                ailsu_yoil = new string[]{"월", "화", "수", "목", "금", "토"};
                cutday_siheom = "막";
                char_temoksu = "9";
                filepath = ".\\prt_db\\year_table\\yt_pfdb_8_8_";
                subj2beron = "12"; total_num = "52";
            }

            //now print
            //basesmmd 에서 방학시작 날짜 추출
            query = "Select baseno From basesmmd where abase = '4'";
            // The abase '4' row of basesmmd gives the huno at which the second semester starts.
            // int.Parse normalises it to plain digits for the huno comparisons in both event
            // loops; one row is expected.
            comm = new OleDbCommand(query, conn);
            reader = comm.ExecuteReader();
            reader.Read();
            string StartDay = int.Parse(reader[0].ToString()).ToString();
            reader.Close();


            //time_table 에서 2학년 출력시작 번호 추출
            query = "Select st2 From time_table Where u1 = '2'";
            // The time_table row with u1 = '2' holds st2, the first year_table ano of the second
            // semester. In every lesson query, ano below it belongs to the first semester and ano
            // at or above it to the second.
            comm = new OleDbCommand(query, conn2);
            reader = comm.ExecuteReader();
            reader.Read();
            string st2yearnum = int.Parse(reader[0].ToString()).ToString();
            reader.Close();

            //DB 끝
            Font boxfont = new Font("굴림", 7);
            // Each pass handles one first-semester week and appends its lesson count, joined event
            // text and row height, so index tek lines up with h1up.
            for (int tek = 0; tek < h1up.Count; tek++)
            {
                // Counts this week's period-1 first-semester lesson rows, skipping the excluded
                // day; ailsu 6 is counted here as well. The count fills レ학.
                query = "Select count(ano) From year_table " +
                    "Where ano < " + st2yearnum + " and ailsu in ('1', '4', '5', '6', '71') and aweekt = ?" +
                    " and achasi = '1' and aday <> '" + cutday_siheom + "'";
                comm = new OleDbCommand(query, conn2);
                comm.Parameters.AddWithValue("?", h1up[tek]);
                int curcount = (int)comm.ExecuteScalar();
                h1heukeup.Add(curcount.ToString());

                String ilsi_text = "";
                String ilsi_start = "レ";
                String ilsi_end = "";
                String ilsi_lines = "";

                // The events of one week are joined into lines. Consecutive rows with the same
                // nayoung form one group, written as start(day)-end(day) followed by the text. A
                // different nayoung flushes the group with a trailing \r\n. A row with an empty
                // shmd flushes it too and returns to the レ state, so the next row opens a fresh
                // group. Example: 3.2(월) and 3.4(수) with text A, then 3.5(목) with B, give
                // "3.2(월)-4(수) A" and "3.5(목) B" on two lines.
                query = "Select shmd, yuil, nayoung From huhangsa" +
                    " where huno < " + StartDay + " and huweek = ? and " + dbyear + " = '1'"+toyoil
                    + " order by huno";
                comm = new OleDbCommand(query, conn);
                comm.Parameters.AddWithValue("?", h1up[tek]);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    if (reader[0].ToString() == "" || reader[0].ToString()==null)
                    {//휴일
                        if (ilsi_start != "レ") { ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text + "\r\n"; }
                        ilsi_start = "レ"; ilsi_end = ""; ilsi_text = "レ";
                    }
                    else
                    {//일시만 있는 경우
                        if (ilsi_start == "レ")
                        {

                            ilsi_start = reader[0].ToString() + "(" + reader[1].ToString() + ")";
                            ilsi_end = "";
                            ilsi_text = reader[2].ToString();
                        }
                        else
                        {
                            if (ilsi_text != reader[2].ToString())
                            {//전자일시와 다르면
                                ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text + "\r\n";
                                ilsi_start = reader[0].ToString() + "(" + reader[1].ToString() + ")";
                                ilsi_end = "";
                                ilsi_text = reader[2].ToString();
                            }
                            else
                            {
                                ilsi_end = "-" + reader[0].ToString().Split('.')[1] + "(" + reader[1].ToString() + ")";
                            }
                        }
                    }
                }
                reader.Close();
                // This flushes the group still open after the last row. A week with no events
                // keeps ilsi_lines empty.
                if (ilsi_start != "レ")
                {
                    ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text;
                }
                String last_ilsi = ilsi_lines.TrimEnd();
                h1b.Add(last_ilsi);
                
                // gsf.get_boxlines measures the text against a width of 130 with the 7-point 굴림
                // font. The returned line count sets the base height: one line gives 800 and n
                // lines give n×700+300, so 3 lines give 2400.
                int ilsilines = gsf.get_boxlines(last_ilsi, 130, boxfont);
                h1resize.Add(ilsilines);
                
                if (ilsilines == 1) { resh1line.Add(800); resh1sum += 800; }
                else { resh1line.Add((ilsilines * 700) + 300); resh1sum += (ilsilines * 700) + 300; }
            }
            // Mirrors the first-semester loop for the yptwo weeks: lessons with ano at or above
            // st2yearnum and events with huno at or above StartDay, still keyed by the raw pw in
            // h2up.
            for (int tek2 = 0; tek2 < h2up.Count; tek2++)
            {
                query = "Select count(ano) From year_table " +
                    "Where ano >= " + st2yearnum + " and ailsu in ('1', '4', '5', '6', '71') and aweekt = ?" +
                    " and achasi = '1' and aday <> '" + cutday_siheom + "'";
                comm = new OleDbCommand(query, conn2);
                comm.Parameters.AddWithValue("?", h2up[tek2]);
                int curcount = (int)comm.ExecuteScalar();
                h2heukeup.Add(curcount.ToString());

                String ilsi_text = "";
                String ilsi_start = "レ";
                String ilsi_end = "";
                String ilsi_lines = "";

                query = "Select shmd, yuil, nayoung From huhangsa" +
                    " where huno >= " + StartDay + " and huweek = ? and " + dbyear + " = '1'" + toyoil + " order by huno";
                comm = new OleDbCommand(query, conn);
                comm.Parameters.AddWithValue("?", h2up[tek2]);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    if (reader[0].ToString() == "" || reader[0].ToString() == null)
                    {//휴일
                        if (ilsi_start != "レ") { ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text + "\r\n"; }
                        ilsi_start = "レ"; ilsi_end = ""; ilsi_text = "レ";
                    }
                    else
                    {//일시만 있는 경우
                        if (ilsi_start == "レ")
                        {

                            ilsi_start = reader[0].ToString() + "(" + reader[1].ToString() + ")";
                            ilsi_end = "";
                            ilsi_text = reader[2].ToString();
                        }
                        else
                        {
                            if (ilsi_text != reader[2].ToString())
                            {//전자일시와 다르면
                                ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text + "\r\n";
                                ilsi_start = reader[0].ToString() + "(" + reader[1].ToString() + ")";
                                ilsi_end = "";
                                ilsi_text = reader[2].ToString();
                            }
                            else
                            {
                                ilsi_end = "-" + reader[0].ToString().Split('.')[1] + "(" + reader[1].ToString() + ")";
                            }
                        }
                    }
                }
                reader.Close();
                if (ilsi_start != "レ")
                {
                    ilsi_lines = ilsi_lines + ilsi_start + ilsi_end + " " + ilsi_text;
                }
                String last_ilsi = ilsi_lines.TrimEnd();
                h2b.Add(last_ilsi);
                
                int ilsilines = gsf.get_boxlines(last_ilsi, 130, boxfont);
                h2resize.Add(ilsilines);
                
                if (ilsilines == 1) { resh2line.Add(800); resh2sum += 800; }
                else { resh2line.Add((ilsilines * 700) + 300); resh2sum += (ilsilines * 700) + 300; }
            }
            // Every sm_md.mdb read is finished here, so the font and conn are released; all later
            // queries go through conn2.
            boxfont.Dispose();
            conn.Close();
            // emptyline1 and emptyline2 are the height left after the base rows are subtracted
            // from each semester's fixed total. They can go negative when the event text is long.
            int emptyline1 = 59297 - resh1sum;
            int emptyline2 = 57930 - resh2sum;

            //해상도 늘리기
            List<int> levels = new List<int>();
            // levels collects the distinct first-semester row heights, sorted ascending.
            for (int r = 0; r < resh1line.Count; r++)
            {
                if (!levels.Contains(resh1line[r]))
                {
                    levels.Add(resh1line[r]);
                }
            }
            levels.Sort();
            bool normal = true;
            // Levelling raises the shortest rows step by step. Rows at levels[rx] grow to
            // levels[rx+1] when the whole step fits, and once grown they are counted again at the
            // next level. Example: with heights 800, 800, 1500 and 2000 left, the step 700×2 =
            // 1400 fits, all rows become 1500, and 600 remains for the final spread.
            for (int rx = 0; rx < levels.Count - 1; rx++)
            {
                int resize = levels[rx + 1] - levels[rx];
                int count = 0;
                for (int r2 = 0; r2 < resh1line.Count; r2++)
                {
                    if (resh1line[r2] == levels[rx])
                    { count++; } // 변경할 행의 수 파악
                }
                // The whole step fits, so every row at this level is raised and the leftover
                // shrinks by each raise.
                if (((count*resize)<=emptyline1))
                {//감소해야할 줄 바꾸려는 줄 수 보다 적거나 같으면  변경하기
                    for (int r3 = 0; r3 < resh1line.Count; r3++)
                    {
                        if (resh1line[r3] == levels[rx])
                        {
                            if ((emptyline1 - resize)>-1) //남은 공간이 -1보다 크냐
                            {
                                resh1line[r3] += resize;
                                emptyline1 -= resize;
                            }
                            else
                            { normal = false; break; }
                        }
                    }// 빈공간 발행문제
                }
                else
                {// 줄 바꾸려는 줄 보다 적으면 부분 변경하기
                    // When the step does not fit, the rows at this level share what is left by
                    // integer division; for example, 1000 over 3 rows adds 333 to each. The
                    // remainder is dropped, emptyline1 is zeroed and levelling stops. A negative
                    // leftover also lands here and shrinks those rows by their share.
                    int perline = emptyline1 / count;
                    for (int r3 = 0; r3 < resh1line.Count; r3++)
                    {
                        if (resh1line[r3] == levels[rx])
                        {
                            resh1line[r3] += perline;
                            
                        }
                    }// 빈공간 발행문제
                    emptyline1 = 0;
                    normal = false;
                }


                if (!normal) { break; }
            }

            levels.Clear();
            // Applies the same levelling to the second-semester heights, reusing levels.
            for (int r = 0; r < resh2line.Count; r++)
            {
                if (!levels.Contains(resh2line[r]))
                {
                    levels.Add(resh2line[r]);
                }
            }
            levels.Sort();
            normal = true;
            for (int rx = 0; rx < levels.Count - 1; rx++)
            {
                int resize = levels[rx + 1] - levels[rx];
                int count = 0;
                for (int r2 = 0; r2 < resh2line.Count; r2++)
                {
                    if (resh2line[r2] == levels[rx])
                    { count++; } // 변경할 행의 수 파악
                }
                if (((count*resize) <= emptyline2))
                {//감소해야할 줄 바꾸려는 줄 수 보다 적거나 같으면  변경하기
                    for (int r3 = 0; r3 < resh2line.Count; r3++)
                    {
                        if (resh2line[r3] == levels[rx])
                        {
                            if ((emptyline2 - resize)>-1) //남은 공간이 -1보다 크냐
                            {
                                resh2line[r3] += resize;
                                emptyline2 -= resize;
                            }
                            else
                            { normal = false; break; }
                        }
                    }// 빈공간 발행문제
                }
                else
                {// 줄 바꾸려는 줄 보다 적으면 부분 변경하기
                    int perline = emptyline2 / count;
                    for (int r3 = 0; r3 < resh2line.Count; r3++)
                    {
                        if (resh2line[r3] == levels[rx])
                        {
                            resh2line[r3] += perline;
                            
                        }
                    }// 빈공간 발행문제
                    emptyline2 = 0;
                    normal = false;
                }


                if (!normal) { break; }
            }
            // 남은 여백 채우기
            if (emptyline1 > 100 && resh1line.Count > 0) 
            {//남은 량이 너무 작으면 패스
                // Any leftover above 100 is spread evenly over all rows; in the example above, 600
                // over 3 rows adds 200 and gives 1700 each. A zeroed or small leftover leaves the
                // heights as they are.
                int tokgi = emptyline1 / resh1line.Count;
                for (int r3 = 0; r3 < resh1line.Count; r3++)
                {
                    resh1line[r3] += tokgi;
                }
            }
            if (emptyline2 > 100 && resh2line.Count > 0)
            {//남은 량이 너무 작으면 패스
                int tokgi = emptyline2 / resh2line.Count;
                for (int r3 = 0; r3 < resh2line.Count; r3++)
                {
                    resh2line[r3] += tokgi;
                }
            }
            // Both semesters need at least one week, because the first-week rows below read index
            // 0 of every list. The check shows a message and returns after closing conn2.
            if (h1heukeup.Count < 1)
            {
                conn2.Close();
                MessageBox.Show("1학기에 해당되는 주가 편성되지 않았습니다. 학사일정을 올바르게 설정해주세요.");
                return;
            }
            else if (h2heukeup.Count < 1)
            {
                conn2.Close();
                MessageBox.Show("2학기에 해당되는 주가 편성되지 않았습니다. 학사일정을 올바르게 설정해주세요.");
                return;
            }
            // month_date (2row1) is the template for each semester's first week row and row
            // (2row2) the template for every later week; both come from the layout's filepath.
            String month_date = gsf.get_fromfile(filepath + "2row1");
            String row = gsf.get_fromfile(filepath + "2row2");

            StringBuilder add_str = new StringBuilder(1000000);
            List<string> ilsu_list = new List<string>();
            // add_str collects the first-semester document, starting from the 1pre header.
            // StringBuilder.Replace acts on all the text appended so far, so the tail values are
            // filled in only after every week row has been added.
            add_str.Append(gsf.get_fromfile(filepath + "1pre"));

            // usd.ini login user must hold at least two parts separated by '_'; the first two form
            // the school line of the header.
            string[] school_name = IniControl.getIni(".\\usd.ini", "login", "user").Split('_');
            string teacher_name = IniControl.getIni(".\\usd.ini", "login", "aname");

            add_str.Replace("レ학교명", school_name[0]+" "+school_name[1]+" 담임 "+teacher_name+" (인)");
            add_str.Replace("レ날짜", IniControl.getIni(".\\inis.ini", "ayear", "ayear") + "학년도 1학기");
            add_str.Replace("レ연간시간표", "연간시간표");

            // gfont is split on 'ロ' and needs at least seven parts. Parts 4, 0, 3, 1 and 2 fill
            // レ폰트1–5 in that order, and parts 5 and 6 fill the first two background colours.
            string[] gang_font = IniControl.getIni(".\\printhml.ini", "gyangsic", "gfont").Split('ロ');

            add_str.Replace("レ폰트1", gang_font[4]);
            add_str.Replace("レ폰트2", gang_font[0]);
            add_str.Replace("レ폰트3", gang_font[3]);
            add_str.Replace("レ폰트4", gang_font[1]);
            add_str.Replace("レ폰트5", gang_font[2]);
            add_str.Replace("レ배경색1", gang_font[5]);
            add_str.Replace("レ배경색2", gang_font[6]);
            add_str.Replace("レ배경색3", "16777215");

            // mf_temo holds one week row at a time: it is filled by placeholder replacement,
            // appended, and cleared before the next row.
            StringBuilder mf_temo = new StringBuilder(10000);
            mf_temo.Append(month_date);
            // emptyday is the next grid slot to fill. emptycount remembers the slot where the
            // first week's lessons begin, so the slots before it can be shaded.
            int emptyday = 0;
            int emptycount = 0;

            //아무런 일정이 없는 주일수 있으니 키 날짜 검색후에 사용하자
            query = "Select aday From year_table Where aweekt = ? order by ano";
            // This query reads all of the first week's lessons in ano order. If the earliest one
            // falls on Saturday, gsf.set_firstday positions emptyday for a Saturday start before
            // any lesson is placed.
            comm = new OleDbCommand(query, conn2);
            comm.Parameters.AddWithValue("?", h1up[0]);
            reader = comm.ExecuteReader();
            if (reader.Read() && reader[0].ToString() == "토")
            {
                gsf.set_firstday("토", ref emptyday, availyoil);
                emptycount = emptyday;
            }
            reader.Close();
            query = "Select asubj, ailsu, aday From year_table Where aweekt = ?"
            + "  and aday <> '" + cutday_siheom + "' and achasi < '" + char_temoksu + "' and ano < " + st2yearnum + " order by ano";
            // Reads the first week's lessons in ano order, limited to the first semester, the
            // period bound and the excluded day. The nth row fills the nth slot placeholder of
            // ailsu_temok counting from emptyday, so rows must arrive in the same day-then-period
            // order as the slot list.
            comm = new OleDbCommand(query, conn2);
            comm.Parameters.AddWithValue("?", h1up[0]);
            reader = comm.ExecuteReader();
            while (reader.Read())
            {
                // If the Saturday check left emptyday at 0, the first lesson's day sets the
                // starting slot. emptyday is incremented right after, so this runs only for the
                // first row.
                if (emptyday == 0)
                {
                    gsf.set_firstday(reader[2].ToString(), ref emptyday, availyoil);
                    emptycount = emptyday;
                }
                String ilsu_check = reader[1].ToString();
                // Rows with ailsu 9 or 19 take a slot but print blank.
                if (ilsu_check != "9" && ilsu_check != "19")
                {
                    if (changche == "1")
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(conv_changche(reader[1].ToString(), reader[0].ToString())));
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(reader[0].ToString()));
                    }
                }
                else
                {
                    mf_temo.Replace(ailsu_temok[emptyday], "");
                }
                emptyday++;

                // Each day with a lesson whose ailsu is outside 1, 4, 5 and 11 is listed once;
                // those days get the alternate style codes below.
                if (!(ilsu_check == "1" || ilsu_check == "4" ||
                    ilsu_check == "5" || ilsu_check == "11") && !ilsu_list.Contains(reader[2].ToString()))
                {
                    ilsu_list.Add(reader[2].ToString());
                }
                // Stops once every slot is used, so extra rows never index past the end of
                // ailsu_temok.
                if (emptyday == ailsu_temok.Length) { break; }
            }//표지
            reader.Close();
            // Slots 0 to emptycount−1, which lie before the starting slot, are shaded with ▒.
            for (int dx = 0; dx < emptycount; dx++)
            {
                mf_temo.Replace(ailsu_temok[dx], "▒");
            }
            // For each day column, the three style placeholders get 27–29 when the day is in
            // ilsu_list and 21–23 otherwise; later week rows use 30–32 and 24–26 instead.
            for (int yil = 0; yil < ailsu_seoung.Length; yil++)
            {//시험 일정
                if (ilsu_list.Contains(ailsu_yoil[yil]))
                {
                    mf_temo.Replace(ailsu_seoung[yil]+"보1", "27");
                    mf_temo.Replace(ailsu_seoung[yil]+"보2", "28");
                    mf_temo.Replace(ailsu_seoung[yil] + "보3", "29");
                }
                else
                {
                    mf_temo.Replace(ailsu_seoung[yil] + "보1", "21");
                    mf_temo.Replace(ailsu_seoung[yil] + "보2", "22");
                    mf_temo.Replace(ailsu_seoung[yil] + "보3", "23");
                }
            }

            // The first week row always gets 4 for レ로에; later rows continue from 5 through
            // logcount.
            mf_temo.Replace("レ높", resh1line[0].ToString());
            mf_temo.Replace("レ로에", "4");
            if (!weeknotmine)
            {
                mf_temo.Replace("レ주", h1up[0]);
            }
            else
            {
                mf_temo.Replace("レ주", weekreturn[0][0]);
            }

            mf_temo.Replace("レ기간", h1downgubun[0]);
            mf_temo.Replace("レ학", h1heukeup[0]);
            // With an 8-period weekday the event text is left out and get_tag2 receives an empty
            // string.
            if (availyoil != 8)
            { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, h1b[0])); }
            else
            { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, "")); }
            add_str.Append(mf_temo);
            //표지 끝
            int logcount = 4;
            //루프 시작: 루프---
            for (int week = 1; week < h1resize.Count; week++)
            {
                // logcount numbers the week rows: 5 for the second week, 6 for the third, and so
                // on.
                logcount += 1;
                mf_temo.Remove(0, mf_temo.Length);
                mf_temo.Append(row);
                ilsu_list.Clear();
                query = "Select asubj, ailsu, aday From year_table Where aweekt = ?"
                    + " and achasi < '" + char_temoksu + "' and aday <> '" + cutday_siheom + "' and ano < " + st2yearnum + " order by ano";
                comm = new OleDbCommand(query, conn2);
                comm.Parameters.AddWithValue("?", h1up[week]);
                reader = comm.ExecuteReader();
                // Later weeks start at slot 0 with no set_firstday call, so they are filled from
                // the first column.
                emptyday = 0;
                while (reader.Read())
                {
                    String ilsu_check = reader[1].ToString();
                    if (ilsu_check != "9" && ilsu_check != "19")
                    {
                        if (changche == "1")
                        {
                            mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(conv_changche(reader[1].ToString(), reader[0].ToString())));
                        }
                        else
                        {
                            mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(reader[0].ToString()));
                        }
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], "");
                    }
                    emptyday++;

                    if (!(ilsu_check == "1" || ilsu_check == "4" ||
                        ilsu_check == "5" || ilsu_check == "11")  && !ilsu_list.Contains(reader[2].ToString()))
                    {
                        ilsu_list.Add(reader[2].ToString());
                    }
                    if (emptyday == ailsu_temok.Length) { break; }
                }
                reader.Close();
                for (int yil = 0; yil < ailsu_seoung.Length; yil++)
                {
                    if (ilsu_list.Contains(ailsu_yoil[yil]))
                    {
                        mf_temo.Replace(ailsu_seoung[yil] + "보1", "30");
                        mf_temo.Replace(ailsu_seoung[yil] + "보2", "31");
                        mf_temo.Replace(ailsu_seoung[yil] + "보3", "32");
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_seoung[yil] + "보1", "24");
                        mf_temo.Replace(ailsu_seoung[yil] + "보2", "25");
                        mf_temo.Replace(ailsu_seoung[yil] + "보3", "26");
                    }
                }
                //14줄에 걸쳐졌을 경우
                if (week == h1resize.Count - 1)
                {
                    // In the final week, every slot placeholder still unfilled is shaded with ▒.
                    // Replace leaves filled slots alone because their placeholder text is already
                    // gone.
                    for (int dx = 0; dx < ailsu_temok.Length; dx++)
                    {
                        mf_temo.Replace(ailsu_temok[dx], "▒");
                    }
                }
                ///
                mf_temo.Replace("レ높", resh1line[week].ToString());
                mf_temo.Replace("レ로에", logcount.ToString());
                if (!weeknotmine)
                {
                    mf_temo.Replace("レ주", h1up[week]);
                }
                else
                {
                    mf_temo.Replace("レ주", weekreturn[0][week]);
                }
                mf_temo.Replace("レ기간", h1downgubun[week]);
                mf_temo.Replace("レ학", h1heukeup[week]);
                if (availyoil != 8)
                { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, h1b[week])); }
                else
                { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, "")); }
                add_str.Append(mf_temo);  
                
            }//루프  끝
            //꼬리
            logcount += 1;
            // With 10 first-semester weeks, the loop runs for weeks 1–9, logcount reaches 13 and
            // then 14, so レ엔드로 becomes 14 and レ로카운트 becomes 15.
            int tailin_h = logcount + 1;
            add_str.Replace("レ로카운트", tailin_h.ToString());
            add_str.Replace("レ엔드로", logcount.ToString());
            add_str.Replace("レ엔드콜", "0");

            // Placeholder names for up to twelve subjects: tsiid for the name, tgae for the
            // semester count and tsiel for the running total. shere keeps that total per subject,
            // so ih_text may hold at most twelve entries.
            String[] tsiid = new String[]{"レ시a", "レ시b", "レ시c", "レ시d", "レ시e", "レ시f", "レ시g", "レ시h", "レ시i", "レ시j", "レ시k", "レ시l"};
            String[] tgae = new String[]{"レ계a", "レ계b", "レ계c", "レ계d", "レ계e", "レ계f", "レ계g", "レ계h", "レ계i", "レ계j", "レ계k", "レ계l"};
            String[] tsiel = new String[]{"レ실a", "レ실b", "レ실c", "レ실d", "レ실e", "レ실f", "レ실g", "レ실h", "レ실i", "レ실j", "レ실k", "レ실l"};
            int[] shere = new int[12];
            int gae = 0;
            int siel = 0;

            // The orid.ini subjlong value keyed by the grade string gives the comma-separated
            // subject names, matched in order to placeholders a, b, c and onward.
            string ih_cod = IniControl.getIni(".\\orid.ini", "subjlong", yyear);
            string[] ih_text = ih_cod.Split(',');

            //학년별 과목 template 셋팅
            string filetail1 = "3sisu12_1";
            // Grades 1–2 keep the 12 templates, while 3–4 and 5–6 use their own; any other grade
            // string also falls back to the 12 templates.
            string filetail2 = "3sisu12_2";
            if (yyear == "3" || yyear == "4") { filetail1 = "3sisu34_1"; filetail2 = "3sisu34_2"; }
            else if (yyear == "5" || yyear == "6") { filetail1 = "3sisu56_1"; filetail2 = "3sisu56_2"; }

            mf_temo.Remove(0, mf_temo.Length);
            mf_temo.Append(gsf.get_fromfile(ilsu_loow + filetail1));

            //몇과목인지 알려줌
            for (int ibb = 0; ibb < ih_text.Length; ibb++)
            {
                // The first entry counts four subject codes together and the last entry counts
                // six. Each entry between them counts rows whose asubj equals the first character
                // of its name. Only ailsu 1, 4 and 5 are counted.
                if (ibb == 0) //국어
                {
                    query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5') and ano < " + st2yearnum + " and asubj in ('국', '듣', '읽', '쓰')";
                }
                else if (ibb == ih_text.Length-1) //재량
                { 
                    query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5') and ano < " + st2yearnum + " and asubj in ('창', '자', '동', '봉', '진', '안')";
                }
                else
                { 
                    query = "Select count(ano) From year_table " +
                        "Where ailsu in ('1', '4', '5') and ano < " + st2yearnum + " and asubj = ?";
                }
                comm = new OleDbCommand(query, conn2);
                if (ibb != 0 && ibb != ih_text.Length - 1)
                {
                    comm.Parameters.AddWithValue("?", ih_text[ibb][0].ToString());
                }
                mf_temo.Replace(tsiid[ibb], ih_text[ibb]);
                intemp = (int)comm.ExecuteScalar();
                mf_temo.Replace(tgae[ibb], intemp.ToString());
                // gae is the first-semester total for レ총1, and shere[ibb] is the per-subject count
                // carried into the second semester.
                gae += intemp;
                shere[ibb] = intemp;
            }
            mf_temo.Replace("レ총계", "총 계");
            mf_temo.Replace("レ총1", gae.ToString());
            mf_temo.Replace("レ로에", logcount.ToString());
            // The fragment's ColSpan="34" is widened to total_num, the value chosen for the
            // layout.
            mf_temo.Replace("ColSpan=\"34\"", "ColSpan=\"" + total_num + "\"");

            add_str.Append(mf_temo);


            // strA2 collects the second-semester part from the 1pre_2 header and is appended to
            // add_str only at the end. Its own レ로카운트 and レ엔드로 replacements therefore cannot reach
            // the first-semester text.
            StringBuilder strA2 = new StringBuilder(524288);
            ilsu_list.Clear();
            strA2.Append(gsf.get_fromfile(filepath + "1pre_2"));
            strA2.Replace("レ학교명", school_name[0] + " " + school_name[1] + " 담임 " + teacher_name + " (인)");
            strA2.Replace("レ날짜", IniControl.getIni(".\\inis.ini", "ayear", "ayear") + "학년도 2학기");
            strA2.Replace("レ연간시간표", "연간시간표");

            // The second semester repeats the first-week steps with h2up, ano at or above
            // st2yearnum and the same style codes.
            mf_temo.Remove(0, mf_temo.Length);//StringBuilder 를 지움
            mf_temo.Append(month_date);
            emptyday = 0;
            emptycount = 0;
            query = "Select aday From year_table Where aweekt = ? order by ano";
            comm = new OleDbCommand(query, conn2);
            comm.Parameters.AddWithValue("?", h2up[0]);
            reader = comm.ExecuteReader();
            if (reader.Read() && reader[0].ToString() == "토")
            {
                gsf.set_firstday("토", ref emptyday, availyoil);
                emptycount = emptyday;
            }
            reader.Close();
            query = "Select asubj, ailsu, aday From year_table Where aweekt = ?"
                + "  and aday <> '" + cutday_siheom + "' and achasi < '" + char_temoksu + "' and ano >= " + st2yearnum + " order by ano";
            comm = new OleDbCommand(query, conn2);
            comm.Parameters.AddWithValue("?", h2up[0]);
            reader = comm.ExecuteReader();

            //++++++++++++++++++++++++++++++++
            //수업 넣기
            //++++++++++++++++++++++++++++++++
            while (reader.Read())
            {
                if (emptyday == 0)
                {
                    gsf.set_firstday(reader[2].ToString(), ref emptyday, availyoil);
                    emptycount = emptyday;
                }
                String ilsu_check = reader[1].ToString();
                if (ilsu_check != "9" && ilsu_check != "19")
                {
                    if (changche == "1")
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(conv_changche(reader[1].ToString(), reader[0].ToString())));
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(reader[0].ToString()));
                    }
                }
                else
                {
                    mf_temo.Replace(ailsu_temok[emptyday], "");
                }
                emptyday++;

                if (!(ilsu_check == "1" || ilsu_check == "4" ||
                        ilsu_check == "5" || ilsu_check == "11") && !ilsu_list.Contains(reader[2].ToString()))
                {
                    ilsu_list.Add(reader[2].ToString());
                }
                if (emptyday == ailsu_temok.Length) { break; }
            }
            reader.Close();
            for (int dx = 0; dx < emptycount; dx++)
            {
                mf_temo.Replace(ailsu_temok[dx], "▒");
            }

            for (int yil = 0; yil < ailsu_seoung.Length; yil++)
            {
                if (ilsu_list.Contains(ailsu_yoil[yil]))
                {
                    mf_temo.Replace(ailsu_seoung[yil] + "보1", "27");
                    mf_temo.Replace(ailsu_seoung[yil] + "보2", "28");
                    mf_temo.Replace(ailsu_seoung[yil] + "보3", "29");
                }
                else
                {
                    mf_temo.Replace(ailsu_seoung[yil] + "보1", "21");
                    mf_temo.Replace(ailsu_seoung[yil] + "보2", "22");
                    mf_temo.Replace(ailsu_seoung[yil] + "보3", "23");
                }
            }
 

            mf_temo.Replace("レ높", resh2line[0].ToString());
            mf_temo.Replace("レ로에", "4");
            // The week label comes from h2down, which is the renumbered week when st2week is on,
            // or from weekreturn[1].
            if (!weeknotmine) { mf_temo.Replace("レ주", h2down[0]); }
            else
            {
                mf_temo.Replace("レ주", weekreturn[1][0]);
            }
            // レ기간 takes the pd text of yptwo, while h2heukeup holds the period-1 count.
            mf_temo.Replace("レ기간", h2heukegubun[0]);
            mf_temo.Replace("レ학", h2heukeup[0]);
            if (availyoil != 8)
            { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, h2b[0])); }
            else
            { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, "")); }
            strA2.Append(mf_temo);
            //표지 끝

            logcount = 4;

            //////////////////////////////////////////////////
            //////# 문서 생성 시작
            for (int week2 = 1; week2 < h2resize.Count; week2++)
            {
                // logcount restarts at 4 for the second part, so its rows are again numbered from
                // 5.
                logcount += 1;
                mf_temo.Remove(0, mf_temo.Length);
                mf_temo.Append(row);
                ilsu_list.Clear();

                query = "Select asubj, ailsu, aday From year_table Where aweekt = ?"
                    + " and achasi < '" + char_temoksu + "' and aday <> '" + cutday_siheom + "' and ano >= " + st2yearnum + " order by ano";
                comm = new OleDbCommand(query, conn2);
                comm.Parameters.AddWithValue("?", h2up[week2]);
                reader = comm.ExecuteReader();
                emptyday = 0;
                while (reader.Read())
                {
                    String ilsu_check = reader[1].ToString();
                    if (ilsu_check != "9" && ilsu_check != "19")
                    {
                        if (changche == "1")
                        {
                            mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(conv_changche(reader[1].ToString(), reader[0].ToString())));
                        }
                        else
                        {
                            mf_temo.Replace(ailsu_temok[emptyday], gsf.conv_subj(reader[0].ToString()));
                        }
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_temok[emptyday], "");
                    }
                    emptyday++;

                    if (!(ilsu_check == "1" || ilsu_check == "4" ||
                        ilsu_check == "5" || ilsu_check == "11") && !ilsu_list.Contains(reader[2].ToString()))
                    {
                        ilsu_list.Add(reader[2].ToString());
                    }

                    if (emptyday == ailsu_temok.Length) { break; }
                }
                reader.Close();
                //시험일정 넣기
                for (int yil = 0; yil < ailsu_seoung.Length; yil++)
                {

                    if (ilsu_list.Contains(ailsu_yoil[yil]))
                    {
                        mf_temo.Replace(ailsu_seoung[yil] + "보1", "30");
                        mf_temo.Replace(ailsu_seoung[yil] + "보2", "31");
                        mf_temo.Replace(ailsu_seoung[yil] + "보3", "32");
                    }
                    else
                    {
                        mf_temo.Replace(ailsu_seoung[yil] + "보1", "24");
                        mf_temo.Replace(ailsu_seoung[yil] + "보2", "25");
                        mf_temo.Replace(ailsu_seoung[yil] + "보3", "26");
                    }
                }
                //14줄에 걸쳐졌을 경우
                if (week2 == h2resize.Count - 1)
                {
                    for (int dx = 0; dx < ailsu_temok.Length; dx++)
                    {
                        mf_temo.Replace(ailsu_temok[dx], "▒");
                    }
                }
                ///
                mf_temo.Replace("レ높", resh2line[week2].ToString());
                mf_temo.Replace("レ로에", logcount.ToString());
                if (!weeknotmine) { mf_temo.Replace("レ주", h2down[week2]); }
                else
                {
                    mf_temo.Replace("レ주", weekreturn[1][week2]);
                }
                mf_temo.Replace("レ기간", h2heukegubun[week2]);
                mf_temo.Replace("レ학", h2heukeup[week2]);
                if (availyoil != 8)
                { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, h2b[week2])); }
                else
                { mf_temo.Replace("レ비", gsf.get_tag2("8", subj2beron, "")); }
                strA2.Append(mf_temo);
            }
            logcount += 1;
            tailin_h = logcount + 1;
            strA2.Replace("レ로카운트", tailin_h.ToString());
            strA2.Replace("レ엔드로", logcount.ToString());
            strA2.Replace("レ엔드콜", "0");

            mf_temo.Remove(0, mf_temo.Length);
            // The second-semester total fragment comes from the same grade-based template pair
            // chosen above.
            mf_temo.Append(gsf.get_fromfile(ilsu_loow + filetail2));

            for (int itx = 0; itx < ih_text.Length; itx++)
            {
                if (itx == 0) //국어
                {
                    query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5') and ano >= " + st2yearnum + " and asubj in ('국', '듣', '읽', '쓰')";
                }
                else if (itx == ih_text.Length - 1 ) //재량
                {
                    query = "Select count(ano) From year_table " +
                    "Where ailsu in ('1', '4', '5') and ano >= " + st2yearnum + " and asubj in ('창', '자', '동', '봉', '진', '안')";
                }
                else
                {
                    query = "Select count(ano) From year_table " +
                        "Where ailsu in ('1', '4', '5') and ano >= " + st2yearnum + " and asubj = ?";
                }
                comm = new OleDbCommand(query, conn2);
                if (itx != 0 && itx != ih_text.Length - 1)
                {
                    comm.Parameters.AddWithValue("?", ih_text[itx][0].ToString());
                }
                mf_temo.Replace(tsiid[itx], ih_text[itx]);
                intemp = (int)comm.ExecuteScalar();
                mf_temo.Replace(tgae[itx], intemp.ToString());
                // siel is the second-semester total for レ총1 of this fragment.
                siel += intemp;
                // tgae shows this semester's count and tsiel the count for both semesters; for
                // example, 34 in the first semester and 36 in the second print 36 and 70.
                shere[itx] += intemp;
                mf_temo.Replace(tsiel[itx], shere[itx].ToString());
            }
            mf_temo.Replace("レ총계", "총 계");
            mf_temo.Replace("レ총1", siel.ToString());
            // レ총2 is the grand total over both semesters.
            mf_temo.Replace("レ총2", (gae + siel).ToString());
            mf_temo.Replace("レ로에", logcount.ToString());
            mf_temo.Replace("ColSpan=\"34\"", "ColSpan=\"" + total_num + "\"");
            strA2.Append(mf_temo);
            strA2.Append(gsf.get_fromfile(ilsu_loow + "4tail"));
            // The final text runs in this order: the first-semester header, rows and totals, then
            // the second-semester header, rows and totals, then 4tail.
            add_str.Append(strA2);
            conn2.Close();
            //문서 저장
            StreamWriter swriter = new StreamWriter(".\\hwp\\연간시간표.hwp");
            // Writes the whole text to the hwp file under the working folder, replacing any
            // earlier file; StreamWriter uses UTF-8 by default.
            swriter.Write(add_str);
            swriter.Close();
            // Opens the written file with the program associated with its extension.
            Process.Start(".\\hwp\\연간시간표.hwp");     // 연간시간표
        }

        /// <summary>
        /// Maps the subjects 자, 동, 봉, 진 and 안 to 창 when ailsu is 1, 4 or 5; for example, ("4", "동")
        /// gives 창 and ("9", "동") keeps 동. Any other subject passes through unchanged. It is called
        /// only when chang is "1".
        /// </summary>
        private string conv_changche(String ilsu, String subjname)
        {
            if (subjname == "자" || subjname == "동" || subjname == "봉" || subjname == "진" || subjname == "안")
            {
                if (ilsu == "1" || ilsu == "4" || ilsu == "5")
                {
                    return "창";
                }
            }
            return subjname;
        }
    }
}
