// Stand-in for Google Analytics' tracking library, an analytics service: it records nothing and sends nothing.
using Android.App;
using Android.Content;

namespace Google.Analytics.Tracking
{
	public class EasyTracker
	{
		public static EasyTracker GetInstance(Context context) => new EasyTracker();

		public void ActivityStart(Activity activity) { }
		public void ActivityStop(Activity activity) { }
	}

	public class GAServiceManager
	{
		public static GAServiceManager Instance = new GAServiceManager();

		public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) { }
	}
}
