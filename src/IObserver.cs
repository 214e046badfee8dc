namespace QrSample
{
	/// <summary>
	/// A screen that is handed the text of each push message.
	/// </summary>
	public interface IObserver
	{
		void OnMessage(string msg);
	}
}
