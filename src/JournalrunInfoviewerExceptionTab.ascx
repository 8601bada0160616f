<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.JournalrunInfoviewerExceptionTab" %>
<wx:GroupArea ID="gaExceptionDetail" runat="server" Text="System Exceptions">
  <wx:Grid ID="grdSystemExceptions" runat="server" Columns="EXCEPTIONDATETIME:Date,EXCEPTIONTEXT:Exception" />
</wx:GroupArea>
