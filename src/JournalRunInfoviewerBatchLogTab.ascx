<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.JournalrunInfoviewerBatchLogTab" %>
<wx:GroupArea ID="gaBatchLog" runat="server" Text="Batch Log">
  <wx:Grid ID="grdBatchLog" runat="server" Columns="LOGDATETIME:Logged,MESSAGE:Message" />
</wx:GroupArea>
