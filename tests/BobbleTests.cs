using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 15-18: bobble head from a selfie or the gallery, the head in the game, the rate prompt after the first bobble run.
public class BobbleTests
{
	static readonly Color R = Color.red, G = Color.green, B = Color.blue, W = Color.white;

	// A picture in four quadrants (bottom-left red, bottom-right green, top-left blue, top-right white) written as PNG
	static string Pic(int w, int h)
	{
		var t = new Texture2D(w, h);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				t.SetPixel(x, y, y < h / 2 ? (x < w / 2 ? R : G) : (x < w / 2 ? B : W));
		string p = Path.Combine(Path.GetTempPath(), "ski-pic-" + Guid.NewGuid().ToString("N") + ".png");
		File.WriteAllBytes(p, t.EncodeToPNG());
		return p;
	}

	static Texture2D Load(string path)
	{
		var t = new Texture2D(2, 2);
		Assert.True(t.LoadImage(File.ReadAllBytes(path)));
		return t;
	}

	static void Near(Color want, Color got) =>
		Assert.True(Mathf.Abs(want.r - got.r) + Mathf.Abs(want.g - got.g) + Mathf.Abs(want.b - got.b) < 0.3f, want + " != " + got);

	// The camera count is cached for the process; a test sets the camera it relies on
	static SelfieHelper Selfie(string camera)
	{
		Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", camera);
		typeof(SelfieHelper).GetField("_CachedCameraDevicesCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
		Scene.Load();
		GameManager.Instance._BobbleButton.onClick.Invoke();
		EngineHost.RunFrames(1);
		return MainScene.Get<SelfieHelper>();
	}

	static (int n, bool ok, string id, string path, string gender) _cb;
	static void Answer(bool ok, string id, string path, string gender) => _cb = (_cb.n + 1, ok, id, path, gender);

	static Texture2D Saved() => Load(Path.Combine(Application.persistentDataPath, "pic2bobble.jpg"));

	static void Corners(Texture2D t, Color bl, Color tl, Color br, Color tr)
	{
		Near(bl, t.GetPixel(4, 4)); Near(tl, t.GetPixel(4, t.height - 5));
		Near(br, t.GetPixel(t.width - 5, 4)); Near(tr, t.GetPixel(t.width - 5, t.height - 5));
	}

	static void Hold(HoldableButton b, int frames)
	{
		b.OnPointerDown(null);
		EngineHost.RunFrames(frames);
		b.OnPointerUp(null);
	}

	[Fact]
	public void SelfieIsFlippedCroppedTurnedSavedAndBobblified()
	{
		try
		{
			SelfieHelper sh = Selfie(Pic(640, 480));
			HairSelectorForBobble hair = MainScene.Get<HairSelectorForBobble>();
			Assert.True(sh.CanTakeSelfie());
			sh.SetupWithCamera();
			EngineHost.RunFrames(2);
			hair.FemaleButton.onClick.Invoke();
			hair.MaleButton.onClick.Invoke();
			hair.FemaleButton.onClick.Invoke();
			_cb = default;
			sh.ReallyTakePicture(Answer);
			Assert.False(sh._SelfieButton.enabled);
			EngineHost.RunFrames(2);
			Assert.Equal(1, _cb.n);
			Assert.True(_cb.ok);
			Assert.Matches("^[0-9a-f]{16}$", _cb.id);
			Assert.True(File.Exists(_cb.path));
			Assert.Equal("female", _cb.gender);
			Assert.Contains(Scene.Log, l => l.StartsWith("[Bobble] Head (female) " + _cb.id));
			EngineHost.RunFrames(1, 16f);
			Assert.Equal(1, _cb.n);
			// The 256x320 crop frame at 480/576 pixels a unit, even sides, turned a quarter: 266x212
			Texture2D pic = Saved();
			Assert.Equal((266, 212), (pic.width, pic.height));
			Corners(pic, R, G, B, W);
			Scene.NoExceptions();
		}
		finally { Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", null); }
	}

	[Fact]
	public void SelfieNeedsCameraAndTimesOutOnce()
	{
		try
		{
			Assert.False(Selfie(null).CanTakeSelfie());
			SelfieHelper sh = Selfie(Pic(320, 240));
			Assert.True(sh.CanTakeSelfie());
			sh.SetupWithCamera();
			EngineHost.RunFrames(1);
			_cb = default;
			sh.ReallyTakePicture(Answer);
			// One 16 s frame: the 15 s timer runs (Update) before Bobblify's answer arrives (posted), which is dropped
			EngineHost.RunFrames(1, 16f);
			EngineHost.RunFrames(10);
			Assert.Equal((1, false, "9001", "", ""), _cb);
		}
		finally { Environment.SetEnvironmentVariable("SKI_CAMERA_PICTURE", null); }
	}

	static GalleryHelper Gallery(int w, int h)
	{
		Scene.Load();
		GameManager.Instance._BobbleButton.onClick.Invoke();
		MainScene.Get<SelfieHelper>()._GalleryButton.onClick.Invoke();
		EngineHost.RunFrames(1);
		GalleryHelper gh = MainScene.Get<GalleryHelper>();
		Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", Pic(w, h));
		Texture2D tex = null;
		gh.SelectImageFromGallery((ok, t) => tex = ok ? t : null);
		EngineHost.RunFrames(2);
		Assert.Equal((w, h), (tex.width, tex.height));
		gh.SetupWithTexture(tex);
		return gh;
	}

	[Fact]
	public void GalleryPictureIsTurnedScaledCroppedAndBobblified()
	{
		try
		{
			// No picture chosen: answers false
			Scene.Load();
			bool? chosen = null;
			MainScene.Get<GalleryHelper>().SelectImageFromGallery((ok, t) => chosen = ok && t != null);
			EngineHost.RunFrames(2);
			Assert.False(chosen);

			GalleryHelper gh = Gallery(400, 300);
			RectTransform rt = gh._GalleryPicTarget.rectTransform;
			Hold(gh._EnlargeInGallery, 120);
			float s = rt.localScale.x;
			Assert.InRange(s, 2f, 2.04f);
			Hold(gh._RotateLeft, 90);
			Assert.Equal(90f, rt.localEulerAngles.z, 2);
			gh.SetGenderToMale();
			gh.SetGenderToFemale();
			gh.onClick();
			Assert.False(gh._GalleryPicTarget.GetComponent<MoveWithMouse>()._ShouldMouseMove);
			Texture2D tex = (Texture2D)gh._GalleryPicTarget.texture;
			Assert.Equal((Mathf.RoundToInt(300 * s), Mathf.RoundToInt(400 * s)), (tex.width, tex.height));
			Assert.Equal(Vector3.one, rt.localScale);
			_cb = default;
			gh.CropPicture(Answer);
			EngineHost.RunFrames(2);
			Assert.Equal((1, true, "female"), (_cb.n, _cb.ok, _cb.gender));
			Assert.True(File.Exists(_cb.path));
			// Turned a quarter counter-clockwise, not flipped
			Corners(Saved(), B, W, R, G);
			Scene.NoExceptions();
		}
		finally { Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", null); }
	}

	[Fact]
	public void FailedBobblifyAnswersReasonAndResetsScaleBounds()
	{
		try
		{
			GalleryHelper gh = Gallery(400, 300);
			RectTransform rt = gh._GalleryPicTarget.rectTransform;
			Hold(gh._EnlargeInGallery, 15);
			float s = rt.localScale.x;
			gh.onClick();
			_cb = default;
			gh.CropPicture(Answer);
			// The saved photo is spoilt before the head service reads it
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "pic2bobble.jpg"), "not a picture");
			EngineHost.RunFrames(2);
			Assert.Equal((1, false, "Cannot read photo", "", ""), _cb);
			// The bounds now hold against the picture's new size: max 2/s, min 0.5/s
			Hold(gh._ReduceInGallery, 120);
			Assert.InRange(rt.localScale.x, 0.5f / s - 0.04f, 0.5f / s);
			Hold(gh._EnlargeInGallery, 120);
			Assert.InRange(rt.localScale.x, 2f / s, 2f / s + 0.04f);
		}
		finally { Environment.SetEnvironmentVariable("SKI_GALLERY_PICTURE", null); }
	}

	static int SpriteWidth(BobbleHeadReplacer r) =>
		(r.GetComponent<SpriteRenderer>()?.sprite ?? r.GetComponent<Image>().sprite)?.texture.width ?? 0;

	[Fact]
	public void BobbleHeadIsStoredAndShownByEveryReplacer()
	{
		Scene.Load(() => NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BOBBLE, (int)CharacterStatus.SELECTED));
		Assert.Equal(("female", null, null, false), (BobbleHeadManager.GetGender(), BobbleHeadManager.GetBobbleID(),
			BobbleHeadManager.GetBobblePath(), BobbleHeadManager.IsBobbleConfigured()));
		MainScene.Get<BobblePrefabChooser>().transform.parent.gameObject.SetActive(true);
		EngineHost.RunFrames(1);
		BobbleHeadReplacer[] shown = UnityEngine.Object.FindObjectsOfType<BobbleHeadReplacer>();
		Assert.Equal(2, shown.Length);
		foreach (int side in new[] { 64, 32 })
		{
			string head = Pic(side, side);
			BobbleHeadManager.SetBobbleID("id" + side);
			BobbleHeadManager.SetGender("male");
			BobbleHeadManager.SetBobblePath(head);
			EngineHost.RunFrames(1);
			Assert.All(shown, r => Assert.Equal(side, SpriteWidth(r)));
			Assert.Equal(("id" + side, head, "male", true), (BobbleHeadManager.GetBobbleID(),
				BobbleHeadManager.GetBobblePath(), BobbleHeadManager.GetGender(), BobbleHeadManager.IsBobbleConfigured()));
		}
		// A head shown later loads the stored one
		BobblePrefabChooser chooser = MainScene.Get<BobblePrefabChooser>();
		chooser.ChooseBobblePrefab(BobbleHeadManager.GetGender());
		EngineHost.RunFrames(1);
		Assert.Equal(32, SpriteWidth(chooser._Male.GetComponentInChildren<BobbleHeadReplacer>()));
		Scene.NoExceptions();
	}

	[Fact]
	public void GenderTogglesBodiesHairAndButtons()
	{
		Scene.Load();
		GameManager.Instance._BobbleButton.onClick.Invoke();
		EngineHost.RunFrames(1);
		HairSelectorForBobble hair = MainScene.Get<HairSelectorForBobble>();
		BobblePrefabChooser chooser = MainScene.Get<BobblePrefabChooser>();
		Assert.Equal((false, true), (hair.MaleButton.interactable, hair.FemaleButton.interactable));
		hair.FemaleButton.onClick.Invoke();
		chooser.ChooseBobblePrefab("female");
		Assert.Equal((true, false, false, true), (hair.MaleButton.interactable, hair.FemaleButton.interactable,
			hair.AdmiKeBaal.gameObject.activeSelf, hair.AuratKeBaal.gameObject.activeSelf));
		Assert.Equal((false, true), (chooser._Male.activeSelf, chooser._Female.activeSelf));
		hair.MaleButton.onClick.Invoke();
		chooser.ChooseBobblePrefab("male");
		Assert.Equal((false, true, true, false), (hair.MaleButton.interactable, hair.FemaleButton.interactable,
			hair.AdmiKeBaal.gameObject.activeSelf, hair.AuratKeBaal.gameObject.activeSelf));
		Assert.Equal((true, false), (chooser._Male.activeSelf, chooser._Female.activeSelf));
	}

	[Fact]
	public void RatePromptShowsOnceOnlyWithBobbleSelected()
	{
		Scene.Load();
		GameObject popup = RateAppController._Instance._RatePopUp;
		BobbleRateAppHelper.CheckIfBobblePlayed();
		Assert.False(popup.activeSelf);
		NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BOBBLE, (int)CharacterStatus.SELECTED);
		BobbleRateAppHelper.CheckIfBobblePlayed();
		Assert.True(popup.activeSelf);
		Assert.Equal("Loved your bobble head? Rate us!", RateAppController._Instance._RateText.text);
		RateAppController._Instance.CloseClicked();
		BobbleRateAppHelper.CheckIfBobblePlayed();
		Assert.False(popup.activeSelf);
	}
}
