// Stand-in for the ad plug-in's AdvertisementHandler: plain, it shows no ad. Instantiate records the
// banner settings; EnableAds and DisableAds set the shown state and print "ads on" / "ads off" only
// when it changes.
using System;

public class AdvertisementHandler
{
	public enum AdvSize { Banner }
	public enum AdvOrientation { Horizontal, Vertical }
	public enum Position { Top, Center, Bottom }
	public enum AnimationInType { None, TopToBottom, BottomToTop, LeftToRight, RightToLeft }
	public enum AnimationOutType { None, Fade, TopToBottom, BottomToTop, LeftToRight, RightToLeft }
	public enum LevelOfDebug { None, Info, Warning, Error }

	public static string unitId { get; private set; }
	public static AdvSize size { get; private set; }
	public static bool shown { get; private set; }

	public static void Instantiate(string ad_unit_id, AdvSize adv_size, AdvOrientation orientation, Position position_x, Position position_y, bool instant_load, AnimationInType in_type, AnimationOutType out_type, LevelOfDebug debug_level)
	{
		unitId = ad_unit_id;
		size = adv_size;
	}

	public static void EnableAds()
	{
		if (!shown) Console.WriteLine("ads on");
		shown = true;
	}

	public static void DisableAds()
	{
		if (shown) Console.WriteLine("ads off");
		shown = false;
	}
}
