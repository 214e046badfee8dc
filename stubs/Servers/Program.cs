// Stand-in for the two remote SOAP services on 127.0.0.1: the tax authority's CFDI query service and the maker's device registration service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Servers
{
	public static class Program
	{
		static readonly XNamespace T = "http://tempuri.org/";
		// Each registration received: the device id and its tipo.
		public static List<string> Kept = new List<string>();

		public static void Main(string[] args)
		{
			Start(args.Length > 0 ? int.Parse(args[0]) : 8085);
			Thread.Sleep(Timeout.Infinite);
		}

		public static void Start(int port)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					try
					{
						var body = XDocument.Load(context.Request.InputStream);
						// Both services share one listener and are told apart only by path:
						// /registro.asmx goes to Registro and every other path goes to Consulta.
						string answer = context.Request.Url.AbsolutePath == "/registro.asmx" ? Registro(body) : Consulta(body);
						byte[] bytes = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + answer + "</s:Body></s:Envelope>");
						context.Response.ContentType = "text/xml; charset=utf-8";
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					catch (Exception)
					{
						context.Response.StatusCode = 500;
					}
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		// Looks the invoice up by re, rr, tt (as a number) and id in cfdi.txt: re|rr|tt|id|estado a line.
		static string Consulta(XDocument body)
		{
			string expression = body.Descendants(T + "expresionImpresa").First().Value;
			Dictionary<string, string> q = Regex.Matches(expression, "[?&](re|rr|tt|id)=([^&]*)").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
			string[] found = File.ReadLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cfdi.txt")).Select(l => l.Split('|'))
				.FirstOrDefault(f => f[0] == q["re"] && f[1] == q["rr"] && decimal.Parse(f[2], CultureInfo.InvariantCulture) == decimal.Parse(q["tt"], CultureInfo.InvariantCulture) && f[3] == q["id"]);
			return "<ConsultaResponse xmlns=\"http://tempuri.org/\"><ConsultaResult xmlns:a=\"http://schemas.datacontract.org/2004/07/Sat.Cfdi.Negocio.ConsultaCfdi.Servicio\"><a:CodigoEstatus>"
				+ (found != null ? "S - Comprobante obtenido satisfactoriamente." : "N - 602: Comprobante no encontrado.")
				+ "</a:CodigoEstatus><a:Estado>" + (found != null ? found[4] : "No Encontrado") + "</a:Estado></ConsultaResult></ConsultaResponse>";
		}

		static string Registro(XDocument body)
		{
			string registration = body.Descendants(T + "id_dispositivo").First().Value + " " + body.Descendants(T + "tipo").First().Value;
			Console.WriteLine("registro: " + registration);
			bool known = Kept.Contains(registration);
			Kept.Add(registration);
			return "<registroResponse xmlns=\"http://tempuri.org/\"><registroResult><string>" + (known ? "ya registrado" : "registrado") + "</string></registroResult></registroResponse>";
		}
	}
}
