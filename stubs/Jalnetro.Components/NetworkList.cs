// Stand-in for the Windows Network List Manager interop (NETWORKLIST): internet connectivity from the
// .NET network information classes.
using System;
using System.Net.NetworkInformation;

namespace NETWORKLIST
{
	[Flags]
	public enum NLM_CONNECTIVITY
	{
		NLM_CONNECTIVITY_DISCONNECTED = 0,
		NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 0x1,
		NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 0x2,
		NLM_CONNECTIVITY_IPV4_SUBNET = 0x10,
		NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x20,
		NLM_CONNECTIVITY_IPV4_INTERNET = 0x40,
		NLM_CONNECTIVITY_IPV6_SUBNET = 0x100,
		NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x200,
		NLM_CONNECTIVITY_IPV6_INTERNET = 0x400
	}

	public delegate void INetworkEvents_NetworkConnectivityChangedEventHandler(Guid networkId, NLM_CONNECTIVITY newConnectivity);

	public class NetworkListManager
	{
		public NetworkListManager()
		{
			NetworkChange.NetworkAvailabilityChanged += (s, e) =>
				NetworkConnectivityChanged?.Invoke(Guid.Empty, e.IsAvailable ? NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET : NLM_CONNECTIVITY.NLM_CONNECTIVITY_DISCONNECTED);
		}

		public event INetworkEvents_NetworkConnectivityChangedEventHandler NetworkConnectivityChanged;

		public bool IsConnectedToInternet
		{
			get { return NetworkInterface.GetIsNetworkAvailable(); }
		}
	}
}
