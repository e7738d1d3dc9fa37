using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WSImport.localhost
{
    /// <summary>
    /// Proxy of the WIS file import web service, as a web reference generates it. The WIS button
    /// stays hidden and no instance is created, so no address is set here.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "FileImportServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class FileImportService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/SubmitFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string SubmitFile(string fileName, byte[] fileData)
        {
            object[] results = this.Invoke("SubmitFile", new object[] { fileName, fileData });
            return (string)results[0];
        }
    }
}
