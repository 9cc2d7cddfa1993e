using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NasControl.Tests
{
	
	/// <summary>
	/// Runs the program's jobs through its entry point, as a user starts them, on loopback only.
	/// </summary>
	public class ProgramTests
	{
		
		private static int Run(out string output, params string[] arguments)
		{
			StringWriter writer = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(writer);
			try {
				return (int)typeof(ArgumentCheck).Assembly.EntryPoint.Invoke(null, new object[] { arguments });
			}
			finally {
				Console.SetOut(console);
				output = writer.ToString();
			}
		}
		
		[Fact]
		public void HelpShowsTheHelpTextWithExitCodeZero()
		{
			Assert.Equal(0, Run(out string output, "-?"));
			Assert.Equal(ArgumentCheck.HelpText, output);
		}
		
		[Fact]
		public void InvalidArgumentsShowTheHelpTextWithExitCodeOne()
		{
			Assert.Equal(1, Run(out string output, "-h", "extra"));
			Assert.Equal(ArgumentCheck.HelpText, output);
		}
		
		[Fact]
		public void WakeUpSendsTheMagicPacket()
		{
			using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) {
				int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
				Assert.Equal(1, Run(out string output, "01:23:45:67:89:ab", "127.0.0.1", port.ToString()));
				IPEndPoint sender = null;
				byte[] packet = listener.Receive(ref sender);
				Assert.Equal(102, packet.Length);
				Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, packet[0..6]);
				for (int i = 6; i < 102; i += 6) {
					Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB }, packet[i..(i + 6)]);
				}
			}
		}
		
		[Fact]
		public void RequestSaysWhenNoMacAddressIsFound()
		{
			Assert.Equal(0, Run(out string output, "-request", "127.0.0.1"));
			Assert.Equal("Could not retrieve MAC-address from IP-address 127.0.0.1" + Environment.NewLine, output);
			// A name with an empty label is refused by the resolver itself, so no query leaves the
			// machine.
			Assert.Equal(0, Run(out output, "-request", "no-such-host..invalid"));
			Assert.Equal("Could not retrieve MAC-address from host no-such-host..invalid" + Environment.NewLine, output);
		}
		
		[Fact]
		public void ScanAppendsALineForEachAddress()
		{
			// Only 127.0.0.1 has a name in the hosts file; any other address would be looked up at
			// the name server, off loopback. RuleTests.RangeRunsAcrossTheThirdByte walks a longer range.
			string path = Path.GetTempFileName();
			try {
				Assert.Equal(1, Run(out string output, "-scan", "127.0.0.1", "127.0.0.1", path));
				Assert.Equal(new string[] { "127.0.0.1; localhost; " }, File.ReadAllLines(path));
				Assert.Equal(output, File.ReadAllText(path));
				Assert.Equal(1, Run(out output, "-scan", "127.0.0.1", "127.0.0.1", path));
				Assert.Equal(2, File.ReadAllLines(path).Length);
			}
			finally {
				File.Delete(path);
			}
		}
		
		[Fact]
		public void ScanWithAnEmptyFileNameShowsTheErrorAndTheHelp()
		{
			string[] arguments = new string[] { "-scan", "127.0.0.1", "127.0.0.3", "" };
			Assert.Equal(1, Run(out string output, arguments));
			Assert.Equal(ArgumentCheck.Create(arguments).ErrorMessage + Environment.NewLine + ArgumentCheck.HelpText, output);
		}
	}
}
