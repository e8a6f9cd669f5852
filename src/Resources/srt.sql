CREATE TABLE tbl_srt (video INTEGER, language INTEGER, begin_time INTEGER, end_time INTEGER, subtitle TEXT);
