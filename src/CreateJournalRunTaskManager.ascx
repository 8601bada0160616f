<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.CreateJournalRunTaskManager" %>
<h3>Create Journal Run task settings</h3>
