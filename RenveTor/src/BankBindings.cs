/*
 * Holds editor-assigned references to the three bank buttons, their copy dropdowns and labels, and
 * the sprites for the active and inactive bank button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BankBindings : SingletonComponent<BankBindings> {
	public Button buttonBankYellow, buttonBankBlue, buttonBankRed;
	public Dropdown dropdownCopyBankYellow, dropdownCopyBankBlue, dropdownCopyBankRed;
	public Text textCopyToBank1, textCopyToBank2;
	public Sprite imageActiveBankButton, imageBankButton;
}
