/*
 * Runs a settings menu with options, music and sound toggles, a graphics quality list, credits and
 * a shared confirmation dialog. Start lays out buttons for the screen ratio and syncs the graphics
 * list with SceneManager's detail mode before the base class starts. The reset, web and exit
 * dialogs store the name of a confirm method that DialogConfirm later calls through SendMessage.
 * DialogLabel is moved between this object and DialogMenu so the graphics list can reuse it as a
 * title.
 */
using UnityEngine;




#pragma warning disable 618










/// <summary>
/// Placement for one button: its Y is set to ratio times Offset, then it is parented under Target.
/// </summary>
[System.Serializable]
public class RepositionItems
{
	public GameObject Obj;
	public GameObject Target;
	public float Offset;
}

public class SettingsMenu : MovableMenuWithSliders
{
	public string URL;
	public UIButton LogoButton;
	public UIButton SettingsButton;
	public string SettingsUpIcon;
	public string SettingsDownIcon;
	
	//Dialog
	public GameObject DialogMenu;
	public UILabel DialogLabel;
	string DialogConfirmFunction;
	
	//Credits
	public GameObject CreditsMenu;
	public UILabel CreditsLabel;
	
	//References
	public GameObject TurnOnObj;
	public GameObject TurnOffObj;
	public UILabel LevelName;
	public HelixPlanetMenu TurnOffComp;
	public GameObject Logo;
	
	
	public RepositionItems[] RepositionButtons;
	
	//Graphics
	public GameObject GraphicButton;
	public UIPopupList GraphicsList;

    protected override void Start()
    {
        if (LogoButton)
        {
			float originalXYRatio = 16f/9f;
			// Rescales the logo's Y by ratio over 16:9, so a ratio of exactly 16/9 leaves it in
			// place.
			setY(LogoButton.transform, LogoButton.transform.localPosition.y*ratio/originalXYRatio);
		}

        for (int i = 0; i < RepositionButtons.Length; i++)
        {
            setY(RepositionButtons[i].Obj.transform, ratio * RepositionButtons[i].Offset);
            // Reparented after the Y is set; assigning parent this way keeps the world position.
            RepositionButtons[i].Obj.transform.parent = RepositionButtons[i].Target.transform;
        }
        
        //Done with this, so we delete it;
        RepositionButtons = null;


		GraphicButton.SetActive(true);
		// Inverse of DetailMenuItemSelected: with three items, HIGH (2) selects item 0 and LOW (0)
		// selects item 2.
		GraphicsList.value = GraphicsList.items[GraphicsList.items.Count-1 - (int)SceneManager.Inst.DetailMode];
		// Registered after the startup value is set, so that assignment does not call
		// SelectGraphics.
		EventDelegate.Add(GraphicsList.onChange, SelectGraphics);
		GraphicsList.gameObject.SetActive(true);
		// The last movable slot is pointed at the graphics button so it moves with the other menu
		// items.
		MoveableObjects[MoveableObjects.Length-1].Obj = GraphicButton;
	
		
    	GetSliderValues();
    	UpdateSliderPosition();
    	CloseSliders();
    	
    	base.Start();
	}

	public void Options()
	{
		// Each call flips the menu; the branches below open or close it.
		ShowMenu = !ShowMenu;
		PlayUISound(ShowMenu);
		
		if (ShowMenu)
		{
			ShowClick();
			
			GetData();
			
			SettingsButton.normalSprite = SettingsDownIcon;
			SettingsButton.SetState(UIButtonColor.State.Disabled, true);
			
			TurnOffComp.SpiralOut();
			
		}
		else
		{
			HideClick();
			CloseSliders();
			SettingsButton.normalSprite = SettingsUpIcon;
			
			TurnOffComp.SpiralIn();
			CreditsMenu.SetActive(false);
		}
		
		// The logo is clickable and faded in only while the menu is closed.
		LogoButton.enabled = !ShowMenu;
		if (LogoButton.enabled)
		{
			TweenAlpha.Begin(Logo, 0.75f, 1f);
		}
		else
		{
			TweenAlpha.Begin(Logo, 0.75f, 0f);
		}
		
		TurnOnObj.SetActive(ShowMenu);
		CloseGraphics();
		
		DialogMenu.SetActive(false);
	}

	protected override void MenuBack()
	{
		// Back closes the innermost layer first: credits, then the dialog, then the menu; with
		// nothing open it offers to exit.
		if (CreditsMenu.activeSelf)
			ToggleCredits();
		else if(DialogMenu.activeSelf)
			CloseDialogMenu();
		else if(!DialogMenu.activeSelf)
		{
			if (ShowMenu)
				Options();
			else
				ShowExitDialog();
		}
	}

	public void BackgroundClicked()
	{
		if(!CreditsMenu.activeSelf)
			Options();
	}

	public override void ToggleMusic()
    {
        if (!CreditsMenu.activeSelf && !DialogMenu.activeSelf)
        {
            CloseGraphics();
            base.ToggleMusic();
        }
	}

	public override void ToggleSFX()
	{
		if (!CreditsMenu.activeSelf && !DialogMenu.activeSelf)
		{
            CloseGraphics();
            base.ToggleSFX();
		}
	}
	
	public void ToggleGraphics()
	{
		CloseSliders();
		DialogMenu.SetActive(false);
		if(!GraphicsList.isOpen){
			PlaySelectSound();
			
			DialogLabel.gameObject.SetActive(true);
			DialogLabel.text = "GRAPHICS SETTINGS";
			// The dialog title is moved under this object so it stays visible while DialogMenu is
			// inactive; CloseGraphics puts it back.
			DialogLabel.transform.parent = transform;
			GraphicsList.Show();
		}
		else{
			GraphicsList.Close();
			PlayBackSound();
			CloseGraphics();
		}
		
	}
	
	public void SelectGraphics()
	{
		// Acts only while the list is open, so value changes made in code are ignored.
		if(GraphicsList.isOpen)
		{
			if(SceneManager.Inst != null)
			{
				// Passes the row index; SceneManager flips it into a detail mode and saves it.
				SceneManager.Inst.DetailMenuItemSelected(GraphicsList.items.IndexOf(GraphicsList.value));
				PlaySelectSound();
			}
			
			CloseGraphics();
		}
	}
	
	void CloseGraphics()
	{
		DialogLabel.transform.parent = DialogMenu.transform;
	}
	
	void DialogSetup()
	{
		CloseGraphics();
		TurnOffComp.SpiralOut();
		CreditsMenu.SetActive(false);
		PlaySelectSound();
		CloseSliders();
		DialogMenu.SetActive(true);
	}
	public void DialogConfirm()
	{
		// Calls the method named by the last Show...Dialog call on every component of this object.
		SendMessage(DialogConfirmFunction);
	}
	
	public void CloseDialogMenu()
	{
		PlayBackSound();
		DialogMenu.SetActive(false);
		if(!ShowMenu)
			TurnOffComp.SpiralIn();
	}
	
	public void ShowResetDialog()
	{
		DialogLabel.text = "RESET DATA?";
		DialogConfirmFunction = "ConfirmReset";
		DialogSetup();
	}
	
	public void ShowWebDialog()
	{
		DialogLabel.text = "WANT TO LEARN MORE ABOUT SAM, THE CHROMA CIVILIZATION, OR CLEAN ENERGY TECHNOLOGY?";
		DialogConfirmFunction = "ConfirmWeb";
		DialogSetup();
	}
	
	public void ShowExitDialog()
	{
		DialogLabel.text = "EXIT GAME?";
		DialogConfirmFunction = "ConfirmExit";
		DialogSetup();
	}
	
	public void ConfirmReset()
	{
		// Save data is cleared before the menu closes and the helix resets.
		DataManager.Inst.ClearSaveData();
		Options();
		TurnOffComp.ResetHelix();
	}
	
	public void ConfirmWeb()
	{
		if (ShowMenu)
			Options();
		
		CloseDialogMenu();
		Application.OpenURL(URL);
	}
	
	public void ConfirmExit()
	{
		Application.Quit();
	}
	
	public void ToggleCredits()
	{
		
		// Current visibility is read first; after the flip below, bShowCredits holds the new
		// state.
		bool bShowCredits = CreditsMenu.activeSelf;

		DialogMenu.SetActive(false);
		CreditsMenu.SetActive(!bShowCredits);

		bShowCredits = !bShowCredits;

		PlayUISound(bShowCredits);
		Instigator.SetActive(!bShowCredits);
		if (bShowCredits)
		{
			CloseSliders();
			HideClick();
			
			TweenAlpha.Begin(CreditsLabel.gameObject, 0.5f, 1f);
		}
		else
		{	
			ShowClick();
			
			CreditsLabel.alpha = 0f;
		}
	}
	
	public void GoClicked()
	{
		PlayAcceptSound();
		
		TurnOffObj.SetActive(false);
		TurnOffComp.SpiralOut();
	}
	
	public void ShowSlideShow()
	{
		Options();
		Instigator.SetActive(false);
		TurnOffComp.SpiralOut();
	}
	
	public override void OnDestroy()
	{
		SettingsButton = null;
		DialogMenu = null;
		DialogLabel = null;
		CreditsMenu = null;
		TurnOnObj = null;
		TurnOffObj = null;
		TurnOffComp = null;
		LevelName = null;
		GraphicButton = null;
		
		base.OnDestroy();
	}
}
