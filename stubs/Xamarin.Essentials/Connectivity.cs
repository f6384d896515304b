// Stand-in for Xamarin.Essentials: the network the phone reaches, read from the machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
	public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

	public static class Connectivity
	{
		// Set by the host to take the phone off the network (None) or back (null: the machine's own state).
		public static NetworkAccess? Simulated { get; set; }

		public static NetworkAccess NetworkAccess => Simulated ?? Measure();

		// An interface that is up with a gateway reaches the internet; one that is up without a gateway, or only the
		// loopback (where the club's server may run beside the phone), reaches the local network.
		static NetworkAccess Measure()
		{
			NetworkInterface[] interfaces;
			try
			{
				interfaces = NetworkInterface.GetAllNetworkInterfaces();
			}
			catch (NetworkInformationException)
			{
				return NetworkAccess.Unknown;
			}

			var up = interfaces.Where(i => i.OperationalStatus == OperationalStatus.Up || i.NetworkInterfaceType == NetworkInterfaceType.Loopback).ToList();
			if (up.Count == 0)
				return NetworkAccess.None;

			foreach (var i in up.Where(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback))
			{
				try
				{
					if (i.GetIPProperties().GatewayAddresses.Count > 0)
						return NetworkAccess.Internet;
				}
				catch (NetworkInformationException)
				{
				}
			}

			return NetworkAccess.Local;
		}
	}
}
