// The example that does Unity's part: what the Unity editor's scene and prefabs would hold, with
// the names that the scripts' Find calls and button handlers use and blank placeholder art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Scene
	{
		/// <summary>
		/// Collects the templates made during Load. They stay in the scene's object list until the
		/// end of Load. The list is static and Load can run again, so it is cleared there.
		/// </summary>
		static List<GameObject> prefabs = new List<GameObject>();

		/// <summary>Builds an empty scene anew and wakes it.</summary>
		public static void Load()
		{
			// Clears the engine's objects, behaviours, input and quit flag, so each Load starts
			// from nothing.
			Engine.NewScene();

			// Engine.Load wakes objects in the order they were made, and each object's components
			// in the order listed here, so General gets Awake before the other manager components.
			GameObject manager = Make("Manager", null, typeof(General), typeof(ManageContent), typeof(GenerateMap), typeof(ManageUI), typeof(AStar), typeof(Saving));
			GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraMoves));
			// The tag lets Camera.main find this camera, which the mouse command and the engine's
			// mouse messages both need.
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			GameObject thingsGroup = Make("ThingsGroup", null);

			// The menu is made before the StartMenu button of the same name, so Find gives the menu.
			GameObject newGameStep1 = Make("NewGameStep1", null);
			foreach (string level in new[] { "A", "B", "C", "D", "E", "F" })
				MenuButton("Difficulty" + level, newGameStep1, "DifficultyOption", level == "B");
			foreach (string size in new[] { "XXS", "XS", "S", "M", "L", "XL" })
				MenuButton("Size" + size, newGameStep1, "SizeOption", size == "S");
			MenuButtons(newGameStep1, "NewGameActualStart", "BackToMainMenuStart");
			// Each button's name is the MainMenuButtons method that the press command invokes.
			MenuButtons(Make("StartMenu", null), "NewGameStep1", "LoadFromMainMenu", "QuitApplication");

			GameObject inGameUI = Make("InGameUI", null);
			Make("GeneralInfo", inGameUI, typeof(Text));
			Make("PlayerInfo", inGameUI, typeof(Text));
			Make("ThingButtonsGroup", inGameUI).transform.position = new Vector3(60, 200, 0);
			Make("MainText", Make("InfoPanel", inGameUI), typeof(Text));
			MenuButtons(inGameUI, "ShowIngameMenu");
			// This Text also carries a DismissableButton, so "press IntroText" clicks it.
			Make("IntroText", inGameUI, typeof(Text), typeof(DismissableButton));

			MenuButtons(Make("InGameMenu", null), "ContinueGame", "SaveGame", "LoadGame", "QuitToMainMenu", "QuitAndShowFinish");

			GameObject finished = Make("FinishedMenu", null);
			foreach (string text in new[] { "FinishedTitle", "FinishedStatsGeneral", "FinishedStatsCreated", "FinishedStatsDestroyed" })
				Make(text, finished, typeof(Text));
			// The three groups share button names. Press picks the first active match in the order
			// made, so which groups are inactive decides which button is clicked.
			MenuButtons(Make("VictoryButtons", finished), "NewGameStep1FromLevelFinishedScreen", "ContinueGame");
			MenuButtons(Make("DefeatButtons", finished), "RestartLevel", "NewGameStep1FromLevelFinishedScreen");
			MenuButtons(Make("JustQuitButtons", finished), "RestartLevel", "NewGameStep1FromLevelFinishedScreen");
			MenuButtons(finished, "QuitToMainMenu");

			GameObject toolTip = Make("ToolTipGroup", null, typeof(RectTransform));
			toolTip.GetComponent<RectTransform>().rect = new Rect(0, 0, 300, 100);
			Make("Text", toolTip, typeof(Text));
			// The BoxCollider2D lets this object receive the engine's OnMouseDown and OnMouseOver
			// messages when the mouse is over it.
			Make("CreatingThing", null, typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(CreatingThing));

			GenerateMap generateMap = manager.GetComponent<GenerateMap>();
			generateMap.thingsGroup = thingsGroup;
			generateMap.prefThing = ThingPrefab();
			generateMap.prefCircle = Prefab("Circle", "Circle", typeof(Circle));
			// These children are made after Prefab listed the circle. MakePrefab also removes
			// children, so they leave the scene with it.
			foreach (string visual in new[] { "VisualCircle", "VisualConnectionRight", "VisualConnectionUp", "VisualConnectionLeft", "VisualConnectionDown" })
				Make(visual, generateMap.prefCircle, typeof(SpriteRenderer));
			generateMap.prefSplashEffect = Prefab("SplashEffect", "Untagged", typeof(SplashEffect));

			ManageUI manageUI = manager.GetComponent<ManageUI>();
			manageUI.prefFlyingLabel = Prefab("FlyingLabel", "Untagged", typeof(FlyingLabel));
			Make("Text", manageUI.prefFlyingLabel, typeof(Text));
			Make("TextShadow", manageUI.prefFlyingLabel, typeof(Text));
			manageUI.prefButton = Prefab("Button", "Untagged", typeof(ThingButton), typeof(Button));
			Make("Text", manageUI.prefButton, typeof(Text));
			// imageObject points at a child of the template; Instantiate repoints it to the
			// matching child of each clone.
			manageUI.prefButton.GetComponent<ThingButton>().imageObject = Make("Image", manageUI.prefButton, typeof(Image));

			ManageContent manageContent = manager.GetComponent<ManageContent>();
			// Every public Sprite field of ManageContent gets a blank Sprite named after the
			// field, so none is null and each can be told apart by its name.
			foreach (FieldInfo field in typeof(ManageContent).GetFields())
				if (field.FieldType == typeof(Sprite))
					field.SetValue(manageContent, new Sprite { name = field.Name });

			// Taking the templates out before Engine.Load means they are never found, woken or
			// updated; only the clones made by Instantiate join the scene.
			foreach (GameObject prefab in prefabs) Engine.MakePrefab(prefab);
			prefabs.Clear();
			Engine.Load();
		}

		static GameObject ThingPrefab()
		{
			GameObject thing = Prefab("Thing", "Thing", typeof(Thing), typeof(BoxCollider2D), typeof(NewBehaviourScript));
			GameObject visualGroup = Make("VisualGroup", thing);
			Make("Visual", visualGroup, typeof(SpriteRenderer));
			Make("VisualAura", visualGroup, typeof(SpriteRenderer));
			// These three start inactive. CloneTree copies activeSelf, so every Thing clone starts
			// with them hidden.
			foreach (string hidden in new[] { "VisualBurn", "VisualFreeze", "Selection" })
				Make(hidden, visualGroup).SetActive(false);
			Make("HealthBarFront", Make("HealthBarGroup", visualGroup));
			GameObject xpBarGroup = Make("XpBarGroup", visualGroup);
			Make("XpBarFront", xpBarGroup);
			Make("XpBarBack", xpBarGroup);

			Thing script = thing.GetComponent<Thing>();
			// The arrow is a separate template, not a child of Thing, so each Thing clone's
			// prefArrow still points at this template; the two materials are likewise shared by
			// all clones.
			script.prefArrow = Prefab("Arrow", "Arrow", typeof(Arrow));
			Make("Visual", script.prefArrow, typeof(SpriteRenderer), typeof(ParticleSystem));
			script.flashMaterial = new Material { name = "flashMaterial" };
			script.flashHealMaterial = new Material { name = "flashHealMaterial" };
			return thing;
		}

		static GameObject Make(string name, GameObject parent, params Type[] components)
		{
			var o = new GameObject(name, components);
			// A null parent leaves the object at the root. SetParent keeps the world position,
			// which for a new object is the origin.
			if (parent != null) o.transform.SetParent(parent.transform);
			return o;
		}

		/// <summary>Leaves the scene, with its children, before the scene wakes.</summary>
		static GameObject Prefab(string name, string tag, params Type[] components)
		{
			GameObject prefab = Make(name, null, components);
			prefab.tag = tag;
			prefabs.Add(prefab);
			return prefab;
		}

		static void MenuButtons(GameObject parent, params string[] names)
		{
			foreach (string name in names) MenuButton(name, parent, "Untagged", false);
		}

		static void MenuButton(string name, GameObject parent, string tag, bool active)
		{
			GameObject button = Make(name, parent, typeof(Image), typeof(MainMenuButtons));
			button.tag = tag;
			// MainMenuButtons.active is an int: 1 for the preselected option and 0 otherwise.
			button.GetComponent<MainMenuButtons>().active = active ? 1 : 0;
		}
	}
}
