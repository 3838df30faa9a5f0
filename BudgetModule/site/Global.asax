<%@ Application Language="C#" Inherits="DORDERA.MvcApplication" %>
