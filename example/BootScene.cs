// The host's part of the boot scene FTK_main: the objects the engine would load from it, with the
// references between them that the scene holds. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class BootScene
{
	static Transform s_Scene;
	static readonly Dictionary<Type, Component> s_Singletons = new Dictionary<Type, Component>();
	static int s_ViewID;

	// Builds the scene and wakes its objects together, as a scene load does; the first frame
	// starts them.
	public static void Load()
	{
		Engine.SceneBuilder = _name => Build();
		Build();
	}

	static void Build()
	{
		s_Singletons.Clear();
		s_Scene = new GameObject("FTK_main").transform;
		s_Scene.gameObject.SetActive(false);
		Add<GridEditor.TableManager>("TableManager");
		Add<VisualParams>("VisualParams");
		Transform onOff = Add<OnOffManager>("OnOffManager").transform;
		// The screens under it start switched off; the game turns them on.
		foreach (Type t in typeof(GameStart).Assembly.GetTypes())
			if (typeof(OnOffManager.ISingleton).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(uiStartGame))
				Add(t, t.Name, onOff).gameObject.SetActive(t == typeof(OverworldCamera));
		Networked<uiStartGame>("uiStartGame", onOff);
		GameObject cam = Get<OverworldCamera>().gameObject;
		Get<OverworldCamera>().m_Camera = cam.AddComponent<Camera>();
		cam.AddComponent<AkAudioListener>();
		cam.AddComponent<RtsCamera>();
		cam.AddComponent<RtsCameraKeys>();
		cam.AddComponent<RtsCameraMouse>();
		FTKHub hub = Add<FTKHub>("FTKHub");
		hub.gameObject.AddComponent<DeveloperConsole>();
		hub.gameObject.AddComponent<CommandLine>();
		hub.m_OverworldCamera = Get<OverworldCamera>().m_Camera;
		hub.m_Dummies = new[] { Make("Dummy", Make("Dummies").transform) };
		Networked<GameFlow>("GameFlow");
		Networked<GameFlowMC>("GameFlowMC");
		Networked<MessageCoordinator>("MessageCoordinator");
		Add<MessagePresenter>("MessagePresenter");
		Networked<ContinueFSMManager>("ContinueFSMManager");
		Networked<EncounterSession>("EncounterSession");
		Networked<EncounterSessionMC>("EncounterSessionMC");
		Add<SerializeGO>("SerializeGO");
		Add<FTKHex>("FTKHex");
		Add<FTKUI>("FTKUI");
		Add<AudioManager>("AudioManager");
		Add<FTKInput>("FTKInput");
		Add<GameCheat>("GameCheat");
		GameLogic logic = Networked<GameLogic>("GameLogic");
		Transform managers = logic.transform;
		logic.m_HazardHexManager = Networked<HazardHexManager>("HazardHexManager", managers);
		logic.m_AlluringPoolManager = Networked<AlluringPoolManager>("AlluringPoolManager", managers);
		logic.m_TownManager = Networked<TownManager>("TownManager", managers);
		logic.m_DayManager = Add<DayManager>("DayManager", managers);
		logic.m_HauntManager = Networked<HauntManager>("HauntManager", managers);
		logic.m_SanctumManager = Networked<SanctumManager>("SanctumManager", managers);
		logic.m_MiscManager = Networked<MiscManager>("MiscManager", managers);
		logic.m_VolcanoManager = Networked<VolcanoManager>("VolcanoManager", managers);
		logic.m_EnemyManager = Networked<EnemyManager>("EnemyManager", managers);
		logic.m_GameEventManager = Networked<GameEventManager>("GameEventManager", managers);
		logic.m_WeatherManager = Networked<WeatherManager>("WeatherManager", managers);
		logic.m_MiniEncounterManager = Networked<MiniEncounterManager>("MiniEncounterManager", managers);
		GameStart start = Add<GameStart>("GameStart");
		start.m_FTKHub = hub;
		start.m_GUIMain = Make("GUIMain").transform;
		start.m_LightRig = Make("LightRig");
		foreach (MonoBehaviour mb in s_Scene.GetComponentsInChildren<MonoBehaviour>(true))
			Fill(mb, 0);
		Get<FTKUI>().m_RewardWindow.AddComponent<uiRewardWindowHUD>();
		Get<OverworldCamera>().m_TitleCamera.gameObject.AddComponent<AkAudioListener>();
		GameObject overlay = Get<OverworldCamera>().m_OverlayCamera.gameObject;
		overlay.AddComponent<AkAudioListener>();
		overlay.AddComponent<FTKBlendImage>();
		overlay.AddComponent<OverlayCamera>();
		hub.m_OverlayCamera = overlay.GetComponent<Camera>();
		Make("Help", Get<FTKHelp.Encyclopedia>().m_PageRoot).AddComponent<FTKHelp.Page>();
		StartGameFE.HouseRule rules = s_Scene.GetComponentInChildren<StartGameFE.HouseRule>(true);
		rules.m_DefaultSlider = Make("Slider", rules.transform).AddComponent<HouseRuleSlider>();
		s_Scene.gameObject.SetActive(true);
		while (s_Scene.childCount > 0)
			s_Scene.GetChild(0).SetParent(null, true);
		UnityEngine.Object.Destroy(s_Scene.gameObject);
	}

	// The scene's serialized values: strings, arrays, lists and serializable classes are never null,
	// and every reference the scene would hold points at the scene's one object of a singleton type
	// or at an object of its own under its owner.
	static void Fill(object _target, int _depth)
	{
		for (Type t = _target.GetType(); t != null && t.Assembly == typeof(GameStart).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(_target) != null)
					continue;
				object value = Value(f.FieldType, f.Name, _target as Component, _depth);
				if (value != null)
					f.SetValue(_target, value);
			}
	}

	static object Value(Type _type, string _name, Component _owner, int _depth)
	{
		if (_type == typeof(string))
			return "";
		if (_type.IsArray)
			return Array.CreateInstance(_type.GetElementType(), 0);
		if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(_type);
		if (_type == typeof(Material))
			return new Material((Shader)null);
		if (_type.IsAbstract || _type.IsInterface || _type.IsGenericType)
			return null;
		if (typeof(Component).IsAssignableFrom(_type) || _type == typeof(GameObject))
		{
			if (_depth > 3 || _owner == null)
				return null;
			bool singleton = _type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null;
			if (singleton && s_Singletons.TryGetValue(_type, out Component one))
				return one;
			// Of the game's own kinds the scene holds its screens and widgets; the map, the
			// characters and the points of interest come at run time.
			if (_type.Assembly == typeof(GameStart).Assembly && !singleton && !_type.Name.StartsWith("ui") && !typeof(FTKInputFocus).IsAssignableFrom(_type) && !typeof(FTKSelectable).IsAssignableFrom(_type))
				return null;
			// A prefab the scene names is a template outside the scene.
			bool prefab = _name.Contains("Prefab");
			GameObject go = prefab ? Engine.CreatePrefab("Scene/" + _owner.name + "/" + _name) : Make(_name, singleton ? null : _owner.transform);
			if (_type == typeof(GameObject))
				return go;
			if (typeof(FTKSelectable).IsAssignableFrom(_type))
				go.AddComponent<UnityEngine.UI.Button>();
			Component c = typeof(Transform).IsAssignableFrom(_type) ? go.transform : go.AddComponent(_type);
			if (singleton)
				s_Singletons[_type] = c;
			if (c is MonoBehaviour)
				Fill(c, prefab ? 4 : _depth + 1);
			return c;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(_type) || _type.IsValueType || !_type.IsDefined(typeof(SerializableAttribute), false) || _type.GetConstructor(Type.EmptyTypes) == null)
			return null;
		object plain = Activator.CreateInstance(_type);
		Fill(plain, _depth + 1);
		return plain;
	}

	static T Get<T>() where T : Component
	{
		return (T)s_Singletons[typeof(T)];
	}

	static GameObject Make(string _name, Transform _parent = null)
	{
		GameObject go = new GameObject(_name);
		go.AddComponent<RectTransform>().SetParent(_parent ?? s_Scene, false);
		return go;
	}

	static Component Add(Type _type, string _name, Transform _parent = null)
	{
		return s_Singletons[_type] = Make(_name, _parent).AddComponent(_type);
	}

	static T Add<T>(string _name, Transform _parent = null) where T : Component
	{
		return (T)Add(typeof(T), _name, _parent);
	}

	// A scene object whose RPCs go through its own PhotonView.
	static T Networked<T>(string _name, Transform _parent = null) where T : Component
	{
		GameObject go = Make(_name, _parent);
		go.AddComponent<PhotonView>().viewID = ++s_ViewID;
		return (T)(s_Singletons[typeof(T)] = go.AddComponent<T>());
	}
}
