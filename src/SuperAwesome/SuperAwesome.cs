using UnityEngine;

namespace SuperAwesome
{
    ///
    /// This enumeration holds the orientation constants used when showing ads:
    /// ANY, PORTRAIT or LANDSCAPE.
    ///
    public enum SAOrientation
    {
        /// <summary>
        /// ANY is 0, so an unset orientation defaults to ANY.
        /// </summary>
        ANY = 0,
        PORTRAIT = 1,
		LANDSCAPE = 2
    }

    /// <summary>
    /// Values are set explicitly; changing one changes what each number means.
    /// </summary>
    public enum SAEvent
    {
        adLoaded = 0,
		adFailedToLoad = 1,
		adAlreadyLoaded = 2,
		adShown = 3,
		adFailedToShow = 4,
		adClicked = 5,
		adEnded = 6,
		adClosed = 7
    }
    
    ///
    /// This enumeration holds the constatns needed for showing banners (mostly positioning), so that
    /// you can set where (top or bottom) on the screen your banner is going to show.
    ///
    public enum SABannerPosition
    {
        TOP = 0,
        BOTTOM = 1
    }

    /// <summary>
    /// This enumeration holds the available server configurations for SuperAwesome.
    /// </summary>
    public enum SAConfiguration
    {
        /// <summary>
        /// PRODUCTION is 0, so default(SAConfiguration) is production.
        /// </summary>
        PRODUCTION = 0,
        STAGING = 1
    }
}
