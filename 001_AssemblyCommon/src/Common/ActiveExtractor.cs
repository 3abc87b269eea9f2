/*
 * An account's extractor item running in a numbered slot until endTime; one per account and slot.
 */
using ES;
using ES.Constraints;
using System;

namespace Common
{
	[Unique(new[]{"account", "slot"})]
	public struct ActiveExtractor : IComponent
	{
		[Refer("account")] public ulong account;
		[Refer ("items", "extract")] public ulong extract;
		public int slot;
		public DateTime endTime;
	}
}
