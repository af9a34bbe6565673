/*
 * A build button for one thing type. Awake caches the General and ManageUI components on the
 * object named Manager, plus this button's label, image and Button. Init fills the sprite and
 * name. Each unpaused frame, Update shows the tooltip on hover and greys out the button when
 * players[1] cannot afford the type, and Click hands the type to ManageUI for placement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ThingButton : MonoBehaviour
{
	public ThingType thingType;
	public GameObject imageObject;
	public Image image;
	public GameObject textObject;
	public Text textComponent;
	public Button button;
	
	private GameObject manager;
	private General general;
	private ManageUI manageUI;
	
	private void Awake()
	{
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageUI = manager.GetComponent<ManageUI>();
		
		textObject = transform.FindChild("Text").gameObject;		
				
		textComponent = textObject.GetComponent<Text>();
		
		// imageObject is not looked up here, so it must already be assigned when Awake runs.
		image = imageObject.GetComponent<Image>();
		
		button = GetComponent<Button>();
	}
	
	public void Init(ThingType tthingType)
	{
		thingType = tthingType;
		image.sprite = thingType.sprite;
		textComponent.text = thingType.name;		
	}
	
	private void Update()
	{
		if(general.isPaused != 0)
			return;
		
		// This is a square of side buttonSize centred on the button's position: position (100, 50)
		// with size 40 spans x 80–120 and y 30–70.
		Rect r = new Rect(transform.position.x-0.5f*manageUI.buttonSize, transform.position.y-0.5f*manageUI.buttonSize, manageUI.buttonSize, manageUI.buttonSize);
		
		if(r.Contains(Input.mousePosition))
		{		
			// The tooltip is anchored at the square's lower-left corner.
			manageUI.ShowToolTip(transform.position.x-0.5f*manageUI.buttonSize, transform.position.y-0.5f*manageUI.buttonSize, thingType.toolTip);
		}
		
		// Affordability is checked for players[1], so at least two players are needed.
		if(general.players.Count > 1)
		{
			if(general.HasResourcesToBuy(general.players[1], thingType) == 1)
			{
				button.interactable = true;
				image.color = Color.white;
			}
			else
			{
				button.interactable = false;
				image.color = Color.gray;			
			}
		}
	}
	
	public void Click()
	{
		if(general.isPaused != 0)
			return;
		
		if(general.HasResourcesToBuy(general.players[1], thingType) == 1)
		{
			manageUI.DeselectAll();
			manageUI.creatingThing.thingType = thingType;
		}
		else
		{
			manageUI.ShowFeedback("Not enough resources");
		}
	}
}
