/*
 * Renders a stored receipt layout as an HTML table. Page_Load opens a MySQL connection and reads
 * the receipt lines for the transaction, computer, print number and print type given in the query
 * string, joined to their font settings and sorted by line order. It passes them to genInvoice,
 * which builds one table row per line, using setColSpan for cell widths and genStylefont for the
 * encoded, sized text. The connection is held in the Conn field from Page_Load until OnUnload
 * closes it.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data;
using POSMySQL;
using System.Collections.Generic;
using POSMySQL.POSControl;

public class InvoicenoShow : System.Web.UI.Page, IRequiresSessionState
{
    protected ScriptManager ScriptManager1;
    protected UpdatePanel UpdatePanel1;
    protected HtmlTable tblShowInvoice;
    protected HtmlForm form1;

    /// <summary>
    /// Conn is replaced by the connection opened in Page_Load, and that connection is closed in
    /// OnUnload, so getTypeFont only has a usable connection between those two events.
    /// </summary>
    public CDBUtil getDB = new CDBUtil();
    public MySqlConnection Conn = new MySqlConnection();

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected ASP.GlobalParam ApplicationInstance
    {
        get
        {
            return (ASP.GlobalParam)this.Context.ApplicationInstance;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing query parameter arrives as null, and SqlValue turns it into an empty string,
        // so the query then filters on empty values instead of failing.
        Conn = getDB.EstablishConnection();
        string strID = Request.QueryString["tranID"];
        string comID = Request.QueryString["comID"];
        string printType = Request.QueryString["PrintType"];
        string printNo = Request.QueryString["PrintNo"];
        string strSQL = "";

        strSQL = " Select LineOrder,\r\n";
        strSQL += " LeftText,\r\n";
        strSQL += " CenterText,\r\n";
        strSQL += " RightText,\r\n";
        strSQL += " t1.LineType,\r\n";
        strSQL += " t1.FontType,\r\n";
        strSQL += " FontName\r\n";
        strSQL += " from eprintreceiptdetail t1  \r\n";
        // The LEFT JOIN keeps receipt lines that have no font row; their FontName is DBNull, whose
        // ToString is empty, and genInvoice then falls back to default sizes.
        strSQL += " LEFT JOIN eprintreceiptdetailfonttype t3 ON t1.transactionID = t3.transactionID AND t1.ComputerID = t3.ComputerID AND t1.FontType = t3.FontType AND t1.PrintReceiptType = t3.PrintReceiptType \r\n";
        strSQL += " where t1.transactionID = '" + SqlValue(strID) + "'";
        strSQL += " and t1.ComputerID = '" + SqlValue(comID) + "'  \r\n";

        DataTable dtObj;

        strSQL += " and t1.PrintNo = '" + SqlValue(printNo) + "' and t1.PrintReceiptType ='" + SqlValue(printType) + "'";
        strSQL += " order by t1.LineOrder ";
        dtObj = getDB.List(strSQL, Conn);
        genInvoice(dtObj);


    }
    /// <summary>
    /// Escapes the value with MySqlHelper.EscapeString so it can sit inside the single-quoted
    /// literals of the hand-built SQL, and maps null to an empty string.
    /// </summary>
    static string SqlValue(string value)
    {
        return MySqlHelper.EscapeString(value ?? "");
    }
    /// <summary>
    /// Reads every font row for a transaction through the shared Conn, without filtering by
    /// computer, print number or receipt type.
    /// </summary>
    DataTable getTypeFont(string strID)
    {
        string strSQL = "Select * from eprintreceiptdetailfonttype where transactionID ='" + SqlValue(strID) + "'";
        DataTable dtObj = getDB.List(strSQL, Conn);
        return dtObj;

    }
    void genInvoice(DataTable dtObj)
    {

        // This first row and its blank leading cell reach the table only in the no-data case,
        // because the loop creates a fresh row for each receipt line.
        HtmlTableRow tr = new HtmlTableRow();
        HtmlTableCell td = new HtmlTableCell();
        tr.Cells.Add(td);
        if (dtObj.Rows.Count == 0)
        {
            td = new HtmlTableCell();
            td.Width = "100%";
            td.ColSpan = 4;
            td.InnerHtml = "<div align=\"center\" style=\"font-size: 11pt; \" class=\"text\">No Invoice Data.</div>";
            tr.Cells.Add(td);
            tblShowInvoice.Rows.Add(tr);
            return;
        }
        for (int j = 0; j < dtObj.Rows.Count; j++)
        {
            // FontName is a comma-separated list whose second entry is used as the size; the
            // default array gives a size of 11 for separator lines, while genStylefont uses 14px
            // for text.
            string[] fontArr = null;
            tr = new HtmlTableRow();
            if (dtObj.Rows[j]["FontName"].ToString() != "")
            {
                fontArr = dtObj.Rows[j]["FontName"].ToString().Split(',');
            }
            else
            {
                fontArr = new string[] { "Tahoma", "11", "0" };
            }
            // LineType 7 draws a double dashed rule, 8 a single one, both across four columns;
            // every other type emits up to three cells, skipping empty texts.
            if (dtObj.Rows[j]["LineType"].ToString() != "7")
            {
                if (dtObj.Rows[j]["LineType"].ToString() != "8")
                {
                    if (dtObj.Rows[j]["LeftText"].ToString() != "")
                    {
                        td = new HtmlTableCell();
                        td.Align = "left";

                        // Type 13 lays the texts out as one left column, two left-aligned centre
                        // columns and one right column, filling the four columns.
                        if (dtObj.Rows[j]["LineType"].ToString() == "13")
                        {
                            td.ColSpan = 1;
                        }
                        else
                        {
                            td = setColSpan(td, dtObj.Rows[j]["LineType"].ToString());
                        }
                        td = genStylefont(td, dtObj.Rows[j]["LeftText"].ToString(), dtObj.Rows[j]["FontName"].ToString());
                        tr.Cells.Add(td);
                    }
                    if (dtObj.Rows[j]["CenterText"].ToString() != "")
                    {
                        td = new HtmlTableCell();
                        if (dtObj.Rows[j]["LineType"].ToString() == "13")
                        {
                            td.ColSpan = 2;
                            td.Align = "left";
                        }
                        else
                        {
                            td = setColSpan(td, dtObj.Rows[j]["LineType"].ToString());
                            td.Align = "center";
                        }
                        td = genStylefont(td, dtObj.Rows[j]["CenterText"].ToString(), dtObj.Rows[j]["FontName"].ToString());
                        tr.Cells.Add(td);
                    }
                    if (dtObj.Rows[j]["RightText"].ToString() != "")
                    {
                        td = new HtmlTableCell();
                        td.Align = "right";
                        if (dtObj.Rows[j]["LineType"].ToString() == "13")
                        {
                            td.ColSpan = 1;
                        }
                        else
                        {
                            td = setColSpan(td, dtObj.Rows[j]["LineType"].ToString());
                        }
                        td = genStylefont(td, dtObj.Rows[j]["RightText"].ToString(), dtObj.Rows[j]["FontName"].ToString());
                        tr.Cells.Add(td);
                    }
                }
                else
                {
                    td = new HtmlTableCell();
                    td.Width = "100%";
                    td.ColSpan = 4;
                    // The size is read from the second comma-separated entry of FontName, so this
                    // expects at least two entries there, and it is attribute-encoded before going
                    // into the style.
                    td.InnerHtml = "<div style=\"font-family:Tahoma; font-size:" + HttpUtility.HtmlAttributeEncode(fontArr[1].Replace(",", "")) + ";  vertical-align:bottom; height: 14px; \">----------------------------------------------</div>";
                    tr.Cells.Add(td);
                }
            }
            else
            {
                td = new HtmlTableCell();
                td.Width = "100%";
                td.ColSpan = 4;
                td.InnerHtml = "<div style=\"font-family:Tahoma; font-size:" + HttpUtility.HtmlAttributeEncode(fontArr[1].Replace(",", "")) + ";  vertical-align:bottom; height: 14px; \">----------------------------------------------</div>";
                // The second rule is lifted 12px so it overlaps the first and forms a double line.
                td.InnerHtml += "<div style=\"font-family:Tahoma; font-size:" + HttpUtility.HtmlAttributeEncode(fontArr[1].Replace(",", "")) + "; margin-top:-12px; vertical-align:super; height: 16px;\">----------------------------------------------</div>";
                tr.Cells.Add(td);
            }
            tblShowInvoice.Rows.Add(tr);
        }
    }
    /// <summary>
    /// Types 1, 2, 3, 6, 7, 8, 9, 13 and 14 span four columns and type 5 spans two; for example "4"
    /// leaves ColSpan unset, so the cell takes a single column.
    /// </summary>
    HtmlTableCell setColSpan(HtmlTableCell td, string strLinetype)
    {
        foreach (string strType in new string[] { "1", "2", "3", "6", "7", "8", "9", "13", "14" })
        {
            if (strLinetype.Equals(strType))
            {
                td.ColSpan = 4;
            }
            if (strLinetype.Equals("5"))
            {
                td.ColSpan = 2;
            }
        }
        return td;
    }
    /// <summary>
    /// The text is HTML-encoded and the font family is always Tahoma. For example, FontName
    /// "Tahoma,11,0" splits into {"Tahoma","11","0"} and gives font-size:11, and an empty FontName
    /// gives 14px.
    /// </summary>
    HtmlTableCell genStylefont(HtmlTableCell td, string strText, string FontName)
    {
        if (FontName != "")
        {
            string[] fontArr = FontName.Split(',');
            td.InnerHtml = " <span style=\"font-family:Tahoma; font-size:" + HttpUtility.HtmlAttributeEncode(fontArr[1].Replace(",", "")) + ";\">" + HttpUtility.HtmlEncode(strText) + "</span>";
        }
        else
        {

            td.InnerHtml = " <span style=\"font-family:Tahoma; font-size:14px;\">" + HttpUtility.HtmlEncode(strText) + "</span>";
        }
        return td;
    }

    /// <summary>
    /// Closes the connection opened in Page_Load once the page has finished rendering and
    /// unloading.
    /// </summary>
    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        Conn.Close();

    }
}
