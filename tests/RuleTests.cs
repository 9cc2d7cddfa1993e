/*
 * Checks the rules that the jobs build on by calling the types directly rather than the entry
 * point. It covers which wake-up argument forms fill in the address and the port, which MAC
 * strings pass, what a scan target and range must be, and the order in which a range walks its
 * addresses.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xunit;

namespace NasControl.Tests
{
	
	/// <summary>
	/// The parsing and range rules that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		
		[Fact]
		public void WakeUpFormsKeepTheDefaultsTheyDoNotGive()
		{
			ArgumentCheck check = ArgumentCheck.Create(new string[] { "01:23:45:67:89:ab" });
			Assert.Equal((IPAddress.Broadcast, (ushort)9), (check.Ip, check.Port));
			check = ArgumentCheck.Create(new string[] { "01:23:45:67:89:ab", "10.0.0.5" });
			Assert.Equal((IPAddress.Parse("10.0.0.5"), (ushort)9), (check.Ip, check.Port));
			// A lone number is taken as the port, not the address, so the broadcast address stays.
			check = ArgumentCheck.Create(new string[] { "01:23:45:67:89:ab", "7" });
			Assert.Equal((IPAddress.Broadcast, (ushort)7), (check.Ip, check.Port));
			check = ArgumentCheck.Create(new string[] { "01:23:45:67:89:ab", "10.0.0.5", "7" });
			Assert.Equal((IPAddress.Parse("10.0.0.5"), (ushort)7), (check.Ip, check.Port));
			// A second argument that is neither an address nor a number makes the whole check
			// invalid.
			Assert.Equal(CheckResult.Invalid, ArgumentCheck.Create(new string[] { "01:23:45:67:89:ab", "nonsense" }).Result);
		}
		
		[Fact]
		public void MacAddressFormsAreSixHexPairsWithOneSeparator()
		{
			Assert.True(MacAddress.IsValid("01:23:45:67:89:ab"));
			Assert.True(MacAddress.IsValid("0A-1B-2C-3D-4E-5F"));
			// Mixing ':' and '-' fails because the back-reference \1 makes every later separator
			// match the first one.
			Assert.False(MacAddress.IsValid("0A-1B-2C:3D-4E-5F"));
			Assert.False(MacAddress.IsValid("0A-1B-2C-3D-4E"));
			Assert.False(MacAddress.IsValid("0A-1B-2C-3D-4E-5G"));
			// ToString writes lower-case hex with ':' whatever separator was parsed.
			Assert.Equal("0a:1b:2c:3d:4e:5f", new MacAddress("0A-1B-2C-3D-4E-5F").ToString());
		}
		
		[Fact]
		public void ScanNeedsAnExistingFolderAndAValidRange()
		{
			string folder = Path.GetTempPath();
			ArgumentCheck check = ArgumentCheck.Create(new string[] { "-scan", "10.0.5.1", "10.0.10.128", folder });
			// A folder as target gets the file name wol.txt added.
			Assert.Equal(Path.Combine(folder, "wol.txt"), check.ScanFile.FullName);
			check = ArgumentCheck.Create(new string[] { "-scan", "10.0.5.1", "10.0.10.128", Path.Combine(folder, "no-such-folder", "wol.txt") });
			Assert.Equal((CheckResult.Invalid, null), (check.Result, check.ErrorMessage));
			// The ends differ in the second byte, which a range may not do.
			Assert.Equal(CheckResult.Invalid, ArgumentCheck.Create(new string[] { "-scan", "10.0.5.1", "10.1.5.1", folder }).Result);
			Assert.False(IPRange.IsValid(IPAddress.Parse("::1"), IPAddress.Parse("::2")));
		}
		
		[Fact]
		public void RangeRunsAcrossTheThirdByte()
		{
			// Start is 5<<8|254 = 1534 and stop is 6<<8|1 = 1537, so four addresses come out,
			// carrying into the third byte at 1536.
			IPRange range = new IPRange(IPAddress.Parse("10.0.5.254"), IPAddress.Parse("10.0.6.1"));
			List<string> walked = new List<string>();
			foreach (IPAddress ip in range) {
				walked.Add(ip.ToString());
			}
			Assert.Equal(new string[] { "10.0.5.254", "10.0.5.255", "10.0.6.0", "10.0.6.1" }, walked);
		}
	}
}
