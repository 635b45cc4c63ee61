using UnityEngine;

public class Flick : MonoBehaviour {
	
	//## Áí½Þ×²Ù

	public enum TOUCH{
		COUNT_MAX	= 3		//ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ
	};

	/// <summary>
	/// 0 reads touches, 1 reads the mouse; starts in mouse mode until FlickInit is called.
	/// </summary>
	private int mode = 1;	//flickï¿½ï¿½ï¿½ï¿½ï¿½[ï¿½h
							// 0: ï¿½ï¿½ï¿½ï¿½
							// 1: ï¿½}ï¿½Eï¿½X

	private Math script_math;

	/// <summary>
	/// Base threshold; the flick tests require a horizontal delta above this plus 3, e.g. 4 + 3 = 7
	/// units per frame.
	/// </summary>
	private float DELTA = 4.0f;
	private float mouse_x;
	private float mouse_y;
	private float mouse_x_old;
	private float mouse_y_old;


	//ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ«Þ¯¸Ù ¼Þ¬ÛÊÞØ½Ä
	private float[] delta_buf_x = new float[(int)TOUCH.COUNT_MAX];		//FlickÙÄ¶
	private float[] delta_buf_y = new float[(int)TOUCH.COUNT_MAX];		//FlickÙÄ¶
	private float[] pos_buf_x = new float[(int)TOUCH.COUNT_MAX];		//ºÀÞ¼®İÄÞÆ
	private float[] pos_buf_y = new float[(int)TOUCH.COUNT_MAX];		//ºÀÞ¼®İÄÞÆ

	//20140401À®İtouchÒ²¯¸
	private Vector2[] delta_buf = new Vector2[(int)TOUCH.COUNT_MAX];
	private float[] delta_length_buf = new float[(int)TOUCH.COUNT_MAX];

	void Awake(){
		// Needs a Math component on the main camera; without it touch mode fails when it computes
		// lengths.
		this.script_math = Camera.mainCamera.GetComponent<Math>();
		
	}

	//## ½ÆØ¸é¢
	public void FlickInit(){
		this.mode = 0;
		
		//½ÆØ¸éÍÞ¯Ìß¸¼Ö°
		mouse_x = 0.0f;
		mouse_y = 0.0f;
		mouse_x_old = 0.0f;
		mouse_y_old = 0.0f;
		
	}

	//ÌÚ°¼®İÌ§ÛÏÆ±0	ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ½ÌßÀÞÙÓ°ÄÞÙ
	//ÌÚ°¼®İÌ§ÛÏÆ±1	ÏÀ½Ì§Û
	public void FlickCalcBefore(){

		//ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ
		if( mode == 0 ){

			int count;
			int i;

			//ÀÞ²ÝÃÞ×¥¶³Ý
			count = Input.touchCount;
			
			//ÀÞ²ÝÃÞ×¸Þ´Ýâ°é
			if( count > (int)TOUCH.COUNT_MAX ){
				// Caps the touch count so the fixed-size buffers are never indexed past their
				// three slots.
				count = (int)TOUCH.COUNT_MAX;
			}
			
			//ÀÞ²ÝÃÞ×¸Þ´Ý½ÑÊÌßÒ
			for(i=0; i<(int)TOUCH.COUNT_MAX; ++i){

				// Cleared every frame so touches that ended or did not move leave zero, not stale
				// data.
				this.delta_buf[i].x = 0.0f;
				this.delta_buf[i].y = 0.0f;
				this.delta_length_buf[i] = 0.0f;
			}
			
			//ÀÞ²ÝÃÞ×¸Þ´Ý½ÑÒ²¯¸
			for(i=0; i<count; ++i){
				
				//ÀÞ²ÝÃÞ×¸Þ´Ý½ÑÃÞ²
				if(
					( Input.GetTouch(i).phase == TouchPhase.Moved )
					||
					( Input.GetTouch(i).phase == TouchPhase.Began )
				){
					
				}
				else{
					//½ÎÞİÌ§ÛÏ
					continue;
				}
				

				//Ì×²ÆØ³ÃÞ²¶³Ý1¶¸
				if( i == 0 ){
					
					//ÀÞ²ÝÃÞ×¸Þ´Ý½ÑÃÞÌªÀ°ÊÞÙÎßÏÀ
					Vector2 work1 = Input.GetTouch(i).position;
					
					//ºÀÞ¼®İÄÞÆ
					this.pos_buf_x[0] = work1.x;
					// Only the first touch records a position, and only while it began or moved.
					this.pos_buf_y[0] = work1.y;


				}
				
				//ÜØ¸ÞÙÎÞ²½Ä(touchPointÒ²¯¸ + deltaÒ²¯¸):º³ºß½Ä°½Î°½ßÆ½Ä¸ÞÙÄ¶ - ±Ó³³ÔÏ°½ßÙÄ¶ = deltaÒ²¯¸
				//deltaÒ²¯¸ÓÃÛ°À°¼Þ°Ù¼äÞ½Ä
				this.delta_buf[i] = Input.GetTouch(i).deltaPosition;

				//ÌÞ½Ä¸½ÄÓÄÞÙ
				this.delta_length_buf[i] = this.script_math.CalcVectorLength2d(
						this.delta_buf[i].x
						,
						this.delta_buf[i].y
				);


			}

			// The flick getters read the first touch's move from the x and y buffers.
			this.delta_buf_x[0] = this.delta_buf[0].x;
			this.delta_buf_y[0] = this.delta_buf[0].y;
			
		}
		//ï¿½}ï¿½Eï¿½Xï¿½ï¿½ï¿½[ï¿½h
		else{
			
			//ï¿½}ï¿½Eï¿½Xï¿½ï¿½ï¿½Wï¿½æ“¾
			mouse_x = Input.mousePosition.x;
			mouse_y = Input.mousePosition.y;

			// While the button is held, the mouse fills the first slot as the first touch does:
			// its position and its move since the last frame.
			if( Input.GetMouseButton(0) ){
				this.pos_buf_x[0] = mouse_x;
				this.pos_buf_y[0] = mouse_y;
				this.delta_buf_x[0] = mouse_x - mouse_x_old;
				this.delta_buf_y[0] = mouse_y - mouse_y_old;
			}
		}
	}
	
	//ÌÚ°¼®İÌ§ÛÏÆ±0	ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ½ÌßÀÞÙÓ°ÄÞÙ
	//ÌÚ°¼®İÌ§ÛÏÆ±1	ÏÀ½Ì§Û
	//Óœ²ÜÀÑ­°ÌßÙÓ°ÄÞÙ
	public void FlickCalcAfter(){
		
		//ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ
		if( mode == 0 ){
			//ÀÞ²ÝÃÞ×¸Þ´Ý½Ñ¼³Ý¾²Ä°
			if( Input.touchCount == 0 ){
				//Ý½Ä
				this.delta_buf_x[0] = 0.0f;
				this.delta_buf_y[0] = 0.0f;
				//Ì×²Ãß½Ä
				this.delta_buf_x[1] = 0.0f;
				this.delta_buf_y[1] = 0.0f;
				//ÎŞ²Ãß½Ä
				this.delta_buf_x[2] = 0.0f;
				this.delta_buf_y[2] = 0.0f;
				
				//Ý½Ä
				this.pos_buf_x[0] = 0.0f;
				this.pos_buf_y[0] = 0.0f;
				//Ì×²Ãß½Ä
				this.pos_buf_x[1] = 0.0f;
				this.pos_buf_y[1] = 0.0f;
				//ÎŞ²Ãß½Ä
				this.pos_buf_x[2] = 0.0f;
				this.pos_buf_y[2] = 0.0f;
			}
		}
		//ï¿½}ï¿½Eï¿½Xï¿½ï¿½ï¿½[ï¿½h
		else{
			//ï¿½}ï¿½Eï¿½Xï¿½ï¿½ï¿½_ï¿½ä·¸ï¿½ï¿½ï¿½é‚©
			if ( ! Input.GetMouseButton(0) ) {
				//Ý½Ä
				this.delta_buf_x[0] = 0.0f;
				this.delta_buf_y[0] = 0.0f;
				//Ì×²Ãß½Ä
				this.delta_buf_x[1] = 0.0f;
				this.delta_buf_y[1] = 0.0f;
				//ÎŞ²Ãß½Ä
				this.delta_buf_x[2] = 0.0f;
				this.delta_buf_y[2] = 0.0f;
				
				//Ý½Ä
				this.pos_buf_x[0] = 0.0f;
				this.pos_buf_y[0] = 0.0f;
				//Ì×²Ãß½Ä
				this.pos_buf_x[1] = 0.0f;
				this.pos_buf_y[1] = 0.0f;
				//ÎŞ²Ãß½Ä
				this.pos_buf_x[2] = 0.0f;
				this.pos_buf_y[2] = 0.0f;
				
		
			}
		}
		
		//Óœ²ÜÀÑ­°ÌßÙ
		this.delta_buf_x[2] = this.delta_buf_x[1];
		this.delta_buf_y[2] = this.delta_buf_y[1];
		this.delta_buf_x[1] = this.delta_buf_x[0];
		this.delta_buf_y[1] = this.delta_buf_y[0];
	
		this.pos_buf_x[2] = this.pos_buf_x[1];
		this.pos_buf_y[2] = this.pos_buf_y[1];
		this.pos_buf_x[1] = this.pos_buf_x[0];
		this.pos_buf_y[1] = this.pos_buf_y[0];
		
		//ºÀÞ¼®İÓœ²Ü
		mouse_x_old = mouse_x;
		mouse_y_old = mouse_y;
		
	}

	//ÌÚ°¼®İÌ§ÛÏFlickÉ²½ÄÙ¶
	public float FlickDeltaX_Get(){
		return this.delta_buf_x[0];
	}
	//ÌÚ°¼®İÌ§ÛÏFlickÉ²½ÄÙ¶
	public float FlickDeltaY_Get(){
		return this.delta_buf_y[0];
	}
	
	//Xºß½Ä¼ó§·×
	public float TouchPosX_Get( int id ){
		
		// id must be 0 to 2; any other value throws.
		return this.pos_buf_x[ id ];
		
	}
	
	//Yºß½Ä¼ó§·×
	public float TouchPosY_Get( int id ){
		return this.pos_buf_y[ id ];
	}

	
	//ÌÚ°¼®İÌ§ÛÏFlickÅ°¼Ú·•Óİ¸Þ
	//¹Ş¯¸Iff
	public bool FlickRightFlgGet(){
		
		bool ret = false;
		
		float delta_x;
		float delta_y;
		
		// Fixed threshold of 4 + 3 = 7.
		delta_x = DELTA + 3.0f;
		
		
		//Xà²½ÄÙ¶Y²½ÄÙ¶ÉÀû½
		//Xà²½ÄÙ¶Y²½ÄÙ¶ÉÀÐÕ½
		delta_y = this.delta_buf_x[0];
		//Yà²½ÄÙ¶Y²½ÄÙ¶ÉÖ°
		if( delta_y < 0 ){
			delta_y *= -1.0f;
		}
		
		
		
		//X²½ÄÙ¶
		//Y²½ÄÙ¶
		if(
			//±Ó³Ù¸ÃÊÞ Ú¸
			( this.delta_buf_x[0] > delta_x )
			&&	//±Ó²Ç±Ó²
			( this.delta_buf_y[0] < delta_y )
			&&
			( this.delta_buf_y[0] > -delta_y )
		){
			ret = true;
		}
		
		return ret;
	}
	
	//ÌÚ°¼®İÌ§ÛÏFlickÅ°¼Ú·Ê×Ü¸Þ
	public bool FlickLeftFlgGet(){
		
		bool ret = false;
		
		float delta_x;
		float delta_y;
		
		delta_x = DELTA + 3.0f;
		
		//Xà²½ÄÙ¶Y²½ÄÙ¶ÉÀû½
		//Xà²½ÄÙ¶Y²½ÄÙ¶ÉÖ°
		delta_y = this.delta_buf_x[0];
		//Xà²½ÄÙ¶Y²½ÄÙ¶ÉÖ°
		if( delta_y < 0 ){
			delta_y *= -1.0f;
		}
		
		
		//X²½ÄÙ¶
		//Y²½ÄÙ¶
		if(
			//±Ó³Ù¸ÃÊÞ Ê×
			( this.delta_buf_x[0] < -delta_x )
			&&	//±Ó²Ç±Ó²
			( this.delta_buf_y[0] < delta_y )
			&&
			( this.delta_buf_y[0] > -delta_y )
		){
			ret = true;
		}
		
		return ret;
	}


}
