using UnityEngine;

/// <summary>
/// Creates the banner on Start and enables it once on the first Update, so the enable call runs
/// only after every Start has finished.
/// </summary>
public class AdvertisementManager : MonoBehaviour {

	private bool init_flg;


	// Use this for initialization
	void Start () {
	
		AdvertisementHandler.Instantiate (
			"YOUR_ADMOB_UNIT_ID",								// AdMobUnitId
			AdvertisementHandler.AdvSize.Banner,				// AdvSize
			AdvertisementHandler.AdvOrientation.Horizontal,		// AdvOrientation
			AdvertisementHandler.Position.Center,				// position_x
			AdvertisementHandler.Position.Bottom,				// position_y
			false,												// instantLoad

			AdvertisementHandler.AnimationInType.None,			// animationInType
																// (None / TopToBottom / BottomToTop / LeftToRight / RightToLeft)

			AdvertisementHandler.AnimationOutType.Fade,			// animationOutType
																// (None / Fade / TopToBottom / BottomToTop / LeftToRight / RightToLeft)

			AdvertisementHandler.LevelOfDebug.None				// levelOfDebug
																// (None / Info / Warning / Error)
		);

	}
	
	// Update is called once per frame
	void Update () {
	

		// Guard flag so EnableAds runs once per component lifetime, not every frame.
		if( init_flg == false ){
			init_flg = true;
			AdvertisementHandler.EnableAds();
		}

	}

}
