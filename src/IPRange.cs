using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace NasControl
{
	
	/// <summary>
	/// The IPv4 addresses from a start to a stop address, both included, whose 1st and 2nd bytes are
	/// equal, so the range runs across the 3rd and 4th bytes only.
	/// </summary>
	internal sealed class IPRange
	{
		
		private byte[] myStart;
		
		private byte[] myStop;
		
		
		public IPRange(IPAddress start, IPAddress stop)
		{
			this.myStart = start.GetAddressBytes();
			this.myStop = stop.GetAddressBytes();
			return;
		}
		
		public static bool IsValid(IPAddress start, IPAddress stop)
		{
			if ((start.AddressFamily == AddressFamily.InterNetwork) && (stop.AddressFamily == AddressFamily.InterNetwork)) {
				byte[] first = start.GetAddressBytes();
				byte[] last = stop.GetAddressBytes();
				return ((first[0] == last[0]) && (first[1] == last[1]));
			}
			return false;
		}
		
		public IEnumerator<IPAddress> GetEnumerator()
		{
			int stop = (this.myStop[2] << 8) | this.myStop[3];
			for (int i = (this.myStart[2] << 8) | this.myStart[3]; i <= stop; i++) {
				yield return new IPAddress(new byte[] { this.myStart[0], this.myStart[1], (byte)(i >> 8), (byte)i });
			}
		}
	}
}
