<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.JournalRunInfoviewer" %>
<!DOCTYPE html>
<html>
<head><title>Journal Run Infoviewer</title></head>
<body>
<form runat="server">
  <wx:NavigationBar ID="nbJournalRunInfoviewer" runat="server">
    <wx:Button ID="Previous" runat="server" Text="Previous" Rule="InfoPrevious" />
    <wx:Button ID="Next" runat="server" Text="Next" Rule="InfoNext" />
    <wx:Button ID="Refresh" runat="server" Text="Refresh" Rule="OnClickRefreshJournalRun" />
  </wx:NavigationBar>
  <wx:TabPane ID="tpJournalRun" runat="server" SelectedTabRule="DummyTabFill">
    <wx:TabPage ID="tbpStatus" runat="server" Text="Status" Rule="OnClickStatusTab" />
    <wx:TabPage ID="tbpExceptions" runat="server" Text="Exception" Rule="OnClickExceptionTab" />
    <wx:TabPage ID="tbpBatchLog" runat="server" Text="Batch Log" Rule="OnClickBatchLogTab" />
  </wx:TabPane>
  <wx:AutoService ID="asJournalRun" runat="server" Rule="OnUpdateJournalRun" Interval="5000" />
</form>
</body>
</html>
