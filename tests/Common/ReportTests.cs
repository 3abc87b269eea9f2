/*
 * Checks that Analytics.PackJSON writes each report as one JSON object on its own line. Each line
 * carries the analytics version, the extra fields added by a callback, the report's public fields
 * and its time in UTC ISO form. Kill is a sample report, and KillAnalytics exposes PackJSON with a
 * fixed user field.
 */
using Common.Analytics;
using Common.Debug;
using System;
using System.Collections.Generic;
using System.Text.Json;
using Xunit;

namespace Tests.Common
{
	public class ReportTests
	{
		class Kill : Report
		{
			public string weapon;
			public int distance;
		}

		class KillAnalytics : Analytics<KillAnalytics>
		{
			public KillAnalytics() : base(new Logger(10)) { }
			/// <summary>
			/// The callback appends raw JSON text, here "user":7, into every line.
			/// </summary>
			public string Pack(List<Kill> kills) { return PackJSON(kills, sb => sb.Append("\"user\":7")); }
		}

		[Fact]
		public void EachReportIsOneJsonLine()
		{
			var analytics = new KillAnalytics { version = "1.2" };
			var time = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
			// The weapon name holds quotes to check escaping; the second kill leaves weapon null
			// and time unset.
			var lines = analytics.Pack(new List<Kill> { new Kill { weapon = "ak \"47\"", distance = 12, time = time }, new Kill { distance = 3 } })
				.TrimEnd('\n').Split('\n');

			Assert.Equal(2, lines.Length);
			var first = JsonDocument.Parse(lines[0]).RootElement;
			Assert.Equal("1.2", first.GetProperty("version").GetString());
			Assert.Equal(7, first.GetProperty("user").GetInt32());
			Assert.Equal("ak \"47\"", first.GetProperty("weapon").GetString());
			Assert.Equal(12, first.GetProperty("distance").GetInt32());
			Assert.Equal("2021-03-04T05:06:07Z", first.GetProperty("time").GetString());
			// A null string field is left out of the line entirely rather than written as null.
			Assert.False(JsonDocument.Parse(lines[1]).RootElement.TryGetProperty("weapon", out _));
		}
	}
}
