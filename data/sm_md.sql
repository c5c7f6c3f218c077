-- sm_md.mdb: term weeks, events and base dates (sqlite3 sm_md.mdb < sm_md.sql)
CREATE TABLE ypone (pw INTEGER, pd TEXT);
CREATE TABLE yptwo (pw INTEGER, pd TEXT);
CREATE TABLE basesmmd (abase TEXT, baseno TEXT);
CREATE TABLE huhangsa (huno INTEGER, huweek INTEGER, shmd TEXT, yuil TEXT, nayoung TEXT, huha TEXT,
  y1 TEXT, y2 TEXT, y3 TEXT, y4 TEXT, y5 TEXT, y6 TEXT);
INSERT INTO ypone VALUES (1, '3.2~3.6'), (2, '3.9~3.13'), (3, '3.16~3.20'), (4, '3.23~3.27');
INSERT INTO yptwo VALUES (23, '8.31~9.4'), (24, '9.7~9.11'), (25, '9.14~9.18');
-- abase 4: the summer holiday's first day; events before it belong to the first term.
INSERT INTO basesmmd VALUES ('4', '20260720');
INSERT INTO huhangsa VALUES
  (20260302, 1, '3.2', '월', '입학식', '1', '1', '0', '0', '0', '0', '0'),
  (20260310, 2, '3.10', '화', '현장체험학습', '1', '1', '1', '1', '1', '1', '1'),
  (20260311, 2, '3.11', '수', '현장체험학습', '1', '1', '1', '1', '1', '1', '1'),
  (20260313, 2, '3.13', '금', '학부모총회', '1', '1', '1', '1', '1', '1', '1'),
  (20260321, 3, '3.21', '토', '토요방과후', '7', '1', '1', '1', '1', '1', '1'),
  (20260909, 24, '9.9', '수', '개교기념일', '1', '1', '1', '1', '1', '1', '1');
