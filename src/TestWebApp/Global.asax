<%@ Application Language="C#" Inherits="dradaro.QMVC.TestWebApp.Global" %>
