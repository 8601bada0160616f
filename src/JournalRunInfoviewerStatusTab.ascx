<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.JournalRunInfoviewerStatusTab" %>
<wx:GroupArea ID="gaStatusStatusSection" runat="server" Text="Status" />
<wx:GroupArea ID="gaStatusDetailSection" runat="server" Text="Detail" />
<wx:GroupArea ID="gaStatusExceptionSection" runat="server" Text="Exceptions" />
<wx:EditBox ID="ebATProc" runat="server" Label="Account transactions" />
<wx:EditBox ID="ebDTProc" runat="server" Label="Deposit transactions" />
<wx:EditBox ID="ebIsProc" runat="server" Label="Processing" />
