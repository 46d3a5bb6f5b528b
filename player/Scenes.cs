/*
 * Builds each scene's objects by hand. Build makes Splash for "Splash" and Top for any other name.
 * Obj, Popup and Label create parented objects. Wire uses reflection to fill a component's public
 * fields with new child objects. Prefab builds a root object with Image, Animator and a script,
 * then hands it to Engine.MakePrefab. The order of steps inside Splash and Top matters. A field
 * assigned before a Wire call is kept, and with no names given, Wire creates only the fields that
 * are still null. Code that reads a field Wire creates, such as story.CloseButton, must come after
 * that Wire call.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes "Splash" and "Top" as the engine would from their scene files: the objects,
/// components, prefabs and field links that the scripts use. Popups are inactive as at load; clips
/// and sprites are blank placeholders.
/// </summary>
public static class Scenes
{
	public static readonly string[] Names = { "Splash", "Top" };

	public static void Build(string name)
	{
		// Any name other than "Splash", unknown names included, builds Top.
		if (name == "Splash") {
			Splash();
		} else {
			Top();
		}
	}

	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		// Activation comes after parenting. A child under an inactive popup stays inactive in the
		// hierarchy even when active is true.
		go.SetActive(active);
		return go;
	}

	static GameObject Popup(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent, false);
		// PopupManager's fade reads the popup's CanvasGroup; without one, GetComponent would give
		// null there.
		go.AddComponent<CanvasGroup>();
		return go;
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static Sprite Blank(string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>
	/// Gives the named public fields of a component (every unset one when none is named) a child of
	/// parent named after the field, holding what the field's type needs.
	/// </summary>
	static T Wire<T>(T component, GameObject parent = null, params string[] names) where T : Component
	{
		// DeclaredOnly means that only fields declared on T itself are filled, not inherited ones.
		// T is the static type the call sees, such as SoundEffectPlayer in Splash.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			// When names are given, only those fields are filled, and they are overwritten even if
			// already set. When none are given, only fields that are null are filled.
			// Wire(popupManager, Alert, "AlertTitle", "AlertMessage", "AlertButton") puts three
			// Text children under Alert and leaves Tuto1Popup alone.
			if (names.Length > 0 ? Array.IndexOf(names, f.Name) < 0 : f.GetValue(component) != null) {
				continue;
			}
			Type type = f.FieldType;
			if (type == typeof(GameObject)) {
				// GameObject fields also get a CanvasGroup, so they can be faded like popups. The
				// child goes under parent when one is given, and otherwise under the component's
				// own object.
				GameObject go = Obj(f.Name, parent ?? component.gameObject);
				go.AddComponent<CanvasGroup>();
				f.SetValue(component, go);
			} else if (typeof(Component).IsAssignableFrom(type)) {
				// A field of any Component type gets a new child named after the field, carrying a
				// component of the field's exact type. Fields of types not listed here, such as
				// strings and arrays, are left unchanged.
				f.SetValue(component, Obj(f.Name, parent ?? component.gameObject).AddComponent(type));
			} else if (type == typeof(Sprite)) {
				f.SetValue(component, Blank(f.Name));
			} else if (type == typeof(AudioClip)) {
				f.SetValue(component, Clip(f.Name));
			}
		}
		return component;
	}

	static T Prefab<T>(string name, Action<T> link, params string[] inactive) where T : MonoBehaviour
	{
		GameObject go = Obj(name, null);
		go.AddComponent<Image>();
		go.AddComponent<Animator>();
		T node = go.AddComponent<T>();
		// link runs before Wire, so the fields it sets are not null and Wire skips them. AlbumList
		// keeps the VoiceList prefab rather than getting a new VoiceList child.
		if (link != null) {
			link(node);
		}
		Wire(node);
		// These names have to be field names that Wire just created, since its children are named
		// after the fields.
		foreach (string child in inactive) {
			go.transform.Find(child).gameObject.SetActive(false);
		}
		// The object becomes a prefab only after it is fully linked and its listed children are
		// hidden.
		Engine.MakePrefab(go);
		return node;
	}

	static void Splash()
	{
		GameObject bgm = Obj("BgmPlayer", null);
		bgm.AddComponent<AudioSource>().loop = true;
		BgmPlayer bgmPlayer = bgm.AddComponent<BgmPlayer>();
		bgmPlayer.Top = Clip("Top");
		bgmPlayer.Story = Clip("Story");
		// Each array holds two clips with the same name.
		bgmPlayer.Prolouges = new[] { Clip("Prolouge"), Clip("Prolouge") };
		bgmPlayer.Storys = new[] { Clip("Story"), Clip("Story") };

		GameObject effect = Obj("SoundEffectPlayer", null);
		effect.AddComponent<AudioSource>();
		// No names are given, so every field of the sound effect player that is still null gets a
		// new child.
		Wire(effect.AddComponent<SoundEffectPlayer>());

		Obj("TDramaManager", null).AddComponent<TDramaManager>();
		Obj("Me", null).AddComponent<Me>();
		Obj("NativeReciver", null).AddComponent<NativeReciver>();

		GameObject popups = Obj("PopupManager", null);
		PopupManager popupManager = popups.AddComponent<PopupManager>();
		popupManager.Alert = Popup("Alert", popups);
		// Alert is assigned first, so it can be passed as the parent of the three alert texts.
		Wire(popupManager, popupManager.Alert, "AlertTitle", "AlertMessage", "AlertButton");
		popupManager.Tuto1Popup = Popup("Tuto1Popup", popups);
		Label("Text", popupManager.Tuto1Popup, "好きなドラマを選んでね");
		popupManager.Tuto2Popup = Popup("Tuto2Popup", popups);
		Label("Text", popupManager.Tuto2Popup, "キャラクターを選んでボイスパックを聴いてね");

		GameObject loading = Obj("Loading", null);
		Loading loadingView = loading.AddComponent<Loading>();
		loadingView.LoadingView = Popup("LoadingView", loading);
		// The two Wire calls split the gauges between the overlays: SimpleGauge goes under
		// LoadingView, and Gauge and GaugeText go under LoadingChara.
		Wire(loadingView, loadingView.LoadingView, "SimpleGauge");
		loadingView.LoadingChara = Popup("LoadingChara", loading);
		Wire(loadingView, loadingView.LoadingChara, "Gauge", "GaugeText");

		Obj("SplashSceneController", null).AddComponent<SplashSceneController>();
	}

	static void Top()
	{
		GameObject canvas = Obj("Canvas", null);
		TopSceneController top = canvas.AddComponent<TopSceneController>();
		TopScenePopup topPopup = canvas.AddComponent<TopScenePopup>();
		canvas.AddComponent<SoundEffectAdapter>();

		top.VoicePlayer = Obj("VoicePlayer", canvas);
		top.VoicePlayer.AddComponent<AudioSource>();
		top.StartVoices = new[] { Clip("StartVoice0"), Clip("StartVoice1"), Clip("StartVoice2") };

		// TopPopUP is made with Obj, not Popup, so it is active at load while still having a
		// CanvasGroup for fading.
		top.TopPopUP = Obj("TopPopUP", canvas);
		top.TopPopUP.AddComponent<CanvasGroup>();
		top.PresentBanner = Obj("PresentBanner", top.TopPopUP);
		for (int i = 0; i < 2; i++) {
			// The two banners get the drama_id values "0" and "1".
			Obj("CharaBanner" + i, top.TopPopUP).AddComponent<TopCharactorBannerNode>().drama_id = i.ToString();
		}
		Obj("RenronexBanner", top.TopPopUP).AddComponent<RenronexBanner>();

		top.DramaListPopUP = Popup("DramaListPopUP", canvas);
		top.Grid = Obj("Grid", top.DramaListPopUP);
		top.StoryListPopUP = Popup("StoryListPopUP", canvas);

		top.CharaTop = Popup("CharaTop", canvas);
		// Both images are named "Image"; in a path they are told apart by their parents, CharaTop
		// and Profile.
		top.CharaTopImage = Obj("Image", top.CharaTop).AddComponent<Image>();
		top.Profile = Popup("Profile", canvas);
		top.CharaProfileImage = Obj("Image", top.Profile).AddComponent<Image>();

		top.ProlougePopUP = Popup("ProlougePopUP", canvas);
		top.ProlougePopUP.AddComponent<AudioSource>();
		Wire(top.ProlougePopUP.AddComponent<Prolouge>());

		topPopup.FreeFinishPopup = Popup("FreeFinishPopup", canvas);
		Label("Text", topPopup.FreeFinishPopup, "無料ボイスパックはここまで");
		topPopup.FinishPopup = Popup("FinishPopup", canvas);
		Wire(topPopup.FinishPopup.AddComponent<FinishPopup>());

		top.StoryPopUP = Popup("StoryPopUP", canvas);
		top.StoryPopUP.AddComponent<AudioSource>();
		Story story = top.StoryPopUP.AddComponent<Story>();
		// TextArea starts inactive, so StoryText under it stays hidden until TextArea is shown.
		story.TextArea = Obj("TextArea", top.StoryPopUP, false);
		story.StoryText = Label("StoryText", story.TextArea);
		// The story's four finish popups share two objects from TopScenePopup. They are set before
		// Wire(story), so Wire does not create new ones.
		story.FreeFinishPopUp = story.FreeFinishPopUp3 = topPopup.FreeFinishPopup;
		story.FreeFinishPopUp2 = story.FreeFinishPopUp4 = topPopup.FinishPopup;
		Wire(story);
		// CloseButton exists only once Wire(story) has run, which is why this line comes after it.
		story.CloseButton.SetActive(false);

		GameObject voiceList = Obj("VoiceList", null);
		Label("Titile", voiceList);
		VoiceListNode voiceNode = voiceList.AddComponent<VoiceListNode>();
		// Title is taken from the "Titile" label before Wire, so Wire leaves it alone.
		voiceNode.Title = voiceList.transform.Find("Titile").GetComponent<Text>();
		Wire(voiceNode);
		// VoiceList must already be a prefab here, because the AlbumList link below stores it.
		Engine.MakePrefab(voiceList);
		AlbumListNode albumList = Prefab<AlbumListNode>("AlbumList", node => node.VoiceList = voiceList, "BuyButton", "PlayBtn", "NoOpen");

		// Album and AlbumPopUP name one and the same object.
		top.Album = top.AlbumPopUP = Popup("Album", canvas);
		Album album = top.Album.AddComponent<Album>();
		GameObject albumScroll = Obj("Scroll", top.Album);
		album.Grid = Obj("Grid", albumScroll);
		album.scrollController = albumScroll.AddComponent<ScrollController>();
		album.scrollController.scrollRect = albumScroll.AddComponent<ScrollRect>();
		// The scroll's content is the Grid, so ScrollController counts the Grid's children when it
		// centres an item.
		album.scrollController.scrollRect.content = album.Grid.transform;
		album.AlbumList = albumList.gameObject;
		album.AlbumSpace = Engine.MakePrefab(Obj("AlbumSpace", null));
		album.Popup = Popup("DetailPopup", top.Album);
		Wire(album, album.Popup, "StoryTitile", "StoryDetail", "StoryThum", "FreeReadBtn", "ReadBtn", "BuyBtn", "MiniLoading");
		// BuyBtn was just created by Wire under DetailPopup, and the button's text goes under it.
		album.BuyBtnText = Label("Text", album.BuyBtn);

		topPopup.RestoreFinishPopup = top.RestoreFinishPopup = Popup("RestoreFinishPopup", canvas);
		Label("Text", top.RestoreFinishPopup, "データ復元が完了しました");
		top.CampaginFinishPopup = Popup("CampaginFinishPopup", canvas);
		Wire(top.CampaginFinishPopup.AddComponent<CampaginFinishPopup>());

		top.StoryList = Popup("StoryList", canvas);
		StoryList storyList = top.StoryList.AddComponent<StoryList>();
		GameObject listScroll = Obj("Scroll", top.StoryList);
		storyList.StoryListRect = listScroll.AddComponent<ScrollRect>();
		// Grid and StoryListGrid are one object, and it is the scroll's content.
		// SpecialStoryListGrid is its sibling but is not scrolled as content.
		storyList.Grid = top.StoryListGrid = Obj("StoryListGrid", listScroll);
		storyList.StoryListRect.content = top.StoryListGrid.transform;
		top.SpecialStoryListGrid = Obj("SpecialStoryListGrid", listScroll);
		// This path is StoryList/DetailPopup, which is distinct from Album/DetailPopup.
		storyList.Popup = top.StoryDetailPopUp = Popup("DetailPopup", top.StoryList);
		Wire(storyList, storyList.Popup, "StoryTitile", "StoryDetail", "StoryThum", "PaidIcon", "FreeReadBtn", "ReadBtn", "BuyBtn", "MiniLoading");
		storyList.BuyBtnText = Label("Text", storyList.BuyBtn);
		// Both read buttons start hidden.
		storyList.FreeReadBtn.SetActive(false);
		storyList.ReadBtn.SetActive(false);
		storyList.BuyPopup = top.BuyPopup = Popup("BuyPopup", top.StoryList);
		Wire(top.BuyPopup.AddComponent<BuyPopup>());
		storyList.BuyFinishPopup = Popup("BuyFinishPopup", top.StoryList);
		Wire(storyList.BuyFinishPopup.AddComponent<BuyFinishPopup>());
		storyList.ComplatePopup = Popup("ComplatePopup", top.StoryList);
		Label("Text", storyList.ComplatePopup, "全ボイスパック購入ありがとうございます");
		storyList.RestoreFinishPopup = top.RestoreFinishPopup;
		storyList.CampaginFinishPopup = top.CampaginFinishPopup;
		storyList.StroyListPrefab = top.StoryListNode = Prefab<StoryListNode>("StoryListNode", null, "FreeIcon").gameObject;
		StoryListNode special = Prefab<StoryListNode>("SpecialVoiceListNode", null, "FreeIcon");
		// VoicePackTitile was created by Wire inside Prefab, so it can only be set after that
		// call.
		special.VoicePackTitile.text = "特典ボイスパック";
		top.SpecialVoiceListNode = special.gameObject;
		SpecialStoryListNode specialStory = Prefab<SpecialStoryListNode>("SpecialStoryListNode", null);
		// sprites, titiles and messages each hold two entries, one per index.
		specialStory.sprites = new[] { Blank("special_0"), Blank("special_1") };
		specialStory.titiles = new[] { "アフターストーリー #0", "アフターストーリー #1" };
		specialStory.messages = new[] { "全てのボイスパックを購入すると聴けます", "全てのボイスパックを購入すると聴けます" };
		top.SpecialStoryListNode = specialStory.gameObject;
		top.DramaList = Prefab<DramaNode>("DramaNode", null).gameObject;
		top.CampaignBanner = Prefab<CampaignBannerNode>("CampaignBanner", null).gameObject;

		top.SpecialVoicePackPopup = Popup("SpecialVoicePackPopup", canvas);
		Wire(top.SpecialVoicePackPopup.AddComponent<SpecialVoicePackPopup>());
		top.SpecialStoryPackPopup = Popup("SpecialStoryPackPopup", canvas);
		// The story pack popup uses the same SpecialVoicePackPopup script as the voice pack popup.
		Wire(top.SpecialStoryPackPopup.AddComponent<SpecialVoicePackPopup>());
		top.RenronexPopup = Popup("RenronexPopup", canvas);
		RenronexPopup renronex = Wire(top.RenronexPopup.AddComponent<RenronexPopup>());
		renronex.Url = new[] { "https://cafe.example/chara0", "https://cafe.example/chara1" };
		renronex.PassWord = new[] { "cafe0pass", "cafe1pass" };

		top.SettingPopup = Popup("SettingPopup", canvas);
		Setting setting = Wire(top.SettingPopup.AddComponent<Setting>());
		// The listeners ignore the slider's value and call Setting's update methods.
		setting.BGMSlider.onValueChanged.Add(value => setting.UpdateBgmVolume());
		setting.VOICESlider.onValueChanged.Add(value => setting.UpdateVoiceVolume());

		topPopup.RestoreSelectPopup = Popup("RestoreSelectPopup", canvas);
		topPopup.RestorePopup = Popup("RestorePopup", canvas);
		// parent is null, so UserId and RestoreUserPasswd are created under RestorePopup itself.
		// They are the only fields wired here.
		RestorePopup restore = Wire(topPopup.RestorePopup.AddComponent<RestorePopup>(), null, "UserId", "RestoreUserPasswd");
		// Passwd and the input field's textComponent are the same Text label.
		restore.Passwd = restore.RestoreUserPasswd.textComponent = Label("Text", restore.RestoreUserPasswd.gameObject);
		topPopup.RestoreInputPopup = Popup("RestoreInputPopup", canvas);
		RestoreInputPopup restoreInput = topPopup.RestoreInputPopup.AddComponent<RestoreInputPopup>();
		// Input returns the Text that shows the typed text, so UserId and Passwd are Text
		// components, not InputFields.
		restoreInput.UserId = Input("UserIdInput", topPopup.RestoreInputPopup);
		restoreInput.Passwd = Input("PasswdInput", topPopup.RestoreInputPopup);
		restoreInput.RestoreInputCheckPopup = Popup("RestoreInputCheckPopup", topPopup.RestoreInputPopup);
		Wire(restoreInput.RestoreInputCheckPopup.AddComponent<RestoreInputCheckPopup>());
	}

	// An input field whose typed text shows in the returned text component.
	static Text Input(string name, GameObject parent)
	{
		InputField field = Obj(name, parent).AddComponent<InputField>();
		// The chained assignment returns the label it stores in textComponent.
		return field.textComponent = Label("Text", field.gameObject);
	}
}
