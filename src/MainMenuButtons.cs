/*
 * Handles menu button clicks: buttons switch panels through ManageUI, start, pause, save or load
 * through General, and set the difficulty multiplier and map size that GenerateMap reads. Option
 * buttons of one kind share a tag and act as a group, so a click grays every object with that tag,
 * highlights the clicked button and stores its value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButtons : MonoBehaviour 
{
	GameObject manager;
	General general;
	ManageUI manageUI;
	Image image;

	public int active;


	
	void Awake() 
	{ 
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageUI = manager.GetComponent<ManageUI>();
		image = GetComponent<Image>();
	}
	
	/// <summary>
	/// Difficulty options start gray, and a button whose active field is 1 is then highlighted.
	/// </summary>
	void Start() 
	{ 
		if(tag == "DifficultyOption")
		{
			SetPassive();
		}
		if(active == 1)
		{
			SetActive();
		}
	
	}


	public void SetPassive()
	{
		image.color = manageUI.colorLightGray;
	}
	public void SetActive()
	{
		image.color = manageUI.colorHappyGreen;
	}
	public void SetSameTagObjectsPassive()
	{
		// Expects every object with this tag to have a MainMenuButtons component.
		foreach(GameObject tobject in new System.Collections.Generic.List<GameObject>(GameObject.FindGameObjectsWithTag(tag)))
		{
			tobject.GetComponent<MainMenuButtons>().SetPassive();
		}
	}





	public void NewGameStep1()
	{
		manageUI.newGameStep1Menu.SetActive(true);
		manageUI.startMenu.SetActive(false);
	}

	public void NewGameStep1FromLevelFinishedScreen()
	{
		manageUI.newGameStep1Menu.SetActive(true);
		manageUI.levelFinishedMenu.SetActive(false);
	}
	
	public void LoadFromMainMenu()
	{
		general.StartGame();
		manageUI.introText.SetActive(false);

		general.saving.Load();



	}

	public void RestartLevel()
	{
		general.RestartLevel();
	}

	public void QuitApplication()
	{
		Application.Quit();
	}

	public void ShowIngameMenu()
	{
		general.Pause();
		manageUI.inGameMenu.SetActive(true);
	}

	public void ContinueGame()
	{
		general.UnPause();
		manageUI.HideAllMenus();
	}

	public void SaveGame()
	{
		general.saving.Save();
		general.UnPause();
		manageUI.HideAllMenus();
	}

	public void LoadGame()
	{
		general.saving.Load();
		general.UnPause();
		manageUI.HideAllMenus();
	}

	public void QuitToMainMenu()
	{
		manageUI.inGameMenu.SetActive(false);
		manageUI.levelFinishedMenu.SetActive(false);
		manageUI.startMenu.SetActive(true);		
	}

	public void QuitAndShowFinish()
	{
		general.levelFinishResult = 2;
		general.Pause();
		manageUI.ShowFinished();
	}

	/// <summary>
	/// The value multiplies each circle's difficulty in GetDifficulty, so 0.5 halves it and 100
	/// raises it a hundredfold before rounding.
	/// </summary>
	public void DifficultyA()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 0.5f;
	}
	public void DifficultyB()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 1f;
	}
	public void DifficultyC()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 2f;
	}
	public void DifficultyD()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 4f;
	}
	public void DifficultyE()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 20f;
	}
	public void DifficultyF()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.difficulty = 100f;
	}



	/// <summary>
	/// mapSize is the number of circles along each side; at 2 there is no inner circle, so
	/// GenerateMap skips its start and boss distance checks.
	/// </summary>
	public void SizeXXS()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 2;
	}
	public void SizeXS()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 3;
	}
	public void SizeS()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 5;
	}
	public void SizeM()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 12;
	}
	public void SizeL()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 15;
	}
	public void SizeXL()
	{
		SetSameTagObjectsPassive();
		SetActive();
		general.mapSize = 18;
	}

	/// <summary>
	/// Uses whatever difficulty and mapSize the option buttons last set.
	/// </summary>
	public void NewGameActualStart()
	{
		general.StartGame();
	}
	public void BackToMainMenuStart()
	{
		manageUI.startMenu.SetActive(true);
		manageUI.newGameStep1Menu.SetActive(false);
	}

	

}
