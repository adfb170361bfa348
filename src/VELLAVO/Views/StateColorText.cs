/*
 * Switches a sibling Text between two inspector-set colors and sets its string; Init must run
 * first to cache that Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
public class StateColorText : MonoBehaviour
{
	public Color _disableColor;
	public Color _normalColor;
	private Text _colorText;
    public void Init()
	{
		_colorText = gameObject.GetComponent<Text>();

	}

	public void ShowDisableColor()
	{
		_colorText.color = _disableColor;
	}

	public void ShowNormalColor()
	{
		_colorText.color = _normalColor;
	}

	public void SetText(string text)
	{
		_colorText.text = text;
	}
}
}
