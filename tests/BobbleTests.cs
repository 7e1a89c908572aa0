using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bobble head from a selfie or the gallery, the head in the game, the rate prompt after the first bobble run.
public class BobbleTests
{
	static readonly Color R = new Color(1f, 0f, 0f), G = new Color(0f, 1f, 0f), B = new Color(0f, 0f, 1f), W = Color.white;

	// A picture in four quadrants (bottom-left red, bottom-right green, top-left blue, top-right white) written as PNG
	static string Pic(int w, int h)
	{
		var t = new Texture2D(w, h);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				t.SetPixel(x, y, y < h / 2 ? (x < w / 2 ? R : G) : (x < w / 2 ? B : W));
		// A fresh file name per picture keeps one test's pictures apart from another's.
		string p = Path.Combine(Path.GetTempPath(), "ski-pic-" + Guid.NewGuid().ToString("N") + ".png");
		File.WriteAllBytes(p, t.EncodeToPNG());
		return p;
	}

	static Texture2D Load(string path)
	{
		// LoadImage replaces the 2x2 size with the picture's own.
		var t = new Texture2D(2, 2);
		Assert.True(t.LoadImage(File.ReadAllBytes(path)));
		return t;
	}

	/// <summary>
	/// The summed channel error may reach 0.3 because the head is stored as JPEG.
	/// </summary>
	static void Near(Color want, Color got) =>
		Assert.True(Mathf.Abs(want.r - got.r) + Mathf.Abs(want.g - got.g) + Mathf.Abs(want.b - got.b) < 0.3f, want + " != " + got);

	// A returning player (the Bobble button shows) with the given front camera and gallery pictures (null: none)
	static MainBobbleScript Load(string camera, string gallery, Action before = null)
	{
		// A null value deletes the variable, which means no camera or no gallery picture.
		Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", camera);
		Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", gallery);
		// The camera count is cached for the process; a test sets the camera it relies on
		typeof(SelfieHelper).GetField("_CachedCameraDevicesCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
		// These back-button flags are static and survive a scene load. Clearing them keeps an
		// earlier test's screen from changing what back does here.
		BackButtonHandler.IsBobbleTheEndScreenActive = BackButtonHandler.IsBobbleDosAndDontsScreenActive = false;
		BackButtonHandler.IsGameOverScreenActive = BackButtonHandler.IsShoppingScreenActive = false;
		Scene.Load(() => { PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2); if (before != null) before(); });
		return MainScene.Get<MainBobbleScript>();
	}

	/// <summary>
	/// Passing 0 frames lets a test look at the state before the work started by the tap has run.
	/// </summary>
	static void Tap(Button b, int frames = 2) { b.OnPointerClick(null); EngineHost.RunFrames(frames); }
	static void Tap(GameObject screen, string name, int frames = 2) => Tap(screen.transform.Find(name).GetComponent<Button>(), frames);
	static void Back() { EngineHost.PressBack(); EngineHost.RunFrames(2); }

	// Back closed the selfie or gallery screen: the start screen with the game cameras on
	static void BackOnStartScreen(MainBobbleScript bobble)
	{
		Assert.False(bobble._SelfieHelper.gameObject.activeSelf || bobble._GalleryHelper.gameObject.activeSelf);
		Assert.False(BackButtonHandler.IsBobbleDosAndDontsScreenActive);
		Assert.True(GameManager.Instance._StartScreenCanvas.activeSelf && CamerasOn);
	}

	static Texture2D Saved() => Load(Path.Combine(Application.persistentDataPath, "pic2bobble.jpg"));

	static void Corners(Texture2D t, Color bl, Color tl, Color br, Color tr)
	{
		// Each point is taken 4 pixels in from the edges, well inside its quadrant, away from the
		// seams and edge blur.
		Near(bl, t.GetPixel(4, 4)); Near(tl, t.GetPixel(4, t.height - 5));
		Near(br, t.GetPixel(t.width - 5, 4)); Near(tr, t.GetPixel(t.width - 5, t.height - 5));
	}

	/// <summary>
	/// A holdable button acts on every frame it is held down, so the number of frames sets how far
	/// it goes.
	/// </summary>
	static void Hold(HoldableButton b, int frames)
	{
		b.OnPointerDown(null);
		EngineHost.RunFrames(frames);
		b.OnPointerUp(null);
	}

	/// <summary>
	/// A replacer draws with a SpriteRenderer or a UI Image. The result is 0 when there is no
	/// sprite.
	/// </summary>
	static int SpriteWidth(BobbleHeadReplacer r) =>
		(r.GetComponent<SpriteRenderer>()?.sprite ?? r.GetComponent<Image>().sprite)?.texture.width ?? 0;

	static bool CamerasOn => MainScene.GameCamera.enabled && MainScene.BackgroundCamera.enabled;

	// The head is stored, worn by the selected BOBBLE and every replacer, and the end screen shows over cameras that are off; OK or back closes it
	static void HeadMade(MainBobbleScript bobble, string gender, bool back = false)
	{
		Assert.True(bobble._EndScreen.activeSelf);
		Assert.False(bobble._SelfieHelper.gameObject.activeSelf || bobble._GalleryHelper.gameObject.activeSelf);
		Assert.False(CamerasOn);
		string path = BobbleHeadManager.GetBobblePath();
		Assert.True(File.Exists(path));
		Assert.Equal((true, gender), (BobbleHeadManager.IsBobbleConfigured(), BobbleHeadManager.GetGender()));
		Assert.Equal(PlayableCharacter.BOBBLE, NewStoreManager.GetSelectedPlayableCharacter());
		BobbleHeadReplacer[] shown = UnityEngine.Object.FindObjectsOfType<BobbleHeadReplacer>();
		Assert.Equal(2, shown.Length);   // the player's head and the end screen's body of that gender
		// Every replacer wears the stored head: its sprite is as wide as the saved file.
		Assert.All(shown, r => Assert.Equal(Load(path).width, SpriteWidth(r)));
		Assert.Equal(gender == "male", bobble._BobblePrefabChooser._Male.activeSelf);
		if (back) Back(); else Tap(bobble._EndScreen, "Ok");
		Assert.False(bobble._EndScreen.activeSelf || BackButtonHandler.IsBobbleTheEndScreenActive);
		Assert.True(GameManager.Instance._StartScreenCanvas.activeSelf);
		Assert.True(CamerasOn);
		Scene.NoExceptions();
	}

	[Fact]
	public void SelfieBecomesTheStoredHead()
	{
		try
		{
			MainBobbleScript bobble = Load(Pic(640, 480), null);
			SelfieHelper sh = bobble._SelfieHelper;
			HairSelectorForBobble hair = MainScene.Get<HairSelectorForBobble>();
			Tap(GameManager.Instance._BobbleButton);
			Assert.True(sh.gameObject.activeSelf);
			Assert.False(CamerasOn);
			Back();
			BackOnStartScreen(bobble);
			// Leaving by back leaves _myWCT null.
			Assert.Null(typeof(SelfieHelper).GetField("_myWCT", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sh));
			Tap(GameManager.Instance._BobbleButton);
			// Toggling ends on female, which HeadMade checks below.
			Tap(hair.FemaleButton);
			Tap(hair.MaleButton);
			Tap(hair.FemaleButton);
			// No frames run yet, so the selfie button can be caught disabled while the picture is
			// being processed.
			Tap(sh._SelfieButton, 0);
			Assert.False(sh._SelfieButton.enabled);
			EngineHost.RunFrames(2);
			// The 256x320 crop frame at 480/576 pixels a unit, even sides, turned a quarter: 266x212; flipped
			Texture2D pic = Saved();
			Assert.Equal((266, 212), (pic.width, pic.height));
			// Green, from the bottom-right of the source, ends top-left, and blue ends
			// bottom-right: rows and columns are swapped.
			Corners(pic, R, G, B, W);
			HeadMade(bobble, "female");
		}
		finally { Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", null); }
	}

	[Fact]
	public void WithoutPicturesNothingIsStoredAndTimeOutLetsTryAgain()
	{
		try
		{
			// No camera: only the gallery, which answers nothing
			MainBobbleScript bobble = Load(null, null);
			Tap(GameManager.Instance._BobbleButton);
			// With no camera, the selfie button stays disabled and only the gallery is offered.
			Assert.False(bobble._SelfieHelper._SelfieButton.enabled);
			Tap(bobble._SelfieHelper._GalleryButton);
			Assert.True(bobble._GalleryHelper.gameObject.activeSelf);
			Assert.Null(bobble._GalleryHelper._GalleryPicTarget.texture);
			Assert.False(BobbleHeadManager.IsBobbleConfigured());
			Back();
			BackOnStartScreen(bobble);
			Back();                          // no bobble screen up: the quit pop-up
			Assert.True(MainScene.Get<ClosePopUpHanlder>()._ClosePopUp.activeSelf);
			Scene.NoExceptions();

			// One 16 s frame: the 15 s timer runs (Update) before Bobblify's answer arrives (posted), which is dropped
			bobble = Load(Pic(320, 240), null);
			Tap(GameManager.Instance._BobbleButton);
			Tap(bobble._SelfieHelper._SelfieButton, 0);
			// A single frame of 16 seconds.
			EngineHost.RunFrames(1, 16f);
			// The ten further frames give a late answer time to show; it must still be dropped.
			EngineHost.RunFrames(10);
			Assert.False(BobbleHeadManager.IsBobbleConfigured());
			Assert.True(bobble._SelfieHelper.gameObject.activeSelf);
			Assert.True(bobble._SelfieHelper._SelfieButton.enabled);
			// The photo was written, yet no head was configured from it.
			Assert.Contains(Scene.Log, l => l.Contains("Saved image to"));
		}
		finally { Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", null); }
	}

	// From the Bobble button (no camera) through the Gallery button: the picture loaded
	static MainBobbleScript Gallery(int w, int h)
	{
		MainBobbleScript bobble = Load(null, Pic(w, h));
		Tap(GameManager.Instance._BobbleButton);
		Tap(bobble._SelfieHelper._GalleryButton);
		Texture tex = bobble._GalleryHelper._GalleryPicTarget.texture;
		Assert.Equal((w, h), (tex.width, tex.height));
		return bobble;
	}

	[Fact]
	public void GalleryPictureBecomesTheStoredHead()
	{
		try
		{
			MainBobbleScript bobble = Gallery(400, 300);
			GalleryHelper gh = bobble._GalleryHelper;
			RectTransform rt = gh._GalleryPicTarget.rectTransform;
			Hold(gh._EnlargeInGallery, 120);
			float s = rt.localScale.x;
			// Enlarging stops at the maximum scale 2. The range allows one step of overshoot.
			Assert.InRange(s, 2f, 2.04f);
			Hold(gh._RotateLeft, 90);
			// 90 frames of holding give 90 degrees, one degree a frame.
			Assert.Equal(90f, rt.localEulerAngles.z, 2);
			// A drag moves the picture with the mouse
			Vector3 at = rt.position;
			EngineHost.SetMousePosition(new Vector3(100f, 100f));
			EngineHost.SetMouseButton(0, true);
			EngineHost.RunFrames(1);
			EngineHost.SetMousePosition(new Vector3(120f, 90f));
			EngineHost.RunFrames(1);
			EngineHost.SetMouseButton(0, false);
			// The picture moves by the mouse's delta: (120 - 100, 90 - 100) = (20, -10).
			Assert.Equal(at + new Vector3(20f, -10f), rt.position);
			Tap(gh.gameObject, "Male");
			Tap(gh.gameObject, "Snap", 0);
			Assert.False(gh._GalleryPicTarget.GetComponent<MoveWithMouse>()._ShouldMouseMove);
			Texture2D tex = (Texture2D)gh._GalleryPicTarget.texture;
			// The snapped texture is the source scaled by s, with sides swapped by the quarter
			// turn. At s = 2, the 400x300 picture gives 600x800. The scale then goes back to 1.
			Assert.Equal((Mathf.RoundToInt(300 * s), Mathf.RoundToInt(400 * s)), (tex.width, tex.height));
			Assert.Equal(Vector3.one, rt.localScale);
			EngineHost.RunFrames(2);
			// Turned a quarter counter-clockwise, not flipped
			Corners(Saved(), B, W, R, G);
			// This run closes the end screen with back instead of Ok.
			HeadMade(bobble, "male", true);
		}
		finally { Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", null); }
	}

	[Fact]
	public void FailedBobblifyStaysOnScreenAndResetsScaleBounds()
	{
		try
		{
			MainBobbleScript bobble = Gallery(400, 300);
			GalleryHelper gh = bobble._GalleryHelper;
			RectTransform rt = gh._GalleryPicTarget.rectTransform;
			// 15 frames leave s between 1 and 2, so the reset bounds differ from the first ones.
			// At s = 1.25, the maximum becomes 2 / 1.25 = 1.6.
			Hold(gh._EnlargeInGallery, 15);
			float s = rt.localScale.x;
			Tap(gh.gameObject, "Snap", 0);
			// The saved photo is spoilt before the head service reads it
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "pic2bobble.jpg"), "not a picture");
			EngineHost.RunFrames(2);
			Assert.False(BobbleHeadManager.IsBobbleConfigured());
			Assert.True(gh.gameObject.activeSelf);
			Assert.False(bobble._EndScreen.activeSelf);
			// The bounds now hold against the picture's new size: max 2/s, min 0.5/s
			Hold(gh._ReduceInGallery, 120);
			Assert.InRange(rt.localScale.x, 0.5f / s - 0.04f, 0.5f / s);
			Hold(gh._EnlargeInGallery, 120);
			Assert.InRange(rt.localScale.x, 2f / s, 2f / s + 0.04f);
		}
		finally { Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", null); }
	}

	[Fact]
	public void NewHeadReplacesTheOneShown()
	{
		// BOBBLE is selected before any head exists: female by default, with no ID or path.
		Load(null, null, () => NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BOBBLE, (int)CharacterStatus.SELECTED));
		Assert.Equal(("female", null, null, false), (BobbleHeadManager.GetGender(), BobbleHeadManager.GetBobbleID(),
			BobbleHeadManager.GetBobblePath(), BobbleHeadManager.IsBobbleConfigured()));
		BobbleHeadReplacer shown = UnityEngine.Object.FindObjectOfType<BobbleHeadReplacer>();
		string head = Pic(32, 32);
		BobbleHeadManager.SetBobblePath(head);
		// One frame is enough for a shown replacer to take a newly set path. 32 is the test
		// picture's width.
		EngineHost.RunFrames(1);
		Assert.Equal(32, SpriteWidth(shown));
		Scene.NoExceptions();
	}

	[Fact]
	public void GenderTogglesHairAndButtons()
	{
		MainBobbleScript bobble = Load(null, null);
		Tap(GameManager.Instance._BobbleButton);
		HairSelectorForBobble hair = MainScene.Get<HairSelectorForBobble>();
		// Male starts selected, so its button is the one not interactable.
		Assert.Equal((false, true), (hair.MaleButton.interactable, hair.FemaleButton.interactable));
		Tap(hair.FemaleButton);
		Assert.Equal((true, false, false, true), (hair.MaleButton.interactable, hair.FemaleButton.interactable,
			hair.AdmiKeBaal.gameObject.activeSelf, hair.AuratKeBaal.gameObject.activeSelf));
		Tap(hair.MaleButton);
		Assert.Equal((false, true, true, false), (hair.MaleButton.interactable, hair.FemaleButton.interactable,
			hair.AdmiKeBaal.gameObject.activeSelf, hair.AuratKeBaal.gameObject.activeSelf));
	}

	// A run from the Play button to the game over screen (past a revive offer or the letter pop-up)
	static void Run(GameManager gm)
	{
		// 30 frames let the run get going before it is ended.
		Tap(gm._Play, 30);
		gm.GameOver();
		GameObject letters = LCNotificationController._Instance._LCCanvas;
		if (letters.activeSelf) Tap(letters, "No");
		// Six seconds cover the game over screen's delay.
		EngineHost.RunSeconds(6f);
		Assert.True(gm._GameOverScreen.activeSelf);
	}

	[Fact]
	public void RatePromptShowsAfterFirstBobbleRunOnly()
	{
		Load(null, null);
		GameObject popup = RateAppController._Instance._RatePopUp;
		GameManager gm = GameManager.Instance;
		Run(gm);
		// A run as a character other than BOBBLE never prompts.
		Assert.False(popup.activeSelf);
		Tap(gm._GameOverScreen, "Home");
		NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BOBBLE, (int)CharacterStatus.SELECTED);
		Run(gm);
		Assert.True(popup.activeSelf);
		Assert.Equal("Loved your bobble head? Rate us!", RateAppController._Instance._RateText.text);
		Tap(popup, "Later");
		Tap(gm._GameOverScreen, "Restart");
		// After the prompt has been answered once, a later BOBBLE run does not show it again.
		Run(gm);
		Assert.False(popup.activeSelf);
		Scene.NoExceptions();
	}
}
