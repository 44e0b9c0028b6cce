<%@ Page Language="C#" Inherits="InvoicenoShow" %>
<html>
<head>
    <title>Invoice</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="tblShowInvoice" runat="server"></table>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
