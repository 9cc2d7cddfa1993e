using System;
using System.Net;
using System.Net.Sockets;

namespace NasControl
{
	
	/// <summary>
	/// Sends the Wake-on-LAN packet for a MAC address to an IP address and port: 6 bytes 0xFF followed
	/// by the 6 MAC bytes 16 times, as one UDP datagram.
	/// </summary>
	internal sealed class WakeUpClient
	{
		
		private MacAddress myMac;
		
		private IPEndPoint myTarget;
		
		
		public WakeUpClient(MacAddress mac, IPAddress ip, ushort port)
		{
			this.myMac = mac;
			this.myTarget = new IPEndPoint(ip, port);
			return;
		}
		
		public void Wake()
		{
			byte[] packet = new byte[102];
			Array.Fill(packet, (byte)0xFF, 0, 6);
			for (int i = 6; i < packet.Length; i += 6) {
				Array.Copy(this.myMac.Bytes, 0, packet, i, 6);
			}
			using (UdpClient client = new UdpClient(this.myTarget.AddressFamily)) {
				// The default address is the broadcast address, which a socket may send to only when
				// it allows broadcasts.
				client.EnableBroadcast = true;
				client.Send(packet, packet.Length, this.myTarget);
			}
			return;
		}
	}
}
