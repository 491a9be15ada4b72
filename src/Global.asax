<%@ Application Inherits="SupportToolWrapperService.Global" Language="C#" %>
