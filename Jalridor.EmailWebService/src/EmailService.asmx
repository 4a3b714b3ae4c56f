<%@ WebService Language="C#" Class="Jalridor.EmailWebService.EmailService" %>
