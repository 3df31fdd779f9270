<%@ Application Codebehind="Global.asax.cs" Inherits="LANDETRO.SEP.UI.Web.MvcApplication" Language="C#" %>
