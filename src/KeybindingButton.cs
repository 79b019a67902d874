using UnityEngine;

/// <summary>
/// One row of the key bindings list: the action and its two keys; clicking a key waits for the
/// next key pressed and binds it.
/// </summary>
public class KeybindingButton : MonoBehaviour {
	public int keyIndex;
	public UILabel actionLabel;
	public UILabel primaryLabel;
	public UILabel secondaryLabel;
	public UIButton primaryButton;
	public UIButton secondaryButton;

	void Start() {
		EventDelegate.Add(primaryButton.onClick, ChangePrimary);
		EventDelegate.Add(secondaryButton.onClick, ChangeSecondary);
		UpdateLabels();
	}

	void ChangePrimary() {
		cInput.ChangeKey(keyIndex, 1);
	}

	void ChangeSecondary() {
		cInput.ChangeKey(keyIndex, 2);
	}

	public void UpdateLabels() {
		actionLabel.text = cInput.GetText(keyIndex, 0);
		primaryLabel.text = cInput.GetText(keyIndex, 1);
		secondaryLabel.text = cInput.GetText(keyIndex, 2);
	}
}
