/*
 * Declares an enum with eight named site values and no data attached to them.
 */
using UnityEngine;

public enum KSPSiteType {
	KSPSTORE,
	SPACEPORT,
	FACEBOOK,
	TWITTER,
	YOUTUBE,
	REDDIT,
	TWITCH,
	FORUMS
}
