// Web reference to the tax authority's CFDI query service, in the form wsdl.exe writes; its address comes from CONSULTAQR_URL.
namespace QrSample.consultaqr
{
	using System;
	using System.ComponentModel;
	using System.Threading;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;

	[WebServiceBinding(Name = "BasicHttpBinding_IConsultaCFDIService", Namespace = "http://tempuri.org/")]
	public partial class ConsultaCFDIService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Built on the first ConsultaAsync call and reused by every later one; InvokeAsync posts
		/// it back through the caller's synchronization context when a call ends.
		/// </summary>
		private SendOrPostCallback ConsultaOperationCompleted;

		public ConsultaCFDIService()
		{
			// The variable is read each time a client is built, so the default query address is
			// used only when CONSULTAQR_URL is not set at that moment.
			this.Url = Environment.GetEnvironmentVariable("CONSULTAQR_URL") ?? "https://consultaqr.facturaelectronica.sat.gob.mx/ConsultaCFDIService.svc";
		}

		public event ConsultaCompletedEventHandler ConsultaCompleted;

		[SoapDocumentMethod("http://tempuri.org/IConsultaCFDIService/Consulta", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
		public Acuse Consulta(string expresionImpresa)
		{
			object[] results = this.Invoke("Consulta", new object[] { expresionImpresa });
			// Invoke blocks until the response arrives and returns its out values; the first is
			// the ConsultaResult element, read as an Acuse.
			return ((Acuse)(results[0]));
		}

		/// <summary>
		/// The userState comes back unchanged as e.UserState in ConsultaCompleted, so a caller with
		/// several calls in flight can match each answer to its request.
		/// </summary>
		public void ConsultaAsync(string expresionImpresa, object userState)
		{
			if ((this.ConsultaOperationCompleted == null))
			{
				this.ConsultaOperationCompleted = new SendOrPostCallback(this.OnConsultaOperationCompleted);
			}
			this.InvokeAsync("Consulta", new object[] { expresionImpresa }, this.ConsultaOperationCompleted, userState);
		}

		private void OnConsultaOperationCompleted(object arg)
		{
			// With no handler attached, the finished call's result is dropped.
			if ((this.ConsultaCompleted != null))
			{
				InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
				this.ConsultaCompleted(this, new ConsultaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
	}

	[XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio")]
	public partial class Acuse
	{
		/// <summary>
		/// Read from the element of the same name in the namespace given on XmlType; a missing
		/// element leaves the field null.
		/// </summary>
		public string CodigoEstatus;

		public string Estado;
	}

	public delegate void ConsultaCompletedEventHandler(object sender, ConsultaCompletedEventArgs e);

	public partial class ConsultaCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		internal ConsultaCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public Acuse Result
		{
			get
			{
				// Throws InvalidOperationException for a cancelled call and a
				// TargetInvocationException wrapping Error for a failed one, so check those two
				// before reading Result.
				this.RaiseExceptionIfNecessary();
				return ((Acuse)(this.results[0]));
			}
		}
	}
}
