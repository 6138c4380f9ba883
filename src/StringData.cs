/*
 * Plain holder of string constants with no state or behavior, so shared names are written once and
 * referenced by identifier.
 */
using UnityEngine;

public class StringData
{
	public const string levelPassed = "levelpassed";

	public const string damageAk = "damageak";
	public const string damage3Pow = "damage3pow";
	public const string damageLaze = "damagelaze";
	public const string damageRocket = "damagerocket";

	/// <summary>
	/// Unlike the lowercase values around them, these keep mixed casing, so any string comparison
	/// against them must match it exactly.
	/// </summary>
	public const string fireRate3Pow = "fireRate3Pow";
	public const string fireRateLaze = "fireRateLaze";
	public const string fireRateRocket = "fireRateRocket";

	public const string capacity3Pow = "capacity3pow";
	public const string capacityLaze = "capacitylaze";
	public const string capacityRocket = "capacityrocket";

	public const string coinOfPlayer = "coinofplayer";
	public const string totalBoom= "totalBoom";

	public const string laze = "laze"; 
	/// <summary>
	/// The value is pow3, which does not match the identifier's spelling.
	/// </summary>
	public const string pow = "pow3"; 
	public const string rocket = "rocket"; 

	public const string char2 = "char2";
	public const string char3 = "char3";


}
