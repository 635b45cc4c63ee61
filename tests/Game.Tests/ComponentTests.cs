/*
 * Unit tests that each make a new Play, build a small scene from stub objects and check one part
 * of the game: UI helpers, the viewport, particle clean-up, flick and button input, debug helpers,
 * ground and wall hits, and the car on a bank and while paused. Objects made with new GameObject
 * join the stub's scene roots at once, so the frame loop and FindObjectsOfType see them. Where
 * frames must pass, a test calls Run with script lines such as "0.001 end" and checks the state
 * that results.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// Components that no script of the game drives, each run as the engine calls it.
public class ComponentTests
{
	/// <summary>
	/// Makes a new active root object of that name, so a script added here has its Awake run by the
	/// stub at once.
	/// </summary>
	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void Language_selection_keeps_its_items_and_sets_the_chosen_language()
	{
		Play p = new Play();
		UIPopupList list = Add<UIPopupList>("Languages");
		list.items.AddRange(new[] { "English", "Japanese" });
		list.gameObject.AddComponent<LanguageSelection>();
		p.Run("0.001 end");
		Assert.Equal(new List<string> { "English", "Japanese" }, list.items);
		// Setting value after the run must carry the choice into Localization.language.
		list.value = "Japanese";
		Assert.Equal("Japanese", Localization.language);
	}

	[Fact]
	public void Button_activate_shows_or_hides_its_target_on_a_click()
	{
		Play p = new Play();
		UIButtonActivate show = Add<UIButtonActivate>("Show");
		UIButtonActivate hide = Add<UIButtonActivate>("Hide");
		// This button has no target, so clicking it must leave the panel as it is.
		Add<UIButtonActivate>("Nothing");
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		show.target = panel;
		hide.target = panel;
		// With state false a click hides the target; the Show button keeps its default state,
		// which the first click must turn into an active panel.
		hide.state = false;
		p.Run("0 click Show", "0.001 end");
		Assert.True(panel.activeSelf);
		p.Run("0 click Nothing", "0.001 end");
		Assert.True(panel.activeSelf);
		p.Run("0 click Hide", "0.001 end");
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void Viewport_fits_its_camera_between_the_two_corners()
	{
		Play p = new Play();
		Camera eye = Add<Camera>("Eye");
		UIViewport view = eye.gameObject.AddComponent<UIViewport>();
		view.sourceCamera = eye;
		view.topLeft = new GameObject("TopLeft").transform;
		view.bottomRight = new GameObject("BottomRight").transform;
		// At depth 10 with a 60 degree view the half height is 10 tan 30.
		float h = 10 * (float)System.Math.Tan(30 * Mathf.Deg2Rad), w = h * 1280 / 720;
		// Each corner sits halfway to the view's edge, h/2 of the half height h and w/2 of the
		// half width w for the 1280/720 aspect, so the corners span the middle half of the screen:
		// rect x and y 0.25, width and height 0.5.
		view.topLeft.position = new Vector3(-w / 2, h / 2, 10);
		view.bottomRight.position = new Vector3(w / 2, -h / 2, 10);
		p.Run("0.001 end");
		Assert.Equal(0.25f, eye.rect.x, 3);
		Assert.Equal(0.25f, eye.rect.y, 3);
		Assert.Equal(0.5f, eye.rect.width, 3);
		Assert.Equal(0.5f, eye.rect.height, 3);
		Assert.Equal(0.5f, eye.orthographicSize, 3);
	}

	[Fact]
	public void Particle_system_object_goes_once_the_particles_are_gone()
	{
		Play p = new Play();
		AutoDestructParticleSystem smoke = Add<AutoDestructParticleSystem>("Smoke");
		p.Run("0.1 end");
		Assert.True(smoke.gameObject != null);
		// After Stop, the next short run must leave the object destroyed; the check relies on the
		// stub's == treating a destroyed object as null.
		smoke.particleSystem.Stop();
		p.Run("0.001 end");
		Assert.True(smoke.gameObject == null);
	}

	[Fact]
	public void Flick_reads_touches_or_the_mouse_and_reports_flicks()
	{
		Play p = new Play();
		Flick flick = p.Script<Flick>();
		Input.mousePosition = new Vector3(100, 50, 0);
		flick.FlickCalcBefore();
		flick.FlickCalcAfter();
		Input.mouseButtons.Add(0);
		// Held down, the mouse moves from x 100 to 90, so the delta is 90 - 100 = -10 and the
		// flick must count as left; y 52 is read at index 0, and after FlickCalcAfter x 90 is read
		// at index 1.
		Input.mousePosition = new Vector3(90, 52, 0);
		flick.FlickCalcBefore();
		Assert.True(flick.FlickLeftFlgGet());
		Assert.False(flick.FlickRightFlgGet());
		Assert.Equal(-10, flick.FlickDeltaX_Get());
		Assert.Equal(52, flick.TouchPosY_Get(0));
		flick.FlickCalcAfter();
		Assert.Equal(90, flick.TouchPosX_Get(1));

		flick.FlickInit();
		Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(300, 200), deltaPosition = new Vector2(8, -7) });
		flick.FlickCalcBefore();
		Assert.True(flick.FlickRightFlgGet());
		Assert.Equal(-7, flick.FlickDeltaY_Get());
		Assert.Equal(300, flick.TouchPosX_Get(0));
		// The same x delta of 8, now with a y delta of 9, must no longer count as a right flick.
		Input.touches[0] = new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(8, 9) };
		flick.FlickCalcBefore();
		Assert.False(flick.FlickRightFlgGet());
		Input.touches.Clear();
		// With the touch gone, FlickCalcAfter must leave the x delta and the x at index 1 at 0.
		flick.FlickCalcAfter();
		Assert.Equal(0, flick.FlickDeltaX_Get());
		Assert.Equal(0, flick.TouchPosX_Get(1));
	}

	[Fact]
	public void Button_events_hold_the_L_and_R_flags_between_press_and_release()
	{
		new Play();
		// The stub's GetComponent never adds a project class, so this relies on new Play() having
		// put a ButtonEvent object carrying the script into the scene.
		ButtonEventScript b = GameObject.Find("ButtonEvent").GetComponent<ButtonEventScript>();
		b.ButtonL_OnPress();
		Assert.True(b.Button_L_FlgGet() && !b.Button_R_FlgGet());
		b.ButtonR_OnPress();
		b.ButtonL_OnRelease();
		Assert.True(!b.Button_L_FlgGet() && b.Button_R_FlgGet());
		b.ButtonR_OnRelease();
		Assert.False(b.Button_R_FlgGet());
	}

	[Fact]
	public void Debug_helpers_time_a_scope_and_cut_every_joint_and_body()
	{
		Play p = new Play();
		Dbg dbg = p.Script<Dbg>();
		dbg.DbgFpsScopeBefore();
		Thread.Sleep(30);
		dbg.DbgFpsScopeAfter();
		// Sleeping 30 ms must give at least 0.025, so the scope time is in seconds.
		Assert.InRange(dbg.DbgFpsScopeTimeGet(), 0.025f, 5);

		GameModeGame_Dbg cut = p.Script<GameModeGame_Dbg>();
		for (int i = 0; i < 3; i++)
		{
			GameObject part = new GameObject("Part" + i);
			part.AddComponent<CharacterJoint>();
			part.AddComponent<Rigidbody>();
		}
		cut.DbgAllRigidBodyKinematicOn();
		foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) Assert.True(((Rigidbody)o).isKinematic);
		cut.DbgAllJointCut();
		cut.DbgAllRigidBodyCut();
		// The stub's Destroy only queues objects until the end of a frame, so a run must pass
		// before the joints and bodies are gone.
		p.Run("0.001 end");
		Assert.Empty(Object.FindObjectsOfType(typeof(CharacterJoint)));
		Assert.Empty(Object.FindObjectsOfType(typeof(Rigidbody)));
	}

	// A square of side 2 * half in the x/z plane, facing up, on a layer.
	static GameObject Plate(string name, int layer, float half)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		Mesh m = new Mesh();
		m.vertices = new[] { new Vector3(-half, 0, -half), new Vector3(-half, 0, half), new Vector3(half, 0, half), new Vector3(half, 0, -half) };
		m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		go.AddComponent<MeshCollider>().sharedMesh = m;
		return go;
	}

	[Fact]
	public void Hit_finds_the_ground_height_and_pushes_back_from_walls()
	{
		Play p = new Play();
		hd_ez_hit hit = p.Script<hd_ez_hit>();
		GameObject ground = Plate("Ground", 9, 50);
		ground.tag = "dirt";
		ground.transform.position = new Vector3(0, 5, 0);
		// A plate on layer 8 lies above the ground at y 6; a result of 5 shows that the ground
		// check passes it by.
		Plate("Other layer", 8, 50).transform.position = new Vector3(0, 6, 0);
		float y;
		Vector3 n;
		int attr;
		Assert.True(hit.EzHitGroundHeightGet(0, 0, new Vector3(3, 20, 4), out y, out n, out attr));
		Assert.Equal(5, y, 3);
		Assert.Equal(1, n.y, 3);
		Assert.Equal(1, attr);
		// From y 60 the ground lies 55 below, beyond the check's reach, while from y 20 it lies 15
		// below; x 80 falls outside the plate's half size of 50.
		Assert.False(hit.EzHitGroundHeightGet(0, 0, new Vector3(3, 60, 4), out y, out n, out attr));
		Assert.False(hit.EzHitGroundHeightGet(0, 0, new Vector3(80, 20, 4), out y, out n, out attr));

		// A wall at x 10 facing -x: a car that crosses it is put 0.1 in front of it.
		GameObject wall = Plate("Wall", 8, 50);
		wall.transform.position = new Vector3(10, 0, 0);
		// Turning 90 degrees about z carries the plate's up (0, 1, 0) to (-1, 0, 0), so the wall
		// faces -x.
		wall.transform.rotation = Quaternion.Euler(0, 0, 90);
		Vector3 push, nml;
		// Moving from x 5 to 10.5 crosses the wall, and the push -0.6 takes the car back to 9.9,
		// 0.1 on the wall's front side.
		Assert.True(hit.EzHitWallAndCarPushBack(0, new Vector3(10.5f, 1, 2), new Vector3(5, 1, 2), out push, out nml));
		Assert.Equal(-0.6f, push.x, 3);
		Assert.Equal(0, push.z, 3);
		Assert.Equal(-1, nml.x, 3);
		// Stopping at x 9 never reaches the wall, and moving back from 10.5 to 5 crosses it from
		// behind; neither may count as a hit.
		Assert.False(hit.EzHitWallAndCarPushBack(0, new Vector3(9, 1, 2), new Vector3(5, 1, 2), out push, out nml));
		Assert.False(hit.EzHitWallAndCarPushBack(0, new Vector3(5, 1, 2), new Vector3(10.5f, 1, 2), out push, out nml));
	}

	// Ground banked 25 degrees about x, falling toward +z: the car, run straight along -x, slides
	// down the bank.
	[Fact]
	public void Car_slides_down_a_banked_slope()
	{
		Play p = new Play();
		GameObject bank = Plate("Bank", 9, 3000);
		bank.transform.position = new Vector3(200, 0, 10);
		bank.transform.rotation = Quaternion.Euler(25, 0, 0);
		p.StartRace();
		p.Run("2 end");
		// On the plate, y = -(z - 10) tan 25, so z 50 gives about -19 and z 200 about -89, both
		// inside the y range checked below.
		Assert.InRange(p.game.h_car_race[0].shassi_info.slope_side_inertia.z, 0.1f, 1);
		Assert.InRange(p.CarPos().z, 50, 200);
		Assert.InRange(p.CarPos().y, -100, -10);
	}

	[Fact]
	public void Paused_car_keeps_its_state_through_the_move_passes()
	{
		Play p = new Play();
		p.StartRace();
		p.Run("3 end");
		hd_ez_car_engine engine = p.Script<hd_ez_car_engine>();
		engine.EzCarEnginePauseOn(0);
		Vector3 at = p.CarPos();
		float speed = p.game.h_car_race[0].shassi_info.speed_length;
		p.Run("1 end");
		// Across a whole run while paused, the position and speed must stay exactly as they were.
		Assert.Equal(at, p.CarPos());
		Assert.Equal(speed, p.game.h_car_race[0].shassi_info.speed_length);
		Assert.False(engine.EzCarEnginePauseGet(0));
		engine.EzCarEnginePauseOff(0);
		p.Run("1 end");
		Assert.NotEqual(at, p.CarPos());
	}
}
