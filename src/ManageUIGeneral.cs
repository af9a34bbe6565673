/*
 * Holds plain data records for thing, resource and terrain types, plus a MonoBehaviour that runs
 * the in-game interface. Awake finds its scene objects by name, hides every menu but the start
 * menu, and fixes the layout and tooltip settings. CreateInGameButtons then lays out a grid of
 * buttons for the buildable, unlocked thing types. Each frame, Update refreshes the mouse world
 * position and the circle under it, redraws the info texts and the selection panel, handles Escape
 * pausing and expires tooltips. The selection list and the per-frame mouse cache are shared by the
 * selection, tooltip and hit-test methods, and ShowFinished builds the end-of-level stats from
 * player 1's counters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Describes one kind of thing; every instance starts from the defaults set in the constructor, and
/// yes/no properties are ints where 1 means set, as CreateInGameButtons tests isBuildable == 1 and
/// locked == 0.
/// </summary>
public class ThingType
{
	public int id;
	public string name;
	public Sprite sprite;
	public Sprite spriteForHor;
	public string description;
	public string toolTip;
	public float aiValue;
	public float richnessValue;
	public int isMobile;
	public int canWalkInWater;
	public int canWalkOnGround;
	public float speed;
	public float workerProfitMultiplier;
	public int isWorker;
	public int isDummy;
	public int canBeAttacked;
	public int canAttack;
	public int isBuilding;
	public int isWall;
	public int isDropOff;
	public float dropOffMultiplier;
	public int isHarvestable;
	public ResourceType resourceType;
	public int resourceAmountPerHarvest;
	public int resourceAmountTotal;
	public int isBuildable;
	public int multiBuild;
	public int isMonster;
	public int isAutoSpawnThing;
	public int hp;
	public float naturalRegen;
	public int damage;
	public float knockBackDistance;
	public float splashRadius;
	public float lineAttackRadius;
	public float coolDown;
	public float nonFightActivityCoolDown;
	public float range;
	public float accuracyLack;
	public Sprite arrowSprite;
	public int arrowParticles;
	public float arrowSpeed;
	public int healAmount;
	public int isNecromancer;
	public ThingType necromancyResult;
	public int necromancyResultsNr;
	public int iterateTimerMax;
	public int hasBeenBuiltInThisMap;
	public int locked;
	public ThingType dropsThingType;
	public int dropsThingAmount;
	public ThingType fragCreateThingType;
	public int fragCreateThingAmount;
	public int level;
	public int xpForFight;
	public int xpForFrag;
	public int xpToNextLevel;
	public ThingType nextLevelThingType;
	public float poisonDps;
	public float poisonDuration;
	public float burnDps;
	public float burnDuration;
	public float freezeFactor;
	public float freezeDuration;
	public float circleRegenFactor;
	public float circleCoolDownFactor;
	public List<int> prices = new List<int>();
	public List<int> loots = new List<int>();
	public List<float> lootChances = new List<float>();
	public List<ThingType> necromancyTargets = new List<ThingType>();
	public List<ThingType> unlockRequirements = new List<ThingType>();

	/// <summary>
	/// Needs a scene object named "Manager" with a General component, or the constructor throws
	/// before setting any field.
	/// </summary>
	public ThingType(int tid)
	{
		General general = GameObject.Find("Manager").GetComponent<General>();
		id = tid;
		name = "A thing";
		sprite = null;
		spriteForHor = null;
		description = string.Empty;
		toolTip = string.Empty;
		aiValue = 0f;
		richnessValue = 0f;
		isMobile = 0;
		canWalkInWater = 1;
		canWalkOnGround = 1;
		speed = 0.03f;
		hp = 1;
		naturalRegen = 0f;
		damage = 5;
		knockBackDistance = 0.5f;
		splashRadius = 0f;
		lineAttackRadius = 0f;
		coolDown = 0.6f;
		nonFightActivityCoolDown = 2f;
		range = 1.2f;
		accuracyLack = 0.055f;
		arrowSpeed = 0.2f;
		healAmount = 0;
		isNecromancer = 0;
		necromancyResult = null;
		necromancyResultsNr = 1;
		canBeAttacked = 0;
		canAttack = 0;
		isBuilding = 0;
		isWall = 0;
		isWorker = 0;
		workerProfitMultiplier = 1f;
		isDummy = 0;
		isDropOff = 0;
		dropOffMultiplier = 1f;
		isHarvestable = 0;
		resourceType = null;
		// Per-harvest yield scales with the global multiplier; for example, a harvestingMultiplier
		// of 2 gives 5 * 2 = 10.
		resourceAmountPerHarvest = 5 * general.harvestingMultiplier;
		resourceAmountTotal = 150;
		isBuildable = 0;
		multiBuild = 1;
		isMonster = 0;
		isAutoSpawnThing = 0;
		iterateTimerMax = 5;
		hasBeenBuiltInThisMap = 0;
		locked = 0;
		dropsThingType = null;
		dropsThingAmount = 1;
		fragCreateThingType = null;
		fragCreateThingAmount = 1;
		level = 1;
		xpToNextLevel = 100;
		// Both XP awards start at -1 rather than 0, so a type that never sets them keeps a value
		// distinct from a real zero award.
		xpForFight = -1;
		xpForFrag = -1;
		poisonDps = 0f;
		poisonDuration = 0f;
		burnDps = 0f;
		burnDuration = 0f;
		// Freeze and circle factors default to 1 so that, as multipliers, they leave values
		// unchanged until a type sets them.
		freezeFactor = 1f;
		freezeDuration = 0f;
		circleRegenFactor = 1f;
		circleCoolDownFactor = 1f;
	}
}

/// <summary>
/// A resource kind identified by id, with a display name and a color; new instances are white and
/// named "A resource".
/// </summary>
public class ResourceType
{
	public int id;
	public string name;
	public Color color;

	public ResourceType(int tid)
	{
		id = tid;
		name = "A resource";
		color = Color.white;
	}
}

/// <summary>
/// A terrain kind whose factors all default to 1 and whose flags mark it as ground, not water, and
/// as a possible AI start.
/// </summary>
public class TerrainType
{
	public int id;
	public string name;
	public Color color;
	public float speedFactor;
	public float regenFactor;
	public float coolDownFactor;
	public int isWater;
	public int isGround;
	public int canBeAiStart;
	public int minCircleDifficultyToSpawnIn;
	public float rarity;
	public List<ThingType> thingTypes = new List<ThingType>();
	public List<float> thingTypeCountMin = new List<float>();
	public List<float> thingTypeCountMax = new List<float>();

	public TerrainType(int tid)
	{
		id = tid;
		name = "A terrain";
		color = Color.gray;
		speedFactor = 1f;
		regenFactor = 1f;
		coolDownFactor = 1f;
		isWater = 0;
		isGround = 1;
		canBeAiStart = 1;
		minCircleDifficultyToSpawnIn = 0;
		rarity = 0f;
	}
}

public class ManageUI : MonoBehaviour
{

	public GameObject prefButton;
	public GameObject prefFlyingLabel;
	public GameObject thingButtonsGroup;
	public GameObject creatingThingObject;
	public CreatingThing creatingThing;
	public ThingType creatingThingType;
	public string toolTip;

	public Text generalInfoText;
	public Text playerInfoText;

	public int buttonSize;
	public int spacing;
	public int buttonsPerRow;

	/// <summary>
	/// Together with createdButtons, tracks the grid cursor used by CreateThingButton; both are
	/// reset by CreateInGameButtons.
	/// </summary>
	private int currentRow;
	private int createdButtons;

	public int activeMenu;

	public float flashDuration;
	public float doubleClickDuration;
	public float healthBarWithScale;
	public float xpBarWithScale;
	public CameraMoves cameraMoves;

	public GameObject toolTipGroup;
	public GameObject toolTipTextObject;
	public Text toolTipTextComponent;
	public float toolTipX;
	public float toolTipY;
	public float toolTipWidth;
	public float hideToolTipTimer;
	public float toolTipDuration;
	public int drawInfo;
	public Circle currentCircle;
	public Vector3 mouseWorldPos;
	public Vector2 currentMouseWorldPos;
	private Thing lastThingUnderMouse;
	/// <summary>
	/// Set to 1 once GetThingUnderMouse has searched in the current frame, and reset to 0 by Update
	/// along with lastThingUnderMouse.
	/// </summary>
	private int thingUnderMouseIsRefreshedThisUpdate;
	public GameObject infoPanelObject;
	public GameObject infoPanelTextObject;
	public Text infoPanelText;
	/// <summary>
	/// The first entry drives the info panel text; entries can become null when their things are
	/// destroyed, and Update and DeselectAll tolerate that.
	/// </summary>
	public List<Thing> selectedThings = new List<Thing>();

	public GameObject startMenu;
	public GameObject inGameMenu;
	public GameObject inGameUI;
	public GameObject newGameStep1Menu;
	public GameObject levelFinishedMenu;

	public Color colorLightGray;
	public Color colorHappyGreen;
	public Color colorPoisoned;
	public float escapeRePressDelay;

	public GameObject finishedStatsGeneral;
	public GameObject finishedStatsCreated;
	public GameObject finishedStatsDestroyed;
	public Text finishedStatsGeneralText;
	public Text finishedStatsCreatedText;
	public Text finishedStatsDestroyedText;
	public GameObject finishedNewGameButton;
	public GameObject finishedRetryButton;
	public GameObject finishedContinueButton;

	public GameObject introText;
	public GameObject finishedTitleObject;
	public Text finishedTitleText;
	public GameObject victoryButtons;
	public GameObject defeatButtons;
	public GameObject justQuitButtons;

	public GameObject manager;
	public General general;
	public GenerateMap generateMap;
	public ManageContent manageContent;

	public List<Color> playerColors = new List<Color>();
	
	#region Init
	void Awake()
	{
		// Every later lookup depends on these objects; apart from thingButtonsGroup, which only
		// logs, a missing object throws a NullReferenceException in this method.
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		generateMap = manager.GetComponent<GenerateMap>();

		generalInfoText = GameObject.Find("GeneralInfo").GetComponent<Text>();
		playerInfoText = GameObject.Find("PlayerInfo").GetComponent<Text>();
		thingButtonsGroup = GameObject.Find("ThingButtonsGroup");
		if (thingButtonsGroup == null)
		{
			Debug.Log("thingButtonsGroup null");
		}
		manageContent = general.GetComponent<ManageContent>();
		creatingThingObject = GameObject.Find("CreatingThing");
		creatingThing = creatingThingObject.GetComponent<CreatingThing>();
		cameraMoves = Camera.main.GetComponent<CameraMoves>();

		toolTipGroup = GameObject.Find("ToolTipGroup");
		// FindChild searches only direct children, so the tooltip's text object must sit right
		// under ToolTipGroup.
		toolTipTextObject = toolTipGroup.transform.FindChild("Text").gameObject;
		toolTipTextComponent = toolTipTextObject.GetComponent<Text>();

		infoPanelObject = GameObject.Find("InfoPanel");
		infoPanelTextObject = infoPanelObject.transform.FindChild("MainText").gameObject;
		infoPanelText = infoPanelTextObject.GetComponent<Text>();


		startMenu = GameObject.Find("StartMenu");
		inGameMenu = GameObject.Find("InGameMenu");
		newGameStep1Menu = GameObject.Find("NewGameStep1");
		inGameUI = GameObject.Find("InGameUI");
		
		levelFinishedMenu = GameObject.Find("FinishedMenu");
		finishedStatsGeneral = levelFinishedMenu.transform.FindChild("FinishedStatsGeneral").gameObject;
		finishedStatsCreated = levelFinishedMenu.transform.FindChild("FinishedStatsCreated").gameObject;
		finishedStatsDestroyed = levelFinishedMenu.transform.FindChild("FinishedStatsDestroyed").gameObject;
		finishedTitleObject = levelFinishedMenu.transform.FindChild("FinishedTitle").gameObject;
		victoryButtons = levelFinishedMenu.transform.FindChild("VictoryButtons").gameObject;
		defeatButtons = levelFinishedMenu.transform.FindChild("DefeatButtons").gameObject;
		justQuitButtons = levelFinishedMenu.transform.FindChild("JustQuitButtons").gameObject;

		finishedTitleText = finishedTitleObject.GetComponent<Text>();
		finishedStatsGeneralText = finishedStatsGeneral.GetComponent<Text>();
		finishedStatsCreatedText = finishedStatsCreated.GetComponent<Text>();
		finishedStatsDestroyedText = finishedStatsDestroyed.GetComponent<Text>();
		
		introText = GameObject.Find("IntroText");
		
		// Index order matters, since other code reads these colors by player index; HexToColorRGBA
		// supplies the low alpha given here.
		playerColors.Add(HexToColorRGBA("000000", 0.1f));
		playerColors.Add(HexToColorRGBA("ffffff", 0.1f));
		playerColors.Add(HexToColorRGBA("ff0000", 0.2f));
		
		inGameUI.SetActive(false);
		drawInfo = 1;
		
		creatingThingType = null;
		toolTip = string.Empty;
		
		buttonSize = 80;
		spacing = 10;
		// Reserves 220 pixels and uses integer division before Floor; for example, a
		// 1280-pixel-wide screen gives 1060 / 90 = 11 buttons per row.
		buttonsPerRow = Mathf.RoundToInt(Mathf.Floor((Screen.width - 220) / (buttonSize + spacing)));

		flashDuration = 0.1f;
		doubleClickDuration = 0.5f;

		//ToolTip
		healthBarWithScale = 0.5f; // factor
		xpBarWithScale = 0.25f;
		hideToolTipTimer = -999f;
		toolTipDuration = 0.05f;
		// Width is read once here and used by ShowToolTip to keep the box on screen, so later
		// resizing of the tooltip is not picked up.
		toolTipWidth = toolTipGroup.GetComponent<RectTransform>().rect.width;

		currentCircle = null;
		mouseWorldPos = Vector3.zero;
		currentMouseWorldPos = Vector2.zero;
		lastThingUnderMouse = null;
		thingUnderMouseIsRefreshedThisUpdate = 0;
		
		// Hides everything first, which also sets activeMenu to 0, so the start menu must be
		// re-enabled and activeMenu set to 1 afterwards.
		HideAllMenus();
		activeMenu = 1;
		startMenu.SetActive(true);
		
		colorLightGray = HexToColor("dddddd");
		colorHappyGreen = HexToColor("82dc31");
		colorPoisoned = HexToColor("7fcf20");
	}

	/// <summary>
	/// Rebuilds the grid cursor from zero and adds one button per thing type in content order that
	/// is buildable and unlocked; existing buttons are not removed here.
	/// </summary>
	public void CreateInGameButtons()
	{
		createdButtons = 0;
		currentRow = 0;
		for (int i = 0; i < manageContent.thingTypes.Count; i++)
		{
			if (manageContent.thingTypes[i].isBuildable == 1 && manageContent.thingTypes[i].locked == 0)
			{
				CreateThingButton(manageContent.thingTypes[i]);
			}
		}
	}
	#endregion Init
	


	#region Info
	void Update()
	{
		// Clearing the cache here means the first GetThingUnderMouse call after this Update
		// searches afresh against the new mouse position.
		thingUnderMouseIsRefreshedThisUpdate = 0;
		lastThingUnderMouse = null;
		mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		currentMouseWorldPos = new Vector2(mouseWorldPos.x, mouseWorldPos.y);
		// currentCircle is null when the mouse is over no circle, and GetThingUnderMouse then
		// falls back to scanning all things.
		currentCircle = general.CircleWithPoint(mouseWorldPos.x, mouseWorldPos.y);

		if (generalInfoText)
		{
			generalInfoText.text = string.Empty;
			// Converts frame time to frames per second and clamps it to 1–99; for example, a
			// deltaTime of 0.02 shows 50.
			generalInfoText.text += "fps: " + Mathf.Clamp(Mathf.RoundToInt(1 / Time.deltaTime), 1, 99) + "\n";
			if (drawInfo == 1)
			{
				generalInfoText.text += "Things: " + general.allThings.Count + "\n";
				List<GameObject> allThingsGo = new List<GameObject>(GameObject.FindGameObjectsWithTag("Thing"));
				// Shows the tracked list count next to the number of objects tagged "Thing", so a
				// mismatch between the two is visible on screen.
				generalInfoText.text += "Things (TAG): " + allThingsGo.Count + "\n";
				generalInfoText.text += "Circles: " + general.circles.Count + "\n";
				generalInfoText.text += "Connections: " + general.connections.Count + "\n";
			}
		}

		if (playerInfoText)
		{
			playerInfoText.text = string.Empty;
			if (drawInfo == 1)
			{
				for (int p = 0; p < general.players.Count; p++)
				{
					// Only player index 1 is listed; index 0 of thingsOfType is shown as
					// "Workers", and only resources with a non-zero amount get a line.
					if (p == 1)
					{
						playerInfoText.text += "Workers: " + general.players[p].thingsOfType[0] + "\n";
						for (int r = 0; r < manageContent.resourceTypes.Count; r++)
						{
							if (general.players[p].resources[r] != 0)
							{
								playerInfoText.text += manageContent.resourceTypes[r].name + ": " + general.players[p].resources[r] + "\n";
							}
						}
					}
				}
			}
		}

		// Show selected thing's details in the UI
		if (selectedThings.Count > 0)
		{
			if (selectedThings[0] != null)
			{
				infoPanelText.text = selectedThings[0].GetDetailsString();
			}
			else
			{
				// A destroyed first selection is dropped one entry per frame; the panel keeps its
				// previous text during that frame.
				selectedThings.RemoveAt(0);
			}
		}
		else
		{
			infoPanelText.text = string.Empty;
		}

		// GetKey stays true while the key is held, so the 0.25-second delay stops a single press
		// from toggling pause on consecutive frames.
		if (escapeRePressDelay <= 0 && Input.GetKey("escape"))
		{
			escapeRePressDelay = 0.25f;
			if (general.isPaused == 0)
			{
				general.Pause();
				if (general.levelIsFinished == 0)
				{
					inGameMenu.SetActive(true);
				}
				else
				{
					ShowFinished();
				}
			}
			else
			{
				// When paused, Escape only resumes if one of these two menus is showing, so a
				// pause made with other menus open is left alone.
				if (inGameMenu.activeSelf || levelFinishedMenu.activeSelf)
				{
					general.UnPause();
					inGameMenu.SetActive(false);
					levelFinishedMenu.SetActive(false);
				}
			}
		}
		escapeRePressDelay -= Time.deltaTime;

		// Tool tip stuff
		hideToolTipTimer -= Time.deltaTime;
		// When the timer runs out hide tooltip again
		if (hideToolTipTimer <= 0 && hideToolTipTimer != -999f)
		{
			// Resets the timer to -999 before hiding; a tooltip therefore stays up only while
			// ShowToolTip is called again within toolTipDuration.
			hideToolTipTimer = -999f;
			HideToolTip();
		}
	}
	#endregion Info



	#region Menu
	/// <summary>
	/// Turns off the four menu panels and sets activeMenu to 0; the in-game UI and tooltip are not
	/// touched.
	/// </summary>
	public void HideAllMenus()
	{
		activeMenu = 0;
		startMenu.SetActive(false);
		inGameMenu.SetActive(false);
		newGameStep1Menu.SetActive(false);
		levelFinishedMenu.SetActive(false);
	}
	#endregion Menu





	public static Color RandomColor()
	{
		float r = Random.value;
		float g = Random.value;
		float b = Random.value;
		return new Color(r, g, b, 1);
	}

	/// <summary>
	/// Reads three two-digit hex pairs as red, green and blue with full alpha; for example,
	/// "1a2b3c" gives bytes 26, 43, 60. An empty string logs and returns gray, and a string shorter
	/// than six characters makes Substring throw.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		if (hex == string.Empty){ Debug.Log("Hex to color, hex was empty"); return Color.gray;}
		
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}
	
	/// <summary>
	/// Same parsing as HexToColor but with no empty check, scaling each byte to 0–1 and using the
	/// caller's alpha as given.
	/// </summary>
	public static Color HexToColorRGBA(string hex, float a)
	{
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color(r / 255f, g / 255f, b / 255f, a);
	}

	#region UI
	/// <summary>
	/// Places the button by the running count; for example, with 11 per row, the 12th button
	/// (createdButtons 11, currentRow 1) gets x = 0 and y = -100, and the 13th gets x = 90.
	/// </summary>
	public GameObject CreateThingButton(ThingType thingType)
	{
		int newButtonX = (createdButtons - (currentRow * buttonsPerRow)) * (buttonSize + spacing);
		int newButtonY = -currentRow * (buttonSize + (2 * spacing));
		Vector3 startingPos = new Vector3(newButtonX, newButtonY, 0f);
		GameObject buttonGo = Instantiate(prefButton, startingPos, Quaternion.identity) as GameObject;

		buttonGo.transform.SetParent(thingButtonsGroup.transform);
		// Instantiate set the computed offsets as a world position; copying it into localPosition
		// after parenting makes them offsets within the button group instead.
		buttonGo.transform.localPosition = buttonGo.transform.position;
		buttonGo.GetComponent<ThingButton>().Init(thingType);

		createdButtons++;
		// Moves to the next row once the count fills the current row; for example, after the 11th
		// of 11 buttons, currentRow becomes 1.
		if (createdButtons >= (currentRow + 1) * buttonsPerRow)
		{
			currentRow++;
		}
		
		return buttonGo;
	}

	public void SelectOnly(Thing tthing)
	{
		DeselectAll();
		SelectAdd(tthing);
	}

	/// <summary>
	/// The Contains check keeps the list free of duplicates, so a thing's selection circle and
	/// status are set only once.
	/// </summary>
	public void SelectAdd(Thing tthing)
	{
		if (!selectedThings.Contains(tthing))
		{
			selectedThings.Add(tthing);
			tthing.selectionCircle.SetActive(true);
			tthing.selectedStatus = 1;
			tthing.UpdateXpBar();
		}
	}

	/// <summary>
	/// Returns 1 or 0 instead of a bool, matching the int-flag style used throughout.
	/// </summary>
	public int IsSelected(Thing tthing)
	{
		if (selectedThings.Contains(tthing)){ return 1; }
		return 0;
	}

	/// <summary>
	/// Skips null entries left by destroyed things, but clears the whole list, so stale references
	/// are dropped as well.
	/// </summary>
	public void DeselectAll()
	{
		foreach (Thing selThing in selectedThings)
		{
			if (selThing != null)
			{
				selThing.selectionCircle.SetActive(false);
				selThing.selectedStatus = 0;
				selThing.UpdateXpBar();
			}
		}
		selectedThings.Clear();
	}

	public void CameraToCircle(Circle tcircle)
	{
		cameraMoves.ToV3Point(tcircle.transform.position);
	}

	public void CameraDistanceReset()
	{
		cameraMoves.ResetCameraDistance();
	}

	public void ShowToolTip(float tx, float ty, string str)
	{
		// Clamps only the horizontal position so the box of width toolTipWidth fits; for example,
		// a 1280-pixel screen and a width of 300 cap x at 980. The vertical position is not
		// clamped.
		float tipX = Mathf.Clamp(tx, 0, Screen.width - toolTipWidth);
		float tipY = ty;
		toolTipGroup.SetActive(true);
		toolTipTextComponent.text = str;
		toolTipGroup.transform.position = new Vector3(tipX, tipY, toolTipGroup.transform.position.z);

		// Set a timer for it to disappear (mouse hover directly optimization)
		hideToolTipTimer = toolTipDuration;
	}
	
	public void ShowToolTipFromWorldPoint(float xx, float yy, string str)
	{
		// Projects the world point on the z = 0 plane to screen pixels, then shows the tooltip
		// there.
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(xx, yy, 0));
		ShowToolTip(s.x, s.y, str);
	}
	
	public void HideToolTip()
	{
		toolTipGroup.SetActive(false);
	}
	#endregion UI
	
	public void ShowFeedback(string str)
	{
		Debug.Log("Feedback: " + str);
	}
	
	public void ShowFinished()
	{
		levelFinishedMenu.SetActive(true);
		// levelFinishResult 0, 1 and 2 select the title and button set; any other value leaves
		// whatever the panel showed before.
		if (general.levelFinishResult == 0)
		{
			finishedTitleText.text = "You're dead. Try again?";
			victoryButtons.SetActive(false);
			defeatButtons.SetActive(true);
			justQuitButtons.SetActive(false);
		}
		if (general.levelFinishResult == 1)
		{
			finishedTitleText.text = "Victory! Try harder difficulty?";
			victoryButtons.SetActive(true);
			defeatButtons.SetActive(false);
			justQuitButtons.SetActive(false);
		}
		if (general.levelFinishResult == 2)
		{
			finishedTitleText.text = "Over. Try again?";
			victoryButtons.SetActive(false);
			defeatButtons.SetActive(false);
			justQuitButtons.SetActive(true);
		}
		
		// Stats come from player index 1, and its per-type and per-resource arrays are indexed in
		// step with manageContent, so they must be at least as long.
		Player player = general.players[1];
		int unlockThreashHold = 200;
		
		//Game General Info
		string endRunInfo = string.Empty;
		endRunInfo += "This game stats:\n";
		endRunInfo += "Circles discovered: " + general.circles.Count + "\n";

		if(player.levelsGainedEver > 0){ endRunInfo += "Levels gained: " + player.levelsGainedEver + "\n"; }
		endRunInfo += "\n";

		endRunInfo += "Resources gathered:\n"; 
		for(int i = 0; i < manageContent.resourceTypes.Count; i++) //example                  Wood: 123
		{
			if(player.resourcesHarvestedEver[i] > 0)
			{
				endRunInfo += manageContent.resourceTypes[i].name + ": " + player.resourcesHarvestedEver[i] + "\n";
			}
		}
		finishedStatsGeneralText.text = endRunInfo;

		//Created ThingTypes list
		endRunInfo = string.Empty;
		endRunInfo += "You created: \n";
		for (int i = 0; i < manageContent.thingTypes.Count; i++) //example                  Technically blue (fire): <color=#3255bb>123</color>
		{
			if (player.thingsOfTypeCreatedEver[i] > 0)
			{
				// Highlights types above level 1 or with an aiValue above 200; for example, a
				// level-1 type with an aiValue of 250 is wrapped in a rich-text color tag.
				if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > unlockThreashHold)
				{
					endRunInfo += "<color=#7fcf20>";
				}
				endRunInfo += manageContent.thingTypes[i].name + ": " + player.thingsOfTypeCreatedEver[i];
				if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > unlockThreashHold)
				{
					endRunInfo += "</color>";
				}
				endRunInfo += "\n";
			}
		}
		finishedStatsCreatedText.text = endRunInfo;

		//Destroyed ThingTypes list
		endRunInfo = string.Empty;
		endRunInfo += "You sent to a better place: \n";
		for (int i = 0; i < manageContent.thingTypes.Count; i++) //example                  Technically blue (fire): <color=#3255bb>123</color>
		{
			if (player.thingsOfTypeFraggedEver[i] > 0)
			{
				if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > unlockThreashHold)
				{
					endRunInfo += "<color=#ec4916>";
				}
				endRunInfo += manageContent.thingTypes[i].name + ": " + player.thingsOfTypeFraggedEver[i];
				if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > unlockThreashHold)
				{
					endRunInfo += "</color>";
				}
				endRunInfo += "\n";
			}
		}
		finishedStatsDestroyedText.text = endRunInfo;
	}
	
	/// <summary>
	/// Reports 1 whenever a thing type is being placed through CreatingThing, regardless of the
	/// pointer position, and 0 otherwise.
	/// </summary>
	public int ClickedOnUI()
	{
		if (creatingThing.thingType != null)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Spawns the label prefab at a world position on z = 0 and hands it the text and color before
	/// returning its component.
	/// </summary>
	public FlyingLabel CreateFlyingLabel(float xx, float yy, string str, Color tcolor)
	{
		Vector3 tpos = new Vector3(xx, yy, 0f);
		GameObject o = Instantiate(prefFlyingLabel, tpos, Quaternion.identity) as GameObject;
		FlyingLabel fl = o.GetComponent<FlyingLabel>();
		fl.Init(str, tcolor);
		return fl;
	}

	/// <summary>
	/// Caches one search per frame: repeat calls return the first result, and a miss is cached as
	/// null because Update has already cleared lastThingUnderMouse.
	/// </summary>
	public Thing GetThingUnderMouse()
	{
		if (thingUnderMouseIsRefreshedThisUpdate == 1)
		{
			return lastThingUnderMouse;
		}
		thingUnderMouseIsRefreshedThisUpdate = 1;
		// Center distance (circle.pos to the thing)
		if (currentCircle != null)
		{
			// Searches only the hovered circle's things when there is one; the first thing within
			// 0.5 world units wins, in list order, not the nearest.
			foreach (Thing tt in currentCircle.things)
			{
				if (Vector2.Distance(tt.currentPos, currentMouseWorldPos) < 0.5f)
				{
					lastThingUnderMouse = tt;
					return tt;
				}
			}
		}
		else
		{
			foreach (Thing tt in general.allThings)
			{
				if (Vector2.Distance(tt.currentPos, currentMouseWorldPos) < 0.5f)
				{
					lastThingUnderMouse = tt;
					return tt;
				}
			}
		}
		return null;
	}
}
