/*
 * Declares service status values and two flags enums whose None is zero, so notification kinds
 * combine by bitwise OR.
 */
namespace AdColony
{
	public enum PubServicesStatusType {
		Unknown,
		Unavailable,
		Connecting,
		Available,
		Invisible,
		Maintenance,
		Disabled,
		Banned
	}

	[System.Flags]
	public enum PubServicesNotificationType {
		None,
	    Toast,
	    Modal
	};

	[System.Flags]
	public enum PubServicesPushNotificationType {
		None,
	    Badge,
	    Sound,
	    Alert = 4
	};
}
