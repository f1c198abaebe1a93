-- The program's database, in its plainest form (SQLite dialect; the OleDb stand-in hands the SQL on to SQLite).
-- The code opens it through the Jet connection string as <exe dir>\yntStaticcsv.xml unless the settings file
-- (yntStaticcnn.xml, node HCagoIvicko) names another file. Its SQL texts are in Resources2.StringTable.

-- Registration: FrmReg writes the code into the row collnum = 1; Program.IsActivated reads it back.
CREATE TABLE antiquesms (
    collnum      INTEGER PRIMARY KEY,
    validateCode TEXT NOT NULL DEFAULT ''
);
INSERT INTO antiquesms (collnum, validateCode) VALUES (1, '');

-- Sheet lengths and edge lines (OrderEntry.MainForm, "Levha Metrajları"); grid columns 1-6, key in the hidden column 7.
CREATE TABLE Levha (
    Metraj     REAL,
    O_Hat      REAL,
    K_Hat      REAL,
    P_Hat      REAL,
    B_Hat      REAL,
    kesimindex BOOLEAN DEFAULT 0,
    ID         INTEGER PRIMARY KEY AUTOINCREMENT
);

-- Sheet catalogue (VelvoLix.SheetManage); grid columns 1-6, key in the hidden column 7.
CREATE TABLE SheetCode (
    MT_Name   TEXT,
    MT_Code   INTEGER,
    MT_Level  INTEGER,
    MT_Remark TEXT,
    MT_Number REAL,
    MT_Select BOOLEAN DEFAULT 0,
    MT_ID     INTEGER PRIMARY KEY AUTOINCREMENT
);

-- Orders (Form1's order list, columns 0-8) with the saved plan of their last run:
-- SheetRows = sheet rows joined by '|' (fields by ','), OffcutRows = the same for offcut stock,
-- Settings = the 18 report fields joined by ','.
CREATE TABLE OrderList (
    ID         INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderName  TEXT NOT NULL DEFAULT '',
    Customer   TEXT NOT NULL DEFAULT '',
    OrderDate  TEXT NOT NULL DEFAULT '',
    Tel        TEXT NOT NULL DEFAULT '',
    Address    TEXT NOT NULL DEFAULT '',
    Linkman    TEXT NOT NULL DEFAULT '',
    Due        TEXT NOT NULL DEFAULT '',
    Memo       TEXT NOT NULL DEFAULT '',
    SheetRows  TEXT,
    OffcutRows TEXT,
    Settings   TEXT
);

-- The parts of an order (Form1's sourceGrid) and how many of each are already cut (the cutting record).
CREATE TABLE PartList (
    PartID     INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID    INTEGER NOT NULL REFERENCES OrderList (ID),
    SizeX      REAL NOT NULL,
    SizeY      REAL NOT NULL,
    Quantity   INTEGER NOT NULL DEFAULT 0,
    Name       TEXT NOT NULL DEFAULT '',
    Thickness  REAL NOT NULL DEFAULT 0,
    Completed  INTEGER NOT NULL DEFAULT 0,
    RotateFlag BOOLEAN NOT NULL DEFAULT 0
);

-- Offcuts kept after a run (the remnant store).
CREATE TABLE Offcut (
    ID       INTEGER PRIMARY KEY AUTOINCREMENT,
    Material TEXT NOT NULL DEFAULT '',
    SizeX    REAL NOT NULL,
    SizeY    REAL NOT NULL,
    Quantity INTEGER NOT NULL DEFAULT 0
);
