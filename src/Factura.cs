/*
 * Looks up the scanned code held in the intent's "expresion" extra with the ConsultaCFDIService
 * web service and shows the result. OnCreate builds the screen and shows a modal progress dialog.
 * The first OnStart subscribes to push messages and, a second later, runs ejecutar on the UI
 * thread. ejecutar splits the extra into four parts and starts the asynchronous query with them,
 * and consultaCompleted fills the fields from those parts and from the returned Estado. After a
 * successful query it sends the push registration id once through Servicio, and registroCompleted
 * records that under "reg" in preferences; the progress dialog stays up until one of these steps
 * cancels it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Net;
using System.Threading;
using Android.Media;
using Java.Text;
using QrSample.consultaqr;
using Android.Nfc;
using QrSample.registro;
using PushSharp.Client;

namespace QrSample
{
    [Activity(Label = "Resultado de la validacion", NoHistory = true)]			
    public class Factura : Activity, IObserver
    {
        /// <summary>
        /// Modal progress dialog shown in OnCreate; ejecutar, consultaCompleted and
        /// registroCompleted close it on their ending branches.
        /// </summary>
        private ProgressDialog pd;
        private TextView emisor;
        private TextView receptor;
        private TextView total;
        private TextView folio;
        private TextView estado;
        private ConsultaCFDIService cs;

        /// <summary>
        /// Set after the first OnStart, so a later restart of the activity neither subscribes again
        /// nor repeats the query.
        /// </summary>
        private bool ready=false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.ValConsulta);
			this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Nosensor;

            pd = new ProgressDialog(this);
			pd.Show();
            pd.SetCancelable(false);
            pd.SetContentView(Resource.Layout.MyProgressDialog);

            Button button = FindViewById<Button>(Resource.Id.buttonC);
            button.SetTextColor(Color.White);
			button.Click += scan;

            Button button2 = FindViewById<Button>(Resource.Id.buttonC2);
            button2.SetTextColor(Color.White);
			button2.Click += exit;

            this.emisor = FindViewById<TextView>(Resource.Id.resulttext);
            this.receptor = FindViewById<TextView>(Resource.Id.resulttext2);
            this.total = FindViewById<TextView>(Resource.Id.resulttext3);
            this.folio = FindViewById<TextView>(Resource.Id.resulttext4);
            this.estado = FindViewById<TextView>(Resource.Id.resulttext5);

            this.cs = new ConsultaCFDIService();
            // Milliseconds, so the query gives up after 20 seconds.
            this.cs.Timeout = 20000;

		}

		protected override void OnStart()
		{
			base.OnStart();
            if (!ready)
            {
                PushHandlerService.Suscribe(this);
                // The one-second wait runs off the UI thread; ejecutar is then posted back to the
                // UI thread because it touches the dialog and shows toasts.
                Thread myThread = new Thread(() =>
                {
                    Thread.Sleep(1000);
                    RunOnUiThread(() =>
                    {
                        ejecutar();
                    });
                });
                myThread.Start();
                ready = true;
            }

            //Google Analytics
            Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStart(this);
			Google.Analytics.Tracking.GAServiceManager.Instance.SetLocalDispatchPeriod(5);
		}

		protected override void OnStop()
		{
			base.OnStop();
			Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStop(this);
		}

        private void scan(object sender, EventArgs eventArgs)
        {
			Intent myIntent = new Intent(this, typeof(QrScannerActivity));
			this.StartActivity(myIntent);
        }

		private void exit(object sender, EventArgs eventArgs)
		{
			// Ends the whole process rather than just this activity.
			OnDestroy();
            int procId = Android.OS.Process.MyPid();
            Android.OS.Process.KillProcess(procId);
            Finish();
		}

        public override bool DispatchKeyEvent(KeyEvent e)
        {
            // Back reopens the scanner; since true is returned for every key, no key event gets
            // default handling.
            if (e.Action == KeyEventActions.Down && e.KeyCode == Keycode.Back)
            {
                Intent myIntent = new Intent(this, typeof(QrScannerActivity));
                this.StartActivity(myIntent);
			}
            return true;
        }

        private void ejecutar()
        {
            bool smartphone = false;
            try
            {
                if (IsConnected())
				{
                    //CONSUMO DE WEB SERVICE
					string query = Intent.GetStringExtra("expresion");
                    
                    // Example: "?re=E1&rr=R1&tt=1234.5&id=F1" gives ["E1", "R1", "1234.5", "F1"].
                    // The empty piece before "?re=" is dropped, but any other text before it would
                    // add a fifth part.
                    string[] parame = query.Split(new string[] { "?re=", "&rr=", "&tt=", "&id=" }, StringSplitOptions.RemoveEmptyEntries);

                    // With any other number of parts the dialog closes and the fields stay blank,
                    // with no message.
                    if(parame.Length==4)
                    {
                        // The parts array goes in as the user state, and consultaCompleted reads it
                        // back to fill the fields.
                        this.cs.ConsultaCompleted+=consultaCompleted;
                        this.cs.ConsultaAsync(query, parame);
                    }
                    else
                    {
                        pd.Cancel();
                    }
				}
				else
				{
					pd.Cancel();
					Android.Widget.Toast.MakeText(this, "NO CUENTA CON CONEXION DE DATOS", Android.Widget.ToastLength.Long).Show();
				}
			}
			catch (Exception ex)
			{
                pd.Cancel();
                if (!smartphone)
				{
					Android.Widget.Toast.MakeText(this, "TIEMPO DE ESPERA AGOTADO, VERIFIQUE SU CONEXION DE DATOS", Android.Widget.ToastLength.Long).Show();
				}
				else
				{
					Android.Widget.Toast.MakeText(this, ex.Message, Android.Widget.ToastLength.Long).Show();
				}
			}
		}

        private void consultaCompleted(object sender, ConsultaCompletedEventArgs ev){
            try
            {
                if (!ev.Cancelled)
                {
                    // Index 0 goes to emisor, 1 to receptor, 2 is the total text and 3 goes to
                    // folio.
                    string[] userState = (string[])ev.UserState;

                    emisor.Text = userState[0];
                    receptor.Text = userState[1];
                    // Non-numeric text makes this constructor throw, and the catch shows the
                    // exception message as a toast.
                    Java.Math.BigDecimal tot = new Java.Math.BigDecimal(userState[2]);
                    DecimalFormatSymbols dfs = new DecimalFormatSymbols();
                    dfs.DecimalSeparator = '.';
                    dfs.GroupingSeparator = ',';
                    // Fixed separators keep the output independent of the device locale. With
                    // exactly two decimals, "1234.5" becomes "1,234.50" and the field shows
                    // "$1,234.50".
                    DecimalFormat df = new DecimalFormat("###,###.##", dfs);
                    df.MaximumFractionDigits = 2; df.MinimumFractionDigits = 2;
                    string forma = df.Format(tot);
                    total.Text = "$" + forma;
                    folio.Text = userState[3];

                    // If the call ended in an error, reading Result throws and the catch shows its
                    // message.
                    Acuse Ac = ev.Result;
                    estado.Text = Ac.Estado;

                    Android.Content.ISharedPreferences prefs = this.GetSharedPreferences(this.PackageName, FileCreationMode.Private);
					// 0 means the registration id has not been sent yet. registroCompleted stores
					// 1, and Notify's clearAndExit clears it back.
					int reg = prefs.GetInt("reg", 0);
					if (reg == 0)
					{
						string id_dispositivo = PushClient.GetRegistrationId(this);
						// With no registration id yet, nothing is sent and reg stays 0, so a later
						// successful query tries again.
						if (!string.IsNullOrEmpty(id_dispositivo))
						{
							Servicio rr = new Servicio();
							rr.Timeout = 20000;
                        	rr.registroCompleted += registroCompleted;
							rr.registroAsync(id_dispositivo, "1");
						}
						else
						{
							pd.Cancel();
						}
					}
					else
					{
						pd.Cancel();
					}
				}
				else
				{
					pd.Cancel();
					Android.Widget.Toast.MakeText(this, "TIEMPO DE ESPERA AGOTADO, VERIFIQUE SU CONEXION DE DATOS", Android.Widget.ToastLength.Long).Show();
				}
			}
			catch (Exception ex)
			{
				pd.Cancel();
				Android.Widget.Toast.MakeText(this, ex.Message, Android.Widget.ToastLength.Long).Show();
			}
        }

		private void registroCompleted(object sender, registroCompletedEventArgs ev)
		{
			try
			{
                if (!ev.Cancelled)
                {
                    // Result is read before reg is written, so a failed registration throws into
                    // the catch and reg stays 0.
                    string[] userState = ev.Result;
                    Android.Content.ISharedPreferences prefs = this.GetSharedPreferences(this.PackageName, FileCreationMode.Private);
					Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
					editor.PutInt("reg", 1);
					editor.Commit();
                }
					// Closes the dialog whether or not the registration was cancelled.
					pd.Cancel();
			}
			catch
			{
				pd.Cancel();
			}
		}

		private bool IsConnected()
		{
			bool connected = false;

			ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);

			// No active network counts as not connected.
			if (connectivityManager.ActiveNetworkInfo != null)
			{
				connected = connectivityManager.ActiveNetworkInfo.IsConnected;
			}
			return connected;
		}

        public void OnMessage(string msg)
        {
			// The dialog and sound are built on the UI thread, since this may be called from the
			// push service.
			RunOnUiThread(() =>
			{
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
				alert.SetTitle("Factura Light dice:");
				alert.SetMessage(msg);
                alert.SetCancelable(false);
				alert.SetPositiveButton("ACEPTAR", (senderAlert, args)=>{
				});
				Dialog d = alert.Create();
				d.Show();

                MediaPlayer mediaPlayer = MediaPlayer.Create(this, Resource.Raw.notify);
				// Frees the player once the sound has finished.
				mediaPlayer.Completion += delegate { mediaPlayer.Release(); };
				mediaPlayer.Start();
			});
        }
    }
}
