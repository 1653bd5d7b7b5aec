/*
 * Keyboard-driven button for KeyController. Select and Unselect cross-fade its graphic to the
 * Button's highlighted or normal colour over the Button's fade duration. Go clicks it and then
 * unselects it, and disabling resets the colour. Left and Right do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class KeyButton : MonoBehaviour, KeyElement {

	public int index;
	
	public Button button { get; private set; }
	Graphic targetGraphic;
	Color normalColor;

	void Awake()
	{
		button = GetComponent<Button>();
		targetGraphic = GetComponent<Graphic>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void StartColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null)
		{
			return;
		}
		
		targetGraphic.CrossFadeColor(
			targetColor, instant ? 0f : button.colors.fadeDuration, true,
			true);
	}

	public void Select()
	{
		StartColorTween(button.colors.highlightedColor, false);
	}
	
	public void Unselect()
	{
		StartColorTween(button.colors.normalColor, false);
	}

	public void Go()
	{
		button.onClick.Invoke();
		Unselect();
	}

	void OnDisable()
	{
		Unselect();
	}

	public int Index()
	{
		return index;
	}

	public void Left() {}
	public void Right() {}
}
