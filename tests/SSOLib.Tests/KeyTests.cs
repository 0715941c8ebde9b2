using System;
using System.Xml;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class KeyTests
	{
		public KeyTests()
		{
			TestDatabase.Load();
		}

		static string Hex(byte[] key)
		{
			return key == null ? null : Cryptogram.ByteArrayToHexString(key);
		}

		[Fact]
		public void VnetKeysAreWrittenReplacedAndKeptUntilTheOldOneExpires()
		{
			string first = Hex(KeyManager.GenerateVnetKEY()), second = Hex(KeyManager.GenerateVnetKEY()), id, oldId;
			Assert.NotEqual(first, second);
			Assert.Equal(Hex(KeyManager.GenerateVnetKEY("center")), Hex(KeyManager.GenerateVnetKEY("center")));

			string now = DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
			Assert.True(KeyManager.WriteVnetKEYtoDB(first, now, now, DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss")));
			Assert.Equal(first, Hex(KeyManager.ReadVnetKEYfromDB(out id)));
			Assert.Equal(6, id.Length);

			Assert.True(KeyManager.ReplaceVNetKEYtoDB("ZX", DateTime.Now, "K" + DateTime.Now.ToString("mmssf"), second, "01", DateTime.Now.AddHours(1)));
			Assert.Equal(second, Hex(KeyManager.ReadVnetKEYfromDB(out id)));
			Assert.Equal(first, Hex(KeyManager.ReadOldVnetKEYfromDB(out oldId)));
			Assert.NotEqual(id, oldId);

			KeyManager.ActiveVnetKEY(null, null);
			Assert.Equal(second, Hex(KeyManager.VnetKEY));

			DVAPException e = Assert.Throws<DVAPException>(() => KeyManager.WriteVnetKEYtoDB(first, "not a date", now, now));
			Assert.Equal(-51, e.ExceptionID);
			Assert.Contains("not a date", e.ExceptionMessage);
		}

		[Fact]
		public void SPKeysAreGeneratedActivatedAndExpired()
		{
			Assert.True(KeyManager.GenerateSPKEY("SP000004", "2026-01-01", "2036-01-01"));
			string sequence = TestDatabase.Scalar("select max(SequenceID) from dbo.SpKeyHistory where SPID = 'SP000004'").ToString();
			XmlDocument key = new XmlDocument();
			key.LoadXml(KeyManager.GetSPKEYString(sequence));
			string value = key.DocumentElement.GetAttribute("Value");
			Assert.Equal("SP000004", key.DocumentElement.GetAttribute("SPID"));
			Assert.Equal(48, value.Length);
			Assert.Equal("", KeyManager.GetSPKEYString("999999"));

			Assert.False(KeyManager.ActiveSPKEY("SP000004", "00"));
			Assert.True(KeyManager.ActiveSPKEY("SP000004", value));
			Assert.Null(KeyManager.GetSPKEY("SP000004"));
			KeyManager.UpdateSPKEYS(null, null);
			Assert.Equal(value, Hex(KeyManager.GetSPKEY("SP000004")));

			Assert.True(KeyManager.ExpireSPKEY(sequence));
			KeyManager.UpdateSPKEYS(null, null);
			Assert.Null(KeyManager.GetSPKEY("SP000004"));

			Assert.True(KeyManager.MatchingSPID("SP000001"));
			Assert.False(KeyManager.MatchingSPID("SP000003"));
			Assert.False(KeyManager.MatchingSPID("SP000009"));
		}
	}
}
