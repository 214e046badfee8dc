using System.Collections.Generic;

namespace QrSample
{
	/// <summary>
	/// Holds the observers that each push message is handed to.
	/// </summary>
	public class Subject
	{
		private List<IObserver> observers = new List<IObserver>();

		public void Register(IObserver obj)
		{
			observers.Add(obj);
		}

		public void Unregister(IObserver obj)
		{
			observers.Remove(obj);
		}

		public void Clear()
		{
			observers.Clear();
		}

		public void Notify(string msg)
		{
			foreach (IObserver obj in observers)
			{
				obj.OnMessage(msg);
			}
		}
	}
}
