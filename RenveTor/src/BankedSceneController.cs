/*
 * Drives a three-bank selector (yellow, blue, red) for scenes whose values are kept per bank. A
 * subclass passes in its buttons, dropdowns and labels through SetBankBindings and implements
 * UpdateBankedValues and CopyBank. Choosing a bank stores its number in selectedBank and redraws
 * the panel, so the chosen button is locked and tinted and the others stay clickable. It then
 * reruns Init. The copy button turns the dropdown shown for the current bank into a target bank
 * number and hands that number to CopyBank.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BankedSceneController : SceneController
{
	protected Color32 COLOR_BANK_1 = new Color32(0xFF, 0xFF, 0x00, 0xFF);
	protected Color32 COLOR_BANK_2 = new Color32(0x00, 0x00, 0xFF, 0xFF);
	protected Color32 COLOR_BANK_3 = new Color32(0xFF, 0x00, 0x00, 0xFF);

	/// <summary>
	/// Current bank, from 1 to 3. Any other value makes UpdateCopyBankTargets, UpdateBankPanel and
	/// the copy handler do nothing.
	/// </summary>
	protected int selectedBank = 1;

	protected BankBindings bankBindings;


	public abstract void UpdateBankedValues ();

	public abstract void CopyBank (int targetBank);

	public override void Init ()
	{
		UpdateBankPanel ();
	}

	/// <summary>
	/// Must be called before Init, because UpdateBankPanel and the button helpers read bankBindings
	/// without a null check.
	/// </summary>
	protected void SetBankBindings (BankBindings bindings)
	{
		bankBindings = bindings;
	}

	/// <summary>
	/// Restores a bank button that is not selected: it becomes clickable, gets the normal sprite
	/// and dark label text, and its second Image in the hierarchy is tinted white. The first Image
	/// is the button's own one, if it has one.
	/// </summary>
	private void EnableBankButton (Button button)
	{
		if (button != null) {
			button.interactable = true;
			button.GetComponentsInChildren<Image> () [0].sprite = bankBindings.imageBankButton;
			button.GetComponentsInChildren<Image> () [1].color = new Color32 (0xFF, 0xFF, 0xFF, 0xFF);
			button.GetComponentInChildren<Text> ().color = new Color32 (0x32, 0x32, 0x32, 0xFF);						
		}
	}

	/// <summary>
	/// Locks the selected bank's button. Without an active sprite the current sprite is kept, and
	/// the caller then tints the second Image with the bank color.
	/// </summary>
	private void DisableBankButton (Button button)
	{
		if (button != null) {
			button.interactable = false;
			if(bankBindings.imageActiveBankButton != null){
				button.GetComponentsInChildren<Image> () [0].sprite = bankBindings.imageActiveBankButton;
			}
			button.GetComponentInChildren<Text> ().color = new Color32 (0xE8, 0xE8, 0xE8, 0xFF);			
		}
	}

	/// <summary>
	/// Shows only the copy-target dropdown that belongs to the selected bank, because each dropdown
	/// lists the other two banks in its own order. For bank 3 the two copy labels are left as they
	/// were.
	/// </summary>
	protected virtual void UpdateCopyBankTargets ()
	{
		if (selectedBank == 1) {
			if (bankBindings.dropdownCopyBankYellow != null) {
				bankBindings.dropdownCopyBankYellow.gameObject.SetActive (true);
			}
			if (bankBindings.dropdownCopyBankBlue != null) {
				bankBindings.dropdownCopyBankBlue.gameObject.SetActive (false);
			}
			if (bankBindings.dropdownCopyBankRed != null) {
				bankBindings.dropdownCopyBankRed.gameObject.SetActive (false);
			}
			if (bankBindings.textCopyToBank2 != null) {
				bankBindings.textCopyToBank2.gameObject.SetActive (true);
			}
			if (bankBindings.textCopyToBank1 != null) {
				bankBindings.textCopyToBank1.gameObject.SetActive (false);
			}
		} else if (selectedBank == 2) {
			if (bankBindings.dropdownCopyBankYellow != null) {
				bankBindings.dropdownCopyBankYellow.gameObject.SetActive (false);
			}
			if (bankBindings.dropdownCopyBankBlue != null) {
				bankBindings.dropdownCopyBankBlue.gameObject.SetActive (true);
			}
			if (bankBindings.dropdownCopyBankRed != null) {
				bankBindings.dropdownCopyBankRed.gameObject.SetActive (false);
			}	
			if (bankBindings.textCopyToBank2 != null) {
				bankBindings.textCopyToBank2.gameObject.SetActive (false);
			}
			if (bankBindings.textCopyToBank1 != null) {
				bankBindings.textCopyToBank1.gameObject.SetActive (true);
			}
		} else if (selectedBank == 3) {
			if (bankBindings.dropdownCopyBankYellow != null) {
				bankBindings.dropdownCopyBankYellow.gameObject.SetActive (false);
			}
			if (bankBindings.dropdownCopyBankBlue != null) {
				bankBindings.dropdownCopyBankBlue.gameObject.SetActive (false);
			}
			if (bankBindings.dropdownCopyBankRed != null) {
				bankBindings.dropdownCopyBankRed.gameObject.SetActive (true);
			}
		}
	}

	protected void UpdateBankPanel ()
	{		
		// Copy targets are refreshed first, then each of the three buttons is locked or released.
		UpdateCopyBankTargets ();
		if (selectedBank == 1) {
			if (bankBindings.buttonBankYellow != null) {
				DisableBankButton (bankBindings.buttonBankYellow);
			}
			if (bankBindings.buttonBankYellow != null) {
				bankBindings.buttonBankYellow.GetComponentsInChildren<Image> () [1].color = COLOR_BANK_1;
			}
			if (bankBindings.buttonBankBlue != null) {
				EnableBankButton (bankBindings.buttonBankBlue);
			}
			if (bankBindings.buttonBankRed != null) {
				EnableBankButton (bankBindings.buttonBankRed);
			}
		} else if (selectedBank == 2) {
			if (bankBindings.buttonBankYellow != null) {
				EnableBankButton (bankBindings.buttonBankYellow);
			}
			if (bankBindings.buttonBankBlue != null) {
				DisableBankButton (bankBindings.buttonBankBlue);
			}
			if (bankBindings.buttonBankBlue != null) {
				bankBindings.buttonBankBlue.GetComponentsInChildren<Image> () [1].color = COLOR_BANK_2;
			}
			if (bankBindings.buttonBankRed != null) {
				EnableBankButton (bankBindings.buttonBankRed);
			}
		} else if (selectedBank == 3) {
			if (bankBindings.buttonBankYellow != null) {
				EnableBankButton (bankBindings.buttonBankYellow);
			}
			if (bankBindings.buttonBankBlue != null) {
				EnableBankButton (bankBindings.buttonBankBlue);
			}
			if (bankBindings.buttonBankRed != null) {
				DisableBankButton (bankBindings.buttonBankRed);
			}
			if (bankBindings.buttonBankRed != null) {
				bankBindings.buttonBankRed.GetComponentsInChildren<Image> () [1].color = COLOR_BANK_3;
			}
		}
	}

	public void OnClickButtonBank1 ()
	{
		selectedBank = 1;
		UpdateBankPanel ();
		// Init runs after the bank number changes, so a subclass override can reload its values
		// for the new bank.
		Init ();
	}

	public void OnClickButtonBank2 ()
	{
		selectedBank = 2;
		UpdateBankPanel ();
		Init ();
	}

	public void OnClickButtonBank3 ()
	{
		selectedBank = 3;
		UpdateBankPanel ();
		Init ();
	}

	public void OnClickButtonCopyBank ()
	{
		// Maps the dropdown index to a bank number. From bank 1, index 0 gives 2 and index 1 gives
		// 3 (value plus 2). From bank 2, index 0 gives 1 and index 1 gives 3. From bank 3, index 0
		// gives 1 and index 1 gives 2.
		int target = 0;
		if (selectedBank == 1) {
			if (bankBindings.dropdownCopyBankYellow != null) {
				target = bankBindings.dropdownCopyBankYellow.value + 2;
			} else {
				// With no dropdown, bank 1 copies to bank 2, and bank 2 copies to bank 1.
				target = 2;
			}
			CopyBank (target);		
		} else if (selectedBank == 2) {
			if (bankBindings.dropdownCopyBankBlue != null) {
				int value = bankBindings.dropdownCopyBankBlue.value;
				if (value == 0) {
					target = 1;
				} else if (value == 1) {
					target = 3;
				}
			} else {
				target = 1;
			}
			CopyBank (target);
		} else if (selectedBank == 3) {
			// From bank 3, CopyBank is only called when the red dropdown exists.
			if (bankBindings.dropdownCopyBankRed != null) {
				int value = bankBindings.dropdownCopyBankRed.value;
				if (value == 0) {
					target = 1;
				} else if (value == 1) {
					target = 2;
				}
				CopyBank (target);
			}
		}		
	}
}
