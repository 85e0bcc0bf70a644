-- The blog's tables, with the columns that the code names, and a small seed.
-- The start script makes the data file (telrevex.db) from this text when it is missing.
CREATE TABLE blog_Settings (
  blogTitle VARCHAR(100), blogDescription VARCHAR(255), baseURL VARCHAR(255), logoImage VARCHAR(255),
  blogWebMaster VARCHAR(50), blogWebMasterEmail VARCHAR(100), blogSkin VARCHAR(50), blogLanguage VARCHAR(10),
  blogRssLanguage VARCHAR(10), defaultViewMode VARCHAR(10),
  articlePerPageNormal SMALLINT DEFAULT 0, articlePerPageList SMALLINT DEFAULT 0, listEntryPerPage SMALLINT DEFAULT 0,
  contentAutoSplitChars SMALLINT DEFAULT 0, recentArticleList SMALLINT DEFAULT 0, recentCommentList SMALLINT DEFAULT 0);
CREATE TABLE blog_Announce (announce TEXT DEFAULT '', announceShow TINYINT DEFAULT 0, announceDate DATETIME);
CREATE TABLE blog_Category (cat_id INTEGER PRIMARY KEY AUTOINCREMENT, cat_name VARCHAR(50), cat_order INT DEFAULT 0);
CREATE TABLE blog_Article (
  log_id INTEGER PRIMARY KEY AUTOINCREMENT, log_catID INT, log_title VARCHAR(255), log_author VARCHAR(50),
  log_trackbackURL VARCHAR(255) DEFAULT '', log_content TEXT, log_postTime DATETIME, log_ip VARCHAR(50),
  log_mode TINYINT DEFAULT 1, log_locked TINYINT DEFAULT 0, log_selected TINYINT DEFAULT 0,
  log_commentCount INT DEFAULT 0, log_viewCount INT DEFAULT 0, log_trackbackCount INT DEFAULT 0);
CREATE TABLE blog_Comment (
  comm_id INTEGER PRIMARY KEY AUTOINCREMENT, log_id INT, comm_content TEXT, comm_author VARCHAR(50),
  comm_Email VARCHAR(100), comm_postTime DATETIME, comm_ip VARCHAR(50), comm_hidden TINYINT DEFAULT 0, comm_editmark TEXT DEFAULT '');
CREATE TABLE blog_Trackback (
  tb_id INTEGER PRIMARY KEY AUTOINCREMENT, log_id INT, tb_url VARCHAR(255), tb_title VARCHAR(255),
  tb_blog VARCHAR(255), tb_excerpt TEXT, tb_time DATETIME, tb_ip VARCHAR(50));
CREATE TABLE blog_VisitorRecord (
  vr_id INTEGER PRIMARY KEY AUTOINCREMENT, vr_ip VARCHAR(50), vr_os VARCHAR(50), vr_browser VARCHAR(100),
  vr_referer VARCHAR(255), vr_target VARCHAR(255), vr_time DATETIME);
CREATE TABLE blog_Link (lnk_ID INTEGER PRIMARY KEY AUTOINCREMENT, lnk_Name VARCHAR(100), lnk_Link VARCHAR(255), lnk_Rss VARCHAR(255) DEFAULT '');
CREATE TABLE blog_Smilies (sm_id INTEGER PRIMARY KEY AUTOINCREMENT, sm_image VARCHAR(100), sm_code VARCHAR(50));
CREATE TABLE blog_User (
  user_id INTEGER PRIMARY KEY AUTOINCREMENT, user_name VARCHAR(50), user_password VARCHAR(50), user_email VARCHAR(100) DEFAULT '',
  user_homepage VARCHAR(255) DEFAULT '', user_groupID INT DEFAULT 1, user_gender TINYINT DEFAULT 0, user_hideEmail TINYINT DEFAULT 0);
CREATE TABLE GuestBook (
  gb_id INTEGER PRIMARY KEY AUTOINCREMENT, gb_content TEXT, gb_username VARCHAR(50), gb_Email VARCHAR(100),
  gb_hidden TINYINT DEFAULT 0, gb_ip VARCHAR(50), gb_postTime DATETIME,
  gb_reply TEXT DEFAULT '', gb_replyUsername VARCHAR(50) DEFAULT '', gb_replyTime DATETIME);

INSERT INTO blog_Settings VALUES ('TelreVex Blog', 'A telrevex weblog', 'http://127.0.0.1:8080/', 'skins/TelreVex/images/logo.gif',
  'admin', 'admin@localhost', 'TelreVex', 'cn', 'zh-cn', 'Normal', 10, 20, 15, 300, 10, 10);
INSERT INTO blog_Announce VALUES ('Welcome to the TelreVex blog [smile]', 1, '2026-01-01 10:00:00');
INSERT INTO blog_User (user_name, user_password, user_email) VALUES ('admin', '171469E80D32C0559F88', 'admin@localhost');
INSERT INTO blog_Category (cat_name, cat_order) VALUES ('Default', 1);
INSERT INTO blog_Smilies (sm_image, sm_code) VALUES ('smile.gif', '[smile]');
INSERT INTO blog_Smilies (sm_image, sm_code) VALUES ('sad.gif', '[sad]');
INSERT INTO blog_Smilies (sm_image, sm_code) VALUES ('wink.gif', '[wink]');
INSERT INTO blog_Link (lnk_Name, lnk_Link) VALUES ('Mono Project', 'http://www.mono-project.com/');
