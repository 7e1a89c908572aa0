using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using BestHTTP;
using BestHTTP.JSON;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using UnityEngine;
using Xunit;

// Custom analytics, push scheduling, push prompts, boot prompts, update info, TLS pinning.
// Each test has its own backend stand-in; the client reaches it through SKI_BACKEND_ADDRESS (reset after).
public class ServicesTests : IDisposable
{
	readonly BackendServer B = BackendServer.Start();
	/// <summary>
	/// Reflection flags that find a private field whether it is static or per instance.
	/// </summary>
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	public ServicesTests()
	{
		// Set before any scene loads, so Scene.Load keeps this address instead of its default. The
		// static cache is cleared only after the worker queue drains, so a pending background job
		// can't refill it afterwards.
		Environment.SetEnvironmentVariable("SKI_BACKEND_ADDRESS", B.Address);
		// The events cache is static: start it empty, as a fresh process does
		Scene.WaitForWorker();
		((ArrayList)typeof(CustomAnalytics).GetField("inMemoryCache", Any).GetValue(null)).Clear();
	}

	public void Dispose()
	{
		// With the variable cleared, the next Scene.Load in another class falls back to its
		// default address.
		Environment.SetEnvironmentVariable("SKI_BACKEND_ADDRESS", null);
		B.Dispose();
	}

	static void Until(Func<bool> ok)
	{
		// Up to 400 rounds of 10 ms sleep plus one 0.01 s frame, about 4 s in all. The frames let
		// callbacks handed to the main thread run, and the final assert turns a timeout into a
		// failure.
		for (int i = 0; i < 400 && !ok(); i++) { Thread.Sleep(10); EngineHost.RunFrames(1, 0.01f); }
		Assert.True(ok());
	}

	static Dictionary<string, object> Obj(string json) => (Dictionary<string, object>)Json.Decode(json);

	/// <summary>
	/// The log file holds events separated by ",\n"; RemoveEmptyEntries drops empty pieces, such as
	/// one after a trailing separator.
	/// </summary>
	static List<Dictionary<string, object>> FileEvents(string fp) =>
		File.ReadAllText(fp).Split(",\n", StringSplitOptions.RemoveEmptyEntries).Select(Obj).ToList();

	List<(string Method, string Path, string Body)> Got(string path) => B.Requests.Where(r => r.Path == path).ToList();

	[Fact]
	public void Analytics_ReportsEnrichedWrittenEvery5sUploadedEvery15s()
	{
		string fp = Path.Combine(Scene.Load(), "custom_analytics.log");
		MainScene.Get<GameManager>().OpenShopButtonClick();
		CustomAnalytics.LogCatActLab("test", "act");
		// At 4.5 s nothing has been written yet. Another 0.5 s crosses the 5 s write.
		EngineHost.RunSeconds(4.5f, 0.25f);
		Scene.WaitForWorker();
		Assert.False(File.Exists(fp));
		EngineHost.RunSeconds(0.5f, 0.25f);
		Scene.WaitForWorker();
		var events = FileEvents(fp);
		Assert.Contains(events, e => (string)e["act"] == "launch" && (string)e["cat"] == "lifecycle");
		var press = events.Single(e => (string)e["cat"] == "ButtonPress");
		// A button press records the screen it came from and its target, the user_event type and
		// the build ID.
		Assert.Equal(("StartScreen", "Store", "user_event", "1.0"), ((string)press["act"], (string)press["lab"], (string)press["type"], (string)press["buildID"]));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, press["sInfoID"]);
		Assert.Equal(ZPlayerPrefs.GetString("z_player_pref_custom_analytics_instID"), press["instID"]);
		// Only the length of the UTC time text is checked: 14 characters.
		Assert.Equal(14, ((string)press["utcLogT"]).Length);
		Assert.Equal("Store", events.Single(e => (string)e["cat"] == "Screen")["act"]);
		// An event logged without a label has no lab key at all.
		Assert.False(events.Single(e => (string)e["cat"] == "test").ContainsKey("lab"));

		// Ten more seconds bring the total to 15 s, when the upload runs. The file is deleted once
		// it has been pushed.
		EngineHost.RunSeconds(10f, 0.25f);
		Until(() => Got("/log/cbha.v1.log").Count == 1 && !File.Exists(fp));
		string body = Got("/log/cbha.v1.log")[0].Body;
		// The body is form encoded: "json=" followed by a URL-encoded array whose last entry marks
		// the end of the batch.
		Assert.StartsWith("json=", body);
		var batch = (List<object>)Json.Decode(WebUtility.UrlDecode(body.Substring(5)));
		Assert.Equal("end_of_batch", ((Dictionary<string, object>)batch.Last())["type"]);
		Assert.Contains(batch, e => ((Dictionary<string, object>)e)["cat"] as string == "ButtonPress");
		Scene.NoExceptions();
	}

	[Fact]
	public void Analytics_MemoryAndDiskLimitsDropEvents()
	{
		// 60 events: the cache keeps 51 (count <= 50 admits one more), the rest are dropped
		string fp = Path.Combine(Scene.Load(), "custom_analytics.log");
		// All 60 events are logged in one frame, before the 5 s write empties the cache.
		for (int i = 0; i < 60; i++) CustomAnalytics.LogCatActLab("bulk", "e" + i);
		EngineHost.RunSeconds(5f, 0.25f);
		Scene.WaitForWorker();
		Assert.Equal(51, FileEvents(fp).Count);
		Assert.Contains("Dropping event because the in memory cache is full!", Scene.Log);

		// A file past its 20000 bytes gets nothing more; the cache is emptied all the same
		Scene.Load(() => File.WriteAllText(Path.Combine(EngineHost.PersistentDataPath, "custom_analytics.log"), new string('x', 20001)));
		// Load set the new folder before its action ran, so the 20001-byte file was already there
		// when the scene started.
		fp = Path.Combine(EngineHost.PersistentDataPath, "custom_analytics.log");
		EngineHost.RunSeconds(5f, 0.25f);
		Scene.WaitForWorker();
		// Still 20001 bytes: nothing was appended.
		Assert.Equal(20001, new FileInfo(fp).Length);
		Assert.Contains("Dropping events because the on disk cache is full!", Scene.Log);
		Assert.Empty((ArrayList)typeof(CustomAnalytics).GetField("inMemoryCache", Any).GetValue(null));
	}

	[Fact]
	public void Analytics_UploadRemovesFileOnErrorStatusAndFailedRequest()
	{
		B.ForcedStatus = 500;
		string fp = Path.Combine(Scene.Load(), "custom_analytics.log");
		EngineHost.RunSeconds(15f, 0.25f);
		// An error status deletes the file, and the events are dropped rather than kept for a
		// retry.
		Until(() => Got("/log/cbha.v1.log").Count == 1 && !File.Exists(fp));
		Assert.Contains("Dropping events because there was an error on pushing them!", Scene.Log);

		B.Dispose(); // nothing listens there now: the request fails
		fp = Path.Combine(Scene.Load(), "custom_analytics.log");
		EngineHost.RunSeconds(5f, 0.25f);
		Scene.WaitForWorker();
		// The 5 s write still happens with no server. After the failed upload at 15 s the file is
		// deleted too.
		Assert.True(File.Exists(fp));
		EngineHost.RunSeconds(10f, 0.25f);
		Until(() => !File.Exists(fp));
		Assert.Contains("Exception while processing request. Dropping events!", Scene.Log);
	}

	[Fact]
	public void Push_ScheduleSendsTokenMinutesAndMessage_SecondWhileRunningDropped()
	{
		Scene.Load();
		GCMController gc = MainScene.Get<GCMController>();
		// The second call arrives while the first is in progress, so it is dropped and logged.
		BulavaClient.ReschedulePushNotification("day1", "Come back and ski!", 30);
		BulavaClient.ReschedulePushNotification("day2", "Other", 60);
		Assert.Contains("Request to schedule push came while another was in progress. Dropping.", Scene.Log);
		Until(() => Got("/bulava/registerBulava").Count == 1);
		var body = Obj(Got("/bulava/registerBulava")[0].Body);
		// The body carries the token ID, its digest and the delay in minutes. gcmData is a JSON
		// string inside it, and its message is JSON again, carrying the tag.
		Assert.Equal((gc.TokenID(), gc.TokenDigest(), 30.0), ((string)body["tokenID"], (string)body["tokenDigest"], (double)body["minutesFromNow"]));
		var gcm = Obj((string)body["gcmData"]);
		Assert.Equal("Come back and ski!", gcm["subtitle"]);
		Assert.Equal("day1", Obj((string)gcm["message"])["myTag"]);
		Until(() => Scene.Log.Contains("Request for push notification completed with response code 200"));
		EngineHost.RunFrames(3);
		// A few frames after completion there is still one request: the dropped call is not
		// replayed.
		Assert.Single(Got("/bulava/registerBulava"));
		Scene.NoExceptions();
	}

	[Fact]
	public void Push_404ForcesReregistration_NextRequestGoesOut()
	{
		Scene.Load();
		GCMController gc = MainScene.Get<GCMController>();
		string token = gc.TokenID();
		B.ForcedStatus = 404;
		// Two calls in a row send one deregister request, which gets the forced 404. The loop
		// waits on the private in-progress flag so the 404 handling has finished.
		BulavaClient.UnschedulePushNotification();
		BulavaClient.UnschedulePushNotification();
		Until(() => !(bool)typeof(BulavaClient).GetField("_unschedulingPush", Any).GetValue(MainScene.Get<BulavaClient>()));
		Assert.Equal(token, Obj(Got("/bulava/deregisterBulava").Single().Body)["tokenID"]);

		// With forcing cleared, the next call goes out. After the 404 the token ID has changed,
		// and the new request carries the new one.
		B.ForcedStatus = 0;
		BulavaClient.UnschedulePushNotification();
		Until(() => Got("/bulava/deregisterBulava").Count == 2);
		Assert.NotEqual(token, gc.TokenID());
		Assert.Equal(gc.TokenID(), Obj(Got("/bulava/deregisterBulava")[1].Body)["tokenID"]);
	}

	static string[] Prompts(string field)
	{
		// Waits for the background load, then two frames so the proxy has applied it. Returns the
		// private array, which is null when nothing was loaded.
		Scene.WaitForWorker();
		EngineHost.RunFrames(2);
		return (string[])typeof(PushNotificationProxy).GetField(field, Any).GetValue(MainScene.Get<PushNotificationProxy>());
	}

	[Fact]
	public void PushPrompts_FromResources_ElsePersistentFile_BadJsonLogged()
	{
		Scene.Load(null, 5);
		// With no prompts file in the persistent folder, the prompts come from the game's
		// resources.
		Assert.Equal("Bheem is waiting on the hill. Come and ski!", Prompts("beforeTutPrompts")[0]);
		Assert.Equal(new[] { "next_day_1", "next_day_2" }, Prompts("forNextDayTags"));

		string json = "{\"beforeTut\":[{\"body\":\"A\",\"tag\":\"a\"},{\"body\":\"B\",\"tag\":\"b\"}],\"forNextDay\":[{\"body\":\"C\",\"tag\":\"c\"}]}";
		// A push-prompts.json in the persistent folder, written before the scene loads, is used
		// instead. Its bodies fill the Prompts arrays and its tags fill the Tags arrays.
		Scene.Load(() => File.WriteAllText(Path.Combine(EngineHost.PersistentDataPath, "push-prompts.json"), json), 5);
		Assert.Equal(new[] { "A", "B" }, Prompts("beforeTutPrompts"));
		Assert.Equal(new[] { "C" }, Prompts("forNextDayPrompts"));
		Assert.True((bool)typeof(PushNotificationProxy).GetField("promptsLoaded", Any).GetValue(MainScene.Get<PushNotificationProxy>()));

		Scene.Load(() => File.WriteAllText(Path.Combine(EngineHost.PersistentDataPath, "push-prompts.json"), "{\"beforeTut\": [oops"), 5);
		// Malformed JSON leaves the arrays null and logs the parse error.
		Assert.Null(Prompts("beforeTutPrompts"));
		Assert.Contains(Scene.Log, l => l.StartsWith("Error parsing push-prompts.json"));
	}

	[Fact]
	public void BootPrompts_FetchedAfter15sOnlyWithFlag_WrittenToPersistentPath()
	{
		string file = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "boot-prompts.txt"));
		// Zero frames at load, so the clock starts at 0. At 14.75 s no fetch has gone out;
		// crossing 15 s fetches the file and writes it to the persistent folder.
		string dir = Scene.Load(null, 0); // the scene's setting: on
		EngineHost.RunSeconds(14.75f, 0.25f);
		Scene.WaitForWorker();
		Assert.Empty(Got("/ar/boot-prompts.txt"));
		EngineHost.RunSeconds(0.5f, 0.25f);
		Until(() => File.Exists(Path.Combine(dir, "boot-prompts.txt")));
		Scene.WaitForWorker();
		Assert.Equal(file, File.ReadAllText(Path.Combine(dir, "boot-prompts.txt")));

		dir = Scene.Load(null, 0);
		// Turned off right after loading, before the 15 s mark.
		MainScene.Get<BootPromptUpdater>()._UpdateBootPromptsFromServer = false; // off: not fetched
		EngineHost.RunSeconds(15.5f, 0.25f);
		// The second analytics upload comes from this scene, so by then the fetch would have
		// happened. The one boot prompts request is from the first scene.
		Until(() => Got("/log/cbha.v1.log").Count == 2);
		Assert.Single(Got("/ar/boot-prompts.txt"));
		Assert.False(File.Exists(Path.Combine(dir, "boot-prompts.txt")));
	}

	[Fact]
	public void UpdateInfo_NoCheck_StoreUrl_SavedImageAsSprite()
	{
		string dir = Scene.Load();
		// The update check is skipped, as the log shows.
		Assert.Contains("Not checking for update since it's a Nine Game Build", Scene.Log);
		string url = "https://play.google.com/store/apps/details?id=com.pelvivex.cbhaalpha&hl=en";
		Assert.Equal(url, VersionUpdateManager.GetAppStoreUrl());
		MainScene.Get<RateAppController>().RateClicked();
		// Rating the app opens the same store URL.
		Assert.Contains(url, EngineHost.OpenedUrls);

		VersionUpdateManager vm = MainScene.Get<VersionUpdateManager>();
		Assert.Null(vm.GetSavedImage());
		// A 4 by 2 PNG saved in the persistent folder comes back as a sprite of the same size.
		File.WriteAllBytes(Path.Combine(dir, "UpdateImage.png"), new Texture2D(4, 2).EncodeToPNG());
		Sprite s = vm.GetSavedImage();
		Assert.Equal((4, 2), (s.texture.width, s.texture.height));
		EngineHost.RunFrames(5);
		Assert.Empty(B.Requests);
		Assert.False(VersionUpdateManager.IsStatusReady);
	}

	static X509CertificateStructure SelfMade(string cn) => X509CertificateStructure.GetInstance(
		new CertificateRequest("CN=" + cn, ECDsa.Create(), HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1)).RawData);

	[Fact]
	public void Pinning_GameServerOnlyWithItsFourPinnedCerts_ClientTlsGoesThroughIt()
	{
		Scene.Load();
		var v = HTTPManager.DefaultCertificateVerifyer;
		Assert.Equal("AldanoDotCoVerifier", v.GetType().Name);
		var pinned = new List<X509CertificateStructure>();
		// The private field holds base64 DER certificates one after another. ReadObject returns
		// null at the end of the stream.
		var asn = new Asn1InputStream(Convert.FromBase64String((string)v.GetType().GetField("AcceptOnly", Any).GetValue(v)));
		for (Asn1Object o; (o = asn.ReadObject()) != null;) pinned.Add(X509CertificateStructure.GetInstance(o));
		Assert.Equal(4, pinned.Count);
		Uri game = new Uri("https://game-server.example/x"), other = new Uri("https://lsg.backend.example/x");
		// The game server passes only with the pinned chain in its stored order; the reversed list
		// is refused. Other hosts pass with any certificate, even a self-made one.
		Assert.True(v.IsValid(game, pinned.ToArray()));
		Assert.False(v.IsValid(game, Enumerable.Reverse(pinned).ToArray()));
		Assert.True(v.IsValid(other, new[] { SelfMade("someone") }));

		// Through the client: the backend's self-made certificate is refused for game-server.example only
		var answers = new List<(Exception, HTTPResponse)>();
		foreach (Uri u in new[] { new Uri("https://game-server.example/ar/boot-prompts.txt"), new Uri("https://lsg.backend.example/ar/boot-prompts.txt") })
			new HTTPRequest(u, HTTPMethods.Get, (q, r) => answers.Add((q.Exception, r))).Send();
		Until(() => answers.Count == 2);
		Assert.Single(answers, a => a.Item1 != null && a.Item2 == null);
		Assert.Single(answers, a => a.Item1 == null && a.Item2.StatusCode == 200);
		Assert.Single(B.Requests);
	}
}
