namespace Jalridor.DeploymentWorkFlow.emailwebservicereference
{
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Client of the e-mail web service (Jalridor.EmailWebService), with the web methods that
    /// the library calls. Its URL is the web reference's setting.
    /// </summary>
    [WebServiceBinding(Name = "EmailServiceSoap", Namespace = "http://emailwebservice.example/")]
    public class EmailService : SoapHttpClientProtocol
    {
        public EmailService()
        {
            this.Url = Properties.Settings.Default.Jalridor_DeploymentWorkFlow_emailwebservicereference_EmailService;
        }

        [SoapDocumentMethod(
            "http://emailwebservice.example/SendEmail",
            RequestNamespace = "http://emailwebservice.example/",
            ResponseNamespace = "http://emailwebservice.example/",
            Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SendEmail(string body, string subject, string sender, string[] recipients)
        {
            this.Invoke("SendEmail", new object[] { body, subject, sender, recipients });
        }
    }
}
