/*
 * Parses the command-line arguments into one of the CheckResult modes and holds the values that
 * mode needs. Create makes an instance with defaults (broadcast address, port 9) and runs Execute.
 * Execute tries each accepted argument shape in turn and stops at the first match; anything else
 * ends as Invalid. The getters expose only the fields that belong to the chosen mode and throw
 * NotSupportedException otherwise, so callers must read Result first.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace NasControl
{
	
	internal enum CheckResult
	{
		Invalid = 0,
		WakeUp,
		RequestIP,
		RequestHost,
		Scan,
		ShowHelp
	}
	
	
	internal sealed class ArgumentCheck
	{
		
		private MacAddress myMac;
		
		private IPAddress myIp;
		
		private ushort myPort;
		
		private string myHostName;
		
		private CheckResult myResult;
		
		private IPAddress myStartIp;
		
		private IPAddress myStopIp;
		
		private string myPath;
		
		private string myErrorMessage;
		
		
		/// <summary>
		/// These defaults stay in place when a wake-up command leaves out the IP or the port,
		/// because parsing overwrites them only in the branch that supplies them.
		/// </summary>
		private ArgumentCheck()
		{
			this.myResult = CheckResult.Invalid;
			this.myIp = IPAddress.Broadcast;
			this.myPort = 9;
			return;
		}
		
		public CheckResult Result
		{
			get
			{
				return this.myResult;
			}
		}
		
		/// <summary>
		/// Each getter here is valid only for the modes it tests, so values left behind by a failed
		/// parse attempt in another branch can't be read.
		/// </summary>
		public MacAddress Mac
		{
			get
			{
				if (this.myResult == CheckResult.WakeUp) {
					return this.myMac;
				}
				throw new NotSupportedException();
			}
		}
		
		public IPAddress Ip
		{
			get
			{
				// Ip serves both WakeUp and RequestIP because both modes parse their address into
				// the same field.
				if ((this.myResult == CheckResult.WakeUp) || (this.myResult == CheckResult.RequestIP)) {
					return this.myIp;
				}
				throw new NotSupportedException();
			}
		}
		
		public ushort Port
		{
			get
			{
				if (this.myResult == CheckResult.WakeUp) {
					return this.myPort;
				}
				throw new NotSupportedException();
			}
		}
		
		public string HostName
		{
			get
			{
				if (this.myResult == CheckResult.RequestHost) {
					return this.myHostName;
				}
				throw new NotSupportedException();
			}
		}
		
		public string ErrorMessage
		{
			get
			{
				if (this.myResult == CheckResult.Invalid) {
					return this.myErrorMessage;
				}
				throw new NotSupportedException();
			}
		}
		
		public FileInfo ScanFile
		{
			get
			{
				if (this.myResult == CheckResult.Scan) {
					// A new FileInfo is built on every read from the full path that Execute
					// settled.
					return new FileInfo(this.myPath);
				}
				throw new NotSupportedException();
			}
		}
		
		public IPAddress StartIp
		{
			get
			{
				if (this.myResult == CheckResult.Scan) {
					return this.myStartIp;
				}
				throw new NotSupportedException();
			}
		}
		
		public IPAddress StopIp
		{
			get
			{
				if (this.myResult == CheckResult.Scan) {
					return this.myStopIp;
				}
				throw new NotSupportedException();
			}
		}
		
		/// <summary>
		/// The help text is static so it can be printed whatever the parse outcome; Program shows
		/// it for Invalid and for the help switch.
		/// </summary>
		public static string HelpText
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendLine();
				builder.AppendLine(@"WOL - Wakeup computers on the lan which support wakeup-on-lan");
				builder.AppendLine(@"Valid arguments:");
				builder.AppendLine();
				builder.AppendLine(@"-?");
				builder.AppendLine(@" Displays this helptext");
				builder.AppendLine();
				builder.AppendLine(@"[mac]");
				builder.AppendLine(@"[mac] [ip]");
				builder.AppendLine(@"[mac] [port]");
				builder.AppendLine(@"[mac] [ip] [port]");
				builder.AppendLine(@" Performs a wakeup-on-lan package being sent across the network");
				builder.AppendLine(@" [mac] is the MAC-address of the computer to awake");
				builder.AppendLine(@" Use hex format like xx:xx:xx:xx:xx:xx or xx-xx-xx-xx-xx-xx");
				builder.AppendLine(@" [ip] is the IP-address where the signal is sent to");
				builder.AppendLine(@" If not given, an IP Broadcast is sent");
				builder.AppendLine(@" [port] is the port where the signal is sent to");
				builder.AppendLine(@" If not given, port 9 is used, valid range: 0-65535");
				builder.AppendLine();
				builder.AppendLine(@"-request [host ip]");
				builder.AppendLine(@"-request [hostname]");
				builder.AppendLine(@" Requests the MAC-address of the computer with the given");
				builder.AppendLine(@" IP-address or hostname, only works on windows systems");
				builder.AppendLine();
				builder.AppendLine(@"-scan [start ip] [stop ip] [filename]");
				builder.AppendLine(@" Requests all computers in a specific IP-Range for their");
				builder.AppendLine(@" hostnames and MAC-Adresses. The resultlist is written into a file,");
				builder.AppendLine(@" only works on windows systems");
				builder.AppendLine(@" [start ip] and [stop ip] define the IP-Range to scan");
				builder.AppendLine(@" The 1st and the 2nd byte of the start and the stop IP must be equal,");
				builder.AppendLine(@" for example 192.168.5.1 - 192.168.10.128 is valid");
				builder.AppendLine(@" [filename] is the path and the name of the result textfile");
				builder.AppendLine();
				return builder.ToString();
			}
		}
		
		public static ArgumentCheck Create(string[] arguments)
		{
			ArgumentCheck check = new ArgumentCheck();
			check.Execute(arguments);
			return check;
		}
		
		/// <summary>
		/// Each branch is chosen by argument count and the first argument, then sets myResult and
		/// returns. Every path that drops out of the branches ends at the Invalid assignment at the
		/// bottom, including null or empty arguments and unsupported counts.
		/// </summary>
		private void Execute(string[] arguments)
		{
			if (arguments != null) {
				if (arguments.Length > 0) {
					// Help switches match without regard to case, so "-HELP" is accepted as well.
					if ((arguments.Length == 1) && (IsHit(arguments[0], "/?", "-?", "/help", "-help", "/h", "-h") == true)) {
						this.myResult = CheckResult.ShowHelp;
						return;
					}
					if (((arguments.Length == 1) && (MacAddress.IsValid(arguments[0]) == true)) == true) {
						this.myMac = new MacAddress(arguments[0]);
						this.myResult = CheckResult.WakeUp;
						return;
					}
					if (((arguments.Length == 2) && (MacAddress.IsValid(arguments[0]) == true)) == true) {
						// The second argument is tried as a port before it is tried as an IP address,
						// since a bare number such as "7" parses as an IP address too. The port is
						// kept only when it parses, so either form leaves the other field at its default.
						bool isPort = ushort.TryParse(arguments[1], out ushort port);
						if (((isPort == true) || (IPAddress.TryParse(arguments[1], out this.myIp) == true)) == true) {
							this.myMac = new MacAddress(arguments[0]);
							this.myPort = (isPort == true) ? port : this.myPort;
							this.myResult = CheckResult.WakeUp;
							return;
						}
					}
					else {
						if (((arguments.Length == 2) && (IsHit(arguments[0], "/r", "-r", "/request", "-request") == true)) == true) {
							if (IPAddress.TryParse(arguments[1], out this.myIp) == true) {
								this.myResult = CheckResult.RequestIP;
								return;
							}
							this.myHostName = arguments[1];
							this.myResult = CheckResult.RequestHost;
							return;
						}
					}
					if ((((arguments.Length == 3) && (MacAddress.IsValid(arguments[0]) == true)) && (IPAddress.TryParse(arguments[1], out this.myIp) == true)) && (ushort.TryParse(arguments[2], out this.myPort) == true)) {
						this.myMac = new MacAddress(arguments[0]);
						this.myResult = CheckResult.WakeUp;
						return;
					}
					if ((((arguments.Length == 4) && (IsHit(arguments[0], "/s", "-s", "/scan", "-scan") == true)) && (IPAddress.TryParse(arguments[1], out this.myStartIp) == true)) && (IPAddress.TryParse(arguments[2], out this.myStopIp) == true)) {
						try {
							// Relative paths resolve against the current directory. A path that
							// ends in a separator has no file name, so "C:\out\" becomes
							// "C:\out\wol.txt".
							this.myPath = Path.GetFullPath(arguments[3]);
							if (string.IsNullOrEmpty(Path.GetFileName(this.myPath)) == true) {
								this.myPath = Path.Combine(this.myPath, "wol.txt");
							}
							else {
								this.myPath = Path.GetFullPath(this.myPath);
							}
							// The target directory must already exist and the range must pass
							// IPRange.IsValid. Otherwise the result is Invalid with no error
							// message.
							if ((new FileInfo(this.myPath).Directory.Exists == true) && (IPRange.IsValid(this.myStartIp, this.myStopIp) == true)) {
								this.myResult = CheckResult.Scan;
								return;
							}
						}
						catch (Exception exception) {
							// Path errors, such as an illegal character, are kept as the message
							// Program prints before the help text. Control then falls through to
							// Invalid.
							this.myErrorMessage = exception.Message;
						}
					}
				}
			}
			this.myResult = CheckResult.Invalid;
			return;
		}
		
		/// <summary>
		/// Compares one argument against a list of switch spellings, ignoring case; a null argument
		/// matches none of them.
		/// </summary>
		private static bool IsHit(string compare, params string[] switches)
		{
			foreach (string name in switches) {
				if (string.Equals(compare, name, StringComparison.InvariantCultureIgnoreCase) == true) {
					return true;
				}
			}
			return false;
		}
	}
}
