<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.JournalRunLookup" %>
<wx:GroupArea ID="gaLookup" runat="server" Text="Journal Run Lookup">
  <wx:EditBox ID="ebRun" runat="server" Label="Run" Column="J190KEY" />
  <wx:EditBox ID="ebInitiatedBy" runat="server" Label="Initiated By" Column="INITIATEDBY" />
  <wx:SearchRange ID="srInitiatedDate" runat="server" Label="Initiated Date" Column="STARTDATETIME" />
  <wx:SearchRange ID="srBills" runat="server" Label="Bills" Column="NUMBEROFBILLS" />
</wx:GroupArea>
<wx:GroupArea ID="gaJournalRunResult" runat="server" Text="Journal Runs">
  <wx:Grid ID="grdJournalRun" runat="server" Table="J190" Columns="J190KEY:Run,INITIATEDBY:Initiated By,STARTDATETIME:Started,ENDDATETIME:Ended,NUMBEROFBILLS:Bills" />
</wx:GroupArea>
