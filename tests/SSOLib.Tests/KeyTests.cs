/*
 * Exercises KeyManager against the test database. The central key is generated, written, replaced
 * and activated. SP keys are generated, activated and expired. A separate AppDomain shows both
 * caches recovering on the timer after the tables were missing at first use. Keys are compared as
 * hex strings through Hex. Tables that a test empties or renames are restored in finally blocks,
 * so later tests see the seed data.
 */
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
			// Null is passed through, so a missing key compares as null.
			return key == null ? null : Cryptogram.ByteArrayToHexString(key);
		}

		[Fact]
		public void VnetKeysAreWrittenReplacedAndKeptUntilTheOldOneExpires()
		{
			string first = Hex(KeyManager.GenerateVnetKEY()), second = Hex(KeyManager.GenerateVnetKEY()), id, oldId;
			Assert.NotEqual(first, second);
			Assert.Equal(Hex(KeyManager.GenerateVnetKEY("center")), Hex(KeyManager.GenerateVnetKEY("center")));

			// The timestamp is one second in the past, so the written key's start time has already
			// passed when it is read back.
			string now = DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
			Assert.True(KeyManager.WriteVnetKEYtoDB(first, now, now, DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss")));
			Assert.Equal(first, Hex(KeyManager.ReadVnetKEYfromDB(out id)));
			Assert.Equal(6, id.Length);

			// Replacing makes second the current key while first stays readable as the old key
			// under a different ID. The new ID is built from minutes, seconds and tenths of a
			// second so that runs do not repeat it.
			Assert.True(KeyManager.ReplaceVNetKEYtoDB("ZX", DateTime.Now, "K" + DateTime.Now.ToString("mmssf"), second, "01", DateTime.Now.AddHours(1)));
			Assert.Equal(second, Hex(KeyManager.ReadVnetKEYfromDB(out id)));
			Assert.Equal(first, Hex(KeyManager.ReadOldVnetKEYfromDB(out oldId)));
			Assert.NotEqual(id, oldId);

			// The timer handler loads the current database key into VnetKEY.
			KeyManager.ActiveVnetKEY(null, null);
			Assert.Equal(second, Hex(KeyManager.VnetKEY));

			// An unparsable date raises DVAPException -51, and its message carries the bad value.
			DVAPException e = Assert.Throws<DVAPException>(() => KeyManager.WriteVnetKEYtoDB(first, "not a date", now, now));
			Assert.Equal(-51, e.ExceptionID);
			Assert.Contains("not a date", e.ExceptionMessage);

			// The history is copied into a holding table and then emptied, so the read finds no
			// key and returns null. The finally block copies the rows back.
			TestDatabase.Execute("create table VnetKeyKept as select * from VnetKeyHistory; delete from VnetKeyHistory");
			try
			{
				Assert.Null(KeyManager.ReadVnetKEYfromDB(out id));
			}
			finally
			{
				TestDatabase.Execute("insert into VnetKeyHistory select * from VnetKeyKept; drop table VnetKeyKept");
			}
		}

		/// <summary>
		/// Created inside another AppDomain, where static fields start fresh, so the first use of
		/// KeyManager and LocalSPList happens there.
		/// </summary>
		public class FirstUse : MarshalByRefObject
		{
			public bool[] KnowsSP000001(bool refresh)
			{
				// With refresh set, both timer handlers run before the lookups, as the timers
				// would.
				if (refresh)
				{
					KeyManager.UpdateSPKEYS(null, null);
					LocalSPList.UpdateLocalSPList(null, null);
				}
				return new[] { KeyManager.GetSPKEY("SP000001") != null, LocalSPList.ValidateLocalSP("SP000001") };
			}
		}

		[Fact]
		public void KeysAndSPListComeOnTheTimerWhenTheDatabaseFailedAtFirstUse()
		{
			AppDomain domain = AppDomain.CreateDomain("FirstUse", null, AppDomain.CurrentDomain.SetupInformation);
			// The renamed tables make the first load in the new domain fail. They are renamed back
			// before the refresh, and the finally block renames any table that is still renamed.
			TestDatabase.Execute("alter table SpKeyHistory rename to SpKeyHistoryKept; alter table ServiceProvider rename to ServiceProviderKept");
			try
			{
				FirstUse first = (FirstUse)domain.CreateInstanceAndUnwrap(typeof(FirstUse).Assembly.FullName, typeof(FirstUse).FullName);
				Assert.Equal(new[] { false, false }, first.KnowsSP000001(false));
				TestDatabase.Execute("alter table SpKeyHistoryKept rename to SpKeyHistory; alter table ServiceProviderKept rename to ServiceProvider");
				// After the restore, one run of each handler makes both the key and the SP
				// available without a new domain.
				Assert.Equal(new[] { true, true }, first.KnowsSP000001(true));
			}
			finally
			{
				TestDatabase.Execute("alter table if exists SpKeyHistoryKept rename to SpKeyHistory; alter table if exists ServiceProviderKept rename to ServiceProvider");
				AppDomain.Unload(domain);
			}
		}

		[Fact]
		public void SPKeysAreGeneratedActivatedAndExpired()
		{
			Assert.True(KeyManager.GenerateSPKEY("SP000004", "2026-01-01", "2036-01-01"));
			// The newest SequenceID for SP000004 identifies the key that was just generated.
			string sequence = TestDatabase.Scalar("select max(SequenceID) from dbo.SpKeyHistory where SPID = 'SP000004'").ToString();
			XmlDocument key = new XmlDocument();
			key.LoadXml(KeyManager.GetSPKEYString(sequence));
			string value = key.DocumentElement.GetAttribute("Value");
			Assert.Equal("SP000004", key.DocumentElement.GetAttribute("SPID"));
			// The Value attribute holds the key as 48 hex digits. An unknown sequence gives an
			// empty string instead of XML.
			Assert.Equal(48, value.Length);
			Assert.Equal("", KeyManager.GetSPKEYString("999999"));

			// Activating with a wrong value fails. With the right value it succeeds, but GetSPKEY
			// stays null until UpdateSPKEYS reloads the cache.
			Assert.False(KeyManager.ActiveSPKEY("SP000004", "00"));
			Assert.True(KeyManager.ActiveSPKEY("SP000004", value));
			Assert.Null(KeyManager.GetSPKEY("SP000004"));
			KeyManager.UpdateSPKEYS(null, null);
			Assert.Equal(value, Hex(KeyManager.GetSPKEY("SP000004")));

			// Expiring by sequence removes the key from the cache at the next refresh.
			Assert.True(KeyManager.ExpireSPKEY(sequence));
			KeyManager.UpdateSPKEYS(null, null);
			Assert.Null(KeyManager.GetSPKEY("SP000004"));

			// SP000001 matches, while SP000003 and the unseeded SP000009 do not.
			Assert.True(KeyManager.MatchingSPID("SP000001"));
			Assert.False(KeyManager.MatchingSPID("SP000003"));
			Assert.False(KeyManager.MatchingSPID("SP000009"));
		}
	}
}
