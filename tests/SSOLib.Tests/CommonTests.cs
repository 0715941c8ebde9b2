/*
 * Checks the static helpers on Common against a fake web context: string length and truncation
 * that count each Chinese character as two, percentage formatting, date parsing with a fallback
 * value, and the alert scripts written to the response. Tests that read output create a new
 * WebContext first and then read its Output after the calls.
 */
using System;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class CommonTests
	{
		public CommonTests()
		{
			// xUnit builds a new instance for each test, so Init runs before every test method.
			WebContext.Init();
		}

		[Fact]
		public void StringHelpersCountChineseAsTwo()
		{
			// "中文ab" counts 2+2+1+1 = 6. strleft stops before a character that would pass the
			// limit, so 4 keeps both Chinese characters and 5 adds one letter.
			Assert.Equal(6, Common.cnlength("中文ab"));
			Assert.Equal("中文", Common.strleft("中文ab", 4));
			Assert.Equal("中文a", Common.strleft("中文ab", 5));
			Assert.Equal("ab", Common.strleft("ab", 10));
			// 1 of 3 gives two decimals (33.33%), while an exact 1 of 2 drops the decimals (50%).
			Assert.Equal("33.33%", Common.GetPercent("1", "3"));
			Assert.Equal("50%", Common.GetPercent("1", "2"));
		}

		[Fact]
		public void DateHelpersFormatAndFallBack()
		{
			Assert.Equal("2024-03-05", Common.GetTimeStr("2024-3-5 10:20:30"));
			Assert.Equal("2024/03/05", Common.GetDate("2024/03/05 10:20:30"));
			Assert.True(Common.valCheckDateTime("2024-02-29"));
			Assert.False(Common.valCheckDateTime("2023-02-29"));
			Assert.Equal(new DateTime(2024, 2, 29), Common.GetDateTime("2024-02-29"));
			// An unparsable string falls back to the Unix epoch instead of throwing.
			Assert.Equal(new DateTime(1970, 1, 1), Common.GetDateTime("not a date"));
			Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}$", Common.GetNow());
		}

		[Fact]
		public void CheckMonthAndCheckDateTimeSendBackOnlyBadInput()
		{
			var web = new WebContext();
			// January and December sit at the edges of the valid month range, so these calls must
			// write nothing.
			Common.CheckMonth("2000-01", "月份错误");
			Common.CheckMonth("2000-12", "月份错误");
			Common.CheckDateTime("2000-12-31", "日期错误");
			Assert.Equal("", web.Output.ToString());

			// Month 13 writes the message alert followed by a step back in history.
			Common.CheckMonth("2000-13", "月份错误");
			Assert.Equal("<Script Language='JavaScript'>alert('月份错误');history.go(-1);</Script>", web.Output.ToString());

			// A fresh WebContext starts with empty Output, so the next assertion sees only the
			// date check's script.
			web = new WebContext();
			Common.CheckDateTime("2000-02-30", "日期错误");
			Assert.Contains("alert('日期错误');history.go(-1);", web.Output.ToString());
		}

		[Fact]
		public void AlertScriptsWriteTheMessageAndTheAction()
		{
			var web = new WebContext();
			Common.alertmesg_close("a");
			Common.alertmesg_reloadparent_close("b");
			Common.alertmesg_goto("c", "index.aspx");
			Common.alertmesg_parentgoto("d", "login.aspx");
			Common.alertmesg_back("e");
			Assert.Equal("<Script Language='JavaScript'>alert('a');window.close();</Script>"
				+ "<Script Language='JavaScript'>alert('b');window.opener.location.reload();window.close();</Script>"
				+ "<Script Language='JavaScript'>alert('c');location.href='index.aspx';</Script>"
				+ "<Script Language='JavaScript'>alert('d');parent.location.replace('login.aspx');</Script>"
				+ "<Script Language='JavaScript'>alert('e');history.go(-1);</Script>", web.Output.ToString());
		}
	}
}
