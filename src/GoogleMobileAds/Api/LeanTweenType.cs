#if UNITY_5_4_OR_NEWER
using UnityEngine.Events;
#endif

public enum EaseType{
	EaseInQuad, 
	EaseOutQuad,
	EaseInOutQuad,
	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
	Linear,
	Spring,
	EaseInBounce,
	EaseOutBounce,
	EaseInOutBounce,
	EaseInBack,
	EaseOutBack,
	EaseInOutBack,
	EaseInElastic,
	EaseOutElastic,
	EaseInOutElastic,
}

public enum LoopType{
	None,
	Loop,
	PingPong
}
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        /// <summary>
        /// Positions a banner ad at the top of the screen.
        /// </summary>
        Top,
        /// <summary>
        /// Positions a banner ad at the bottom of the screen, above the soft buttons (if any)
        /// and keyboard.
        /// </summary>
        Bottom,
        /// <summary>
        /// Positions a banner ad at the top-left of the screen.
        /// </summary>
        TopLeft,
        /// <summary>
        /// Positions a banner ad at the top-right of the screen.
        /// </summary>
        TopRight,
        /// <summary>
        /// Positions a banner ad at the bottom-left of the screen.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// Positions a banner ad at the bottom-right of the screen.
        /// </summary>
        BottomRight,
        /// <summary>
        /// Centers a banner ad horizontally at the top of the screen.
        /// </summary>
        Center
    };


    /// <summary>
    /// The user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender is not known.
        /// </summary>
        Unknown,
        /// <summary>
        /// User is male.
        /// </summary>
        Male,
        /// <summary>
        /// User is female.
        /// </summary>
        Female
    }

    /// <summary>
    /// This enum defines the high-level categorizations of the native ad assets.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The ad will assume a custom template format.
        /// </summary>
        CustomTemplate
    }

}
