-- The tables that invoicenoshow.aspx reads: the printed receipt's lines and their fonts.
CREATE TABLE IF NOT EXISTS eprintreceiptdetail (
    transactionID varchar(50) NOT NULL,
    ComputerID varchar(50) NOT NULL,
    PrintNo varchar(50) NOT NULL,
    PrintReceiptType varchar(50) NOT NULL,
    LineOrder int NOT NULL,
    LineType int NOT NULL,
    FontType int NOT NULL,
    LeftText varchar(255) NOT NULL DEFAULT '',
    CenterText varchar(255) NOT NULL DEFAULT '',
    RightText varchar(255) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS eprintreceiptdetailfonttype (
    transactionID varchar(50) NOT NULL,
    ComputerID varchar(50) NOT NULL,
    PrintReceiptType varchar(50) NOT NULL,
    FontType int NOT NULL,
    FontName varchar(100) NOT NULL
);
