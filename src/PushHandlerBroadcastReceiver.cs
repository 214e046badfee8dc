/*
 * Receives GCM message, registration and retry broadcasts, accepting only senders that hold the
 * C2DM SEND permission, and leaves their handling to the PushSharp base class typed with
 * PushHandlerService.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Java.Net;
using PushSharp.Client;

namespace QrSample
{
    [BroadcastReceiver(Permission="com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[]{"com.google.android.c2dm.intent.RECEIVE"},Categories=new string[]{"@PACKAGE_NAME@"})]
    [IntentFilter(new string[]{"com.google.android.c2dm.intent.REGISTRATION"},Categories=new string[]{"@PACKAGE_NAME@"})]
    [IntentFilter(new string[]{"com.google.android.gcm.intent.RETRY"},Categories=new string[]{"@PACKAGE_NAME@"})]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "PushSharp-GCM";

        public PushHandlerBroadcastReceiver()
        {
        }

        // Passed to the service constructor and to PushClient.Register in
        // PushHandlerService.Suscribe.
        public static String[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };

    }
}
