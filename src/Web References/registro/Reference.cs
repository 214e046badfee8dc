// Web reference to the device registration service, in the form wsdl.exe writes; its address comes from REGISTRO_URL.
namespace QrSample.registro
{
	using System;
	using System.ComponentModel;
	using System.Threading;
	using System.Web.Services;
	using System.Web.Services.Protocols;

	[WebServiceBinding(Name = "ServicioSoap", Namespace = "http://tempuri.org/")]
	public partial class Servicio : SoapHttpClientProtocol
	{
		/// <summary>
		/// Made on the first registroAsync call and reused for the later ones.
		/// </summary>
		private SendOrPostCallback registroOperationCompleted;

		public Servicio()
		{
			// Unlike the query client, there is no fallback address: with REGISTRO_URL unset this
			// assigns null, so the variable has to be set before any call.
			this.Url = Environment.GetEnvironmentVariable("REGISTRO_URL");
		}

		public event registroCompletedEventHandler registroCompleted;

		[SoapDocumentMethod("http://tempuri.org/registro", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
		public string[] registro(string id_dispositivo, string tipo)
		{
			object[] results = this.Invoke("registro", new object[] { id_dispositivo, tipo });
			// Invoke blocks until the answer arrives; its first out value is registroResult, read
			// as an array of strings.
			return ((string[])(results[0]));
		}

		public void registroAsync(string id_dispositivo, string tipo)
		{
			if ((this.registroOperationCompleted == null))
			{
				this.registroOperationCompleted = new SendOrPostCallback(this.OnregistroOperationCompleted);
			}
			// No user state can be passed, so e.UserState is always null in registroCompleted and
			// overlapping calls can't be matched to their answers.
			this.InvokeAsync("registro", new object[] { id_dispositivo, tipo }, this.registroOperationCompleted, null);
		}

		private void OnregistroOperationCompleted(object arg)
		{
			if ((this.registroCompleted != null))
			{
				InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
				this.registroCompleted(this, new registroCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
	}

	public delegate void registroCompletedEventHandler(object sender, registroCompletedEventArgs e);

	public partial class registroCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		internal registroCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public string[] Result
		{
			get
			{
				// Throws, as the query client's Result does, when the call failed or was
				// cancelled.
				this.RaiseExceptionIfNecessary();
				return ((string[])(this.results[0]));
			}
		}
	}
}
