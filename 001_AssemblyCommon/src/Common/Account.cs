/*
 * Declares the account component: a login and avatar URL with size limits, a session counter
 * defaulting to 0, and sign-up and last-login dates.
 */
using ES;
using ES.Constraints;
using System;
using ES.Definitions;
namespace Common
{
	public struct Account : IComponent
	{
		[Size(512)] public string login;
		[Size(2048)] public string avatarUrl;
		[Default(0, true)] public int sessionNum;
		[DontPack][CustomType("date")][Default( "now()::date", false)] public DateTime singupDate;
		[Default( "now()::date", false)][CustomType("date")][DontPack] public DateTime lastLoginDate;
	}
}
