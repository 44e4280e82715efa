// Stand-in for the tracking SDK's public entry class Nex8Tracking.Tracker: the piece that joins the
// SDK parts already in src/Nex8Tracking. It hands every call to the ITracking that
// TrackingInterfaceFactory creates (here its logging Stub); it sends nothing anywhere.
using Nex8Tracking.Internal.Native;

namespace Nex8Tracking
{
	public sealed class Tracker
	{
		private static Tracker instance;

		private readonly ITracking tracking;

		private Tracker()
		{
			tracking = TrackingInterfaceFactory.CreateTrackingInterface();
		}

		public static Tracker Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Tracker();
				}
				return instance;
			}
		}

		public void StartSession()
		{
			tracking.StartSession();
		}

		public void EndSession()
		{
			tracking.EndSession();
		}
	}
}
