using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace NasControl
{
	
	/// <summary>
	/// A MAC address of six bytes, written as six hex pairs split by ':' or by '-', with the look-ups
	/// that find the MAC address and host name of a computer on the LAN.
	/// </summary>
	internal sealed class MacAddress
	{
		
		private byte[] myBytes;
		
		
		public MacAddress(string mac)
		{
			this.myBytes = Array.ConvertAll(mac.Split(':', '-'), pair => Convert.ToByte(pair, 16));
			return;
		}
		
		private MacAddress(byte[] bytes)
		{
			this.myBytes = bytes;
			return;
		}
		
		public byte[] Bytes
		{
			get
			{
				return this.myBytes;
			}
		}
		
		public override string ToString()
		{
			return BitConverter.ToString(this.myBytes).Replace('-', ':').ToLowerInvariant();
		}
		
		public static bool IsValid(string mac)
		{
			return Regex.IsMatch(mac, @"^[0-9A-Fa-f]{2}([:-])[0-9A-Fa-f]{2}(\1[0-9A-Fa-f]{2}){4}$");
		}
		
		/// <summary>
		/// Asks the Windows IP helper for the MAC address of the computer at that IPv4 address, or null
		/// when there is none.
		/// </summary>
		public static MacAddress FromIP(IPAddress ip)
		{
			byte[] bytes = new byte[6];
			int length = bytes.Length;
			if (SendARP(BitConverter.ToInt32(ip.GetAddressBytes(), 0), 0, bytes, ref length) == 0) {
				return new MacAddress(bytes);
			}
			return null;
		}
		
		public static MacAddress FromHostName(string hostName)
		{
			try {
				foreach (IPAddress ip in Dns.GetHostAddresses(hostName)) {
					if (ip.AddressFamily == AddressFamily.InterNetwork) {
						return FromIP(ip);
					}
				}
			}
			catch (SocketException) {
			}
			return null;
		}
		
		public static string RequestHostName(IPAddress ip)
		{
			try {
				return Dns.GetHostEntry(ip).HostName;
			}
			catch (SocketException) {
				return string.Empty;
			}
		}
		
		[DllImport("iphlpapi.dll")]
		private static extern int SendARP(int destination, int source, byte[] mac, ref int length);
	}
}
