/*
 * End-to-end tests for the receipt page: each test writes receipt rows straight into MySQL,
 * requests invoicenoshow.aspx from a local server and checks the HTML table it returns. Receipt
 * inserts the lines and an optional font row and returns the query string; Rows fetches the page
 * with it and splits the tblShowInvoice table into cells. A fresh GUID per receipt keeps tests
 * apart without cleanup, but a running site and database are required.
 */
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using Xunit;

public class ReceiptPageTests
{
    const string Db = "server=127.0.0.1;port=3307;database=pos;uid=pos;pwd=pos";
    static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    // A new receipt of its own for each test: lines are (LineOrder, LineType, FontType, Left, Center, Right).
    static string Receipt(string tranID, string? fontName, params (int, int, int, string, string, string)[] lines)
    {
        using var conn = new MySqlConnection(Db);
        conn.Open();
        foreach (var (order, type, font, left, center, right) in lines)
        {
            // The INSERT has no column list, so the tuple's values must follow the table's column
            // order.
            var cmd = new MySqlCommand("INSERT INTO eprintreceiptdetail VALUES (@t, 'C1', '1', 'R', @o, @l, @f, @left, @center, @right)", conn);
            cmd.Parameters.AddWithValue("@t", tranID);
            cmd.Parameters.AddWithValue("@o", order);
            cmd.Parameters.AddWithValue("@l", type);
            cmd.Parameters.AddWithValue("@f", font);
            cmd.Parameters.AddWithValue("@left", left);
            cmd.Parameters.AddWithValue("@center", center);
            cmd.Parameters.AddWithValue("@right", right);
            cmd.ExecuteNonQuery();
        }
        // A null font name inserts no font row, so the page sees lines without a font setting.
        if (fontName != null)
        {
            var cmd = new MySqlCommand("INSERT INTO eprintreceiptdetailfonttype VALUES (@t, 'C1', 'R', 1, @n)", conn);
            cmd.Parameters.AddWithValue("@t", tranID);
            cmd.Parameters.AddWithValue("@n", fontName);
            cmd.ExecuteNonQuery();
        }
        // comID, PrintType and PrintNo match the constants inserted above; tranID is escaped
        // because one test puts a quote and backslash in it.
        return "tranID=" + Uri.EscapeDataString(tranID) + "&comID=C1&PrintType=R&PrintNo=1";
    }

    // The rows of the receipt table, each as its cells' opening tags and contents.
    static List<List<(string Tag, string Html)>> Rows(string query)
    {
        string page = Http.GetStringAsync("invoicenoshow.aspx?" + query).Result;
        // Singleline lets the lazy match cross newlines, and it stops at the first closing table
        // tag.
        string table = Regex.Match(page, "<table id=\"tblShowInvoice\">(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
        // Skip(1) drops the text before the first row; each cell keeps its opening tag apart so
        // tests can check colspan and align.
        return Regex.Split(table, "<tr>").Skip(1)
            .Select(tr => Regex.Matches(tr, "(<td[^>]*>)(.*?)</td>", RegexOptions.Singleline).Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToList())
            .ToList();
    }

    static string NewID() => Guid.NewGuid().ToString("N");

    [Fact]
    public void ShowsTheLinesInLineOrderWithTheirFonts()
    {
        var rows = Rows(Receipt(NewID(), "Tahoma,16,1",
            (2, 1, 1, "", "Shop", ""),
            (1, 1, 0, "", "Fish <&> Chips", "")));

        Assert.Equal(2, rows.Count);
        Assert.Equal("<td colspan=\"4\" align=\"center\">", rows[0][0].Tag);
        Assert.Equal(" <span style=\"font-family:Tahoma; font-size:14px;\">Fish &lt;&amp;&gt; Chips</span>", rows[0][0].Html);
        Assert.Equal(" <span style=\"font-family:Tahoma; font-size:16;\">Shop</span>", rows[1][0].Html);
    }

    [Fact]
    public void SpansFourColumnsByLineType()
    {
        var rows = Rows(Receipt(NewID(), null,
            (1, 13, 0, "2 x Tea", "@ 1.50", "3.00"),
            (2, 5, 0, "Total", "", "3.00")));

        // Line type 13 spans 1+2+1 columns; type 5 spans 2+2.
        Assert.Equal(new[] { "colspan=\"1\"", "colspan=\"2\"", "colspan=\"1\"" }, rows[0].Select(c => Regex.Match(c.Tag, "colspan=\"\\d\"").Value));
        Assert.Equal(new[] { "<td align=\"left\" colspan=\"2\">", "<td align=\"right\" colspan=\"2\">" }, rows[1].Select(c => c.Tag));
    }

    [Fact]
    public void DrawsSingleAndDoubleRules()
    {
        var rows = Rows(Receipt(NewID(), "Tahoma,9,0", (1, 8, 1, "Tea", "", ""), (2, 7, 0, "", "", "")));

        Assert.Single(Regex.Matches(rows[0].Single().Html, "font-size:9;.*?-{46}</div>"));
        Assert.DoesNotContain("Tea", rows[0].Single().Html);
        Assert.Equal(2, Regex.Matches(rows[1].Single().Html, "font-size:11;.*?-{46}</div>").Count);
        Assert.Contains("margin-top:-12px", rows[1].Single().Html);
    }

    [Fact]
    public void SaysNoInvoiceDataForAnUnknownReceiptOrAMissingValue()
    {
        string query = Receipt(NewID(), null, (1, 1, 0, "Tea", "", ""));

        // An unknown tranID and a query with no PrintNo must both yield the No Invoice Data cell.
        foreach (string q in new[] { "tranID=" + NewID() + "&comID=C1&PrintType=R&PrintNo=1", query.Replace("&PrintNo=1", "") })
        {
            Assert.Contains("No Invoice Data.", Rows(q).Single().Last().Html);
        }
    }

    [Fact]
    public void TakesQuotesInQueryValuesAsText()
    {
        var rows = Rows(Receipt("O'Neil\\" + NewID(), null, (1, 1, 0, "Tea", "", "")));

        Assert.Contains(">Tea</span>", rows.Single().Single().Html);
    }
}
