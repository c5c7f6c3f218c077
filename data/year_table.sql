-- year_table.mdb: the class's lessons (sqlite3 year_table.mdb < year_table.sql)
CREATE TABLE year_table (ano INTEGER, aweekt INTEGER, aday TEXT, achasi TEXT, asubj TEXT, ailsu TEXT);
CREATE TABLE time_table (u1 TEXT, st2 INTEGER);
-- Weeks 1-4 (first term) and 23-25 (second term), Monday to Friday, periods 1-6, one weekly timetable;
-- ano = week*100 + day*10 + period, and the second term starts at ano 2300.
INSERT INTO year_table
WITH RECURSIVE d(j) AS (SELECT 0 UNION ALL SELECT j + 1 FROM d WHERE j < 4),
p(c) AS (SELECT 1 UNION ALL SELECT c + 1 FROM p WHERE c < 6)
SELECT w.k * 100 + j * 10 + c, w.k, substr('월화수목금', j + 1, 1), c,
  substr('국수사과체창국수영음미미국수사과체도국수영음체창국국사과수창', j * 6 + c, 1), '1'
FROM (SELECT 1 AS k UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 23 UNION SELECT 24 UNION SELECT 25) w, d, p;
-- 9.9 (Wednesday of week 24) is a holiday: its slots are left blank.
UPDATE year_table SET asubj = '', ailsu = '9' WHERE aweekt = 24 AND aday = '수';
INSERT INTO time_table VALUES ('2', 2300);
