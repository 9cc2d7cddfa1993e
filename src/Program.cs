/*
 * Entry point that parses the arguments with ArgumentCheck and runs the chosen mode. The modes are
 * sending a wake-up packet, looking up a MAC address by hostname or IP, or scanning an address
 * range into a file. Invalid input prints any error message and then the help text.
 */
using System;
using System.IO;
using System.Net;

namespace NasControl
{
	
	internal class Program
	{
		
		private static int Main(string[] args)
		{
			ArgumentCheck check = ArgumentCheck.Create(args);
			if (check.Result == CheckResult.Invalid) {
				if (check.ErrorMessage != null) {
					Console.WriteLine(check.ErrorMessage);
				}
				Console.Write(ArgumentCheck.HelpText);
				return 1;
			}
			if (check.Result == CheckResult.WakeUp) {
				WakeUpClient client = new WakeUpClient(check.Mac, check.Ip, check.Port);
				client.Wake();
				return 1;
			}
			if (check.Result == CheckResult.RequestHost) {
				MacAddress mac = MacAddress.FromHostName(check.HostName);
				if (mac != null) {
					Console.WriteLine(mac);
					return 1;
				}
				Console.WriteLine("Could not retrieve MAC-address from host {0}", check.HostName);
				return 0;
			}
			if (check.Result == CheckResult.RequestIP) {
				MacAddress mac = MacAddress.FromIP(check.Ip);
				if (mac != null) {
					Console.WriteLine(mac);
					return 1;
				}
				Console.WriteLine("Could not retrieve MAC-address from IP-address {0}", check.Ip);
				return 0;
			}
			if (check.Result == CheckResult.Scan) {
				IPRange range = new IPRange(check.StartIp, check.StopIp);
				// Each address is printed and appended to the file. The file is reopened in append
				// mode for each address, so earlier lines and any existing content are kept; a
				// write failure stops the scan with 0.
				foreach (IPAddress ip in range) {
					string hostname = MacAddress.RequestHostName(ip);
					MacAddress mac = MacAddress.FromIP(ip);
					Console.WriteLine("{0}; {1}; {2}", ip, hostname, mac);
					try {
						using (StreamWriter file = new StreamWriter(check.ScanFile.FullName, true)) {
							file.WriteLine("{0}; {1}; {2}", ip, hostname, mac);
						}
					}
					catch (IOException exception) {
						Console.WriteLine(exception.Message);
						return 0;
					}
				}
				return 1;
			}
			// Only ShowHelp reaches this point, since every other result returns above.
			Console.Write(ArgumentCheck.HelpText);
			return 0;
		}
	}
}
